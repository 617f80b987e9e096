/*
 * Static holder of shared managers, plus helpers for switching scenes. LoadGameMainScene stores
 * the subview hand-off values on gl and then loads the main scene. LoadAirportScene works out day
 * or night for the selected city from the game's current time and loads the matching airport
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
public static class SceneLoader {
    public static AirportObjectManager AirportScene;
    public static GameObject WillRemoveSubView;
    public static GameObject WillRemoveSubView2;
    public static ICameraManager Cmgr;
    public static PlanetManager Pmgr;
    public static IMapManager Mmgr;
    public static MoneyVC MoneyVCmgr;
    public static Global gl;
    public static News iNewsVC = null;
    public static TurnOverVC iTurnOverVC = null;
    public static Tutorial tutorialMgr = null;
    public static GameCenterMgr gameCenterMgr;
    public static ADmanager ad_mgr;
    public static GameManager game_mgr;
    public static GameMainObjectManager GameMainScene = null;
    public static void SetPixelDragThreshold()
    {
        if (EventSystem.current != null)
        {
            // The drag threshold is 0.5 cm in pixels (dpi / 2.54 pixels per cm), clamped to 5–50.
            // For example, 320 dpi gives 63, clamped to 50, and a dpi of 0 gives 5.
            EventSystem.current.pixelDragThreshold = (int)Mathf.Clamp(0.5f * Screen.dpi / 2.54f, 5f, 50f);
        }
    }

    public static void LoadGameMainScene(bool clean_up_subview, SubviewType from_subview_type = SubviewType.None, SubviewType will_load_subview_type = SubviewType.None)
    {
        // These values are stored on gl before LoadScene is called.
        gl.IsDestroySubview = clean_up_subview;
        gl.FromSubviewType = from_subview_type;
        gl.WillLoadSubivewType = will_load_subview_type;
        SceneManager.LoadScene(gl.GameMainSceneName);

    }


    public static void LoadAirportScene(int background, SubviewType from_subview_type)
    {

        gl.FromSubviewType = from_subview_type;
        // The hour is (CurrentTime % 1000000) / 10000 minus 8, wrapped up by 24 if negative. For
        // example, a remainder of 153000 gives 15 - 8 = 7.
        int time_of_day=(int)(g.gl.CurrentTime%1000000)/10000-8;
        if (time_of_day < 0)
        {
            time_of_day = 24 + time_of_day;
        }
        int timezone;
        // The city's location[0], converted with Rad2Deg, yields a whole-hour offset by integer
        // division by 15 (truncation toward zero), which is added to the hour below.
        timezone = g.gl.City[g.gl.SelectedCityforAirport].location[0] * Mathf.Rad2Deg > Mathf.PI ? -1 * (int)(((2f / Mathf.PI) - g.gl.City[g.gl.SelectedCityforAirport].location[0]*Mathf.Rad2Deg) / 15) : (int)(g.gl.City[g.gl.SelectedCityforAirport].location[0] * Mathf.Rad2Deg / 15);


        time_of_day += timezone;
        // Wraps once more: a negative hour gains 24 and an hour above 24 loses 24. Exactly 24 is
        // left as it is and counts as night.
        if(time_of_day<0)
        {
            time_of_day = 24 + time_of_day;
        }
        else if(time_of_day>24)
        {
            time_of_day -= 24;
        }
        // Hours 6 to 17 count as day and every other hour as night.
        if (time_of_day >= 6 && time_of_day < 18)
        {
            g.gl.CityTime = GameConstants.CityTime.Day;
        }
        else if (time_of_day < 6 || time_of_day >= 18)
        {
            g.gl.CityTime = GameConstants.CityTime.Night;
        }


        // The ending state always loads the night scene. Otherwise the day scene also loads at
        // night when the NIGHT_BLEND preference is 0 (default 1).
        if (g.gl.IsEnding)
        {
            SceneManager.LoadScene("AirportNight");
        }
        else if (g.gl.CityTime == GameConstants.CityTime.Day || PlayerPrefs.GetInt("NIGHT_BLEND", 1) == 0)
        {
            SceneManager.LoadScene("Airport");
        }
        else
        {
            SceneManager.LoadScene("AirportNight");
        }
    }

}
