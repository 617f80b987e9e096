/*
 * Turns taps on map city symbols and on the three city panels into route selections, either a
 * two-city route or a three-city stopover route, and opens the matching route, airport, promotion
 * or investment screens. Start picks a 2D or 3D map manager from gl.MapType, and initCityInfoUI
 * clones panel 0 into panels 1 and 2 and wires their buttons. A tap flows from TouchCity to
 * TouchCitySymbol, then to SetEndRoute or OnTouchRoute, which fill panels through UpdateRouteInfo
 * and show the route buttons through VisibleMakeRouteGroup. The start, end and stopover city and
 * airport fields are shared by all these methods, and -1 means not chosen. OnTouchReadyToMakeRoute
 * checks the selection and opens either the route creation screen or the screen for an existing
 * route.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using System.Text.RegularExpressions;
using Etc.Classes.Lang;

/// <summary>
/// Extends NetworkObject: OnBuildAirport sends its request with RequestToServer, and the
/// ResponseFromServer override below gets the reply under request index 0, which matches
/// REQUEST.CHECK_NEW_AIRPORT.
/// </summary>
public class PlanetManager : NetworkObject
{
    // Enums
    private enum MAKE_ROUTE_MODE
    {
        /// <summary>
        /// Two-city route from start_route to end_route.
        /// </summary>
        MAKE_NORMAL_ROUTE,
        /// <summary>
        /// Three-city route that adds so_route after end_route; only OnTouchStopOver switches
        /// between the two modes.
        /// </summary>
        MAKE_STOP_OVER_ROUTE
    }

    /// <summary>
    /// Values returned by GetAirportIndex: -2 means the airport exists but the user owns no slot
    /// there, and -1 means the city has no usable airport. OnTouchRoute turns -2 into 0 before
    /// storing it, so stored airport indexes are -1 or 0 to 2.
    /// </summary>
    enum AIRPORT_INDEX
    {
        NO_OWNED_SLOT = -2,
        NO_AIRPORT,
        FIRST_AIRPORT,
        SECOND_AIRPORT,
        THIRD_AIRPORT
    }

    // Constants
    const int ASCII_FONT_SIZE = 28;
    const int UNICODE_FONT_SIZE = 25;
    /// <summary>
    /// The two legs of a stopover route must add up to more than this many kilometres, or
    /// OnTouchRoute shows notice 2.
    /// </summary>
    const int STOPOVER_TOTAL_DISTANCE = 10000;
    /// <summary>
    /// The straight distance from the start city to the last stopover city must be more than this
    /// many kilometres, or OnTouchRoute shows notice 4.
    /// </summary>
    const int STOPOVER_AC_DISTANCE = 7000;

    // Variables
    private int start_route = -1;
    /// <summary>
    /// Airport slot 0 to 2 inside start_route's city, or -1 when none is chosen. The same
    /// convention holds for end_airport_idx and so_airport_idx.
    /// </summary>
    private int start_airport_idx = -1;
    /// <summary>
    /// City index of the second city of the route; -1 while only the start city is chosen.
    /// </summary>
    private int end_route = -1;
    private int end_airport_idx = -1;
    /// <summary>
    /// Third city, used only in stopover mode; it is reset to -1 whenever stopover mode is left.
    /// </summary>
    private int so_route = -1;
    private int so_airport_idx = -1;
    /// <summary>
    /// The city from the previous tap. TouchCitySymbol compares the new tap against it to detect a
    /// second tap on the same city, and the color of this city is restored when the selection
    /// moves.
    /// </summary>
    private int past_selected_idx = -1;
    private int past_selected_airport_idx = -1;

    /// <summary>
    /// Decides how every tap handler reads a touched city. The whole switch logic in
    /// TouchCitySymbol, OnTouchRoute, SetEndRoute and ClearRouteInfo branches on it.
    /// </summary>
    private MAKE_ROUTE_MODE make_route_mode = MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE;

    // UI references
    Etc.Classes.Lang.Lang lang_mgr;
    /// <summary>
    /// Panel slot 0 shows the start city, slot 1 the end city and slot 2 the stopover city. Only
    /// slot 0 is expected to be assigned in the scene; initCityInfoUI fills slots 1 and 2 with
    /// clones, so the array needs a length of at least 3.
    /// </summary>
    public CityInfo[] city_info;
    /// <summary>
    /// Distance labels placed between panels: index 0 sits between the start and end panels, and
    /// index 1 sits between the end and stopover panels.
    /// </summary>
    public RectTransform[] rectTrRouteDistanceBg;
    public Text[] textRouteDistance;
    public RouteTypeSelect route_type_select;
    public SelectMainHub selectMainHubVC;
    /// <summary>
    /// Set in Start from the component that matches gl.MapType; every map drawing call in this
    /// class goes through it.
    /// </summary>
    IMapManager _mmgr;

    // Request
    enum REQUEST
    {
        CHECK_NEW_AIRPORT = 0
    }
    REQUEST request_idx = REQUEST.CHECK_NEW_AIRPORT;

    // Count
    int user_line_count = 0;
    int other_line_count = 0;

    // Properties
    public int StartRoute
    {
        get
        {
            return start_route;
        }
        set
        {
            start_route = value;
        }
    }
    public int StartAirportIdx
    {
        get
        {
            return start_airport_idx;
        }
        set
        {
            start_airport_idx = value;
        }
    }
    public int EndRoute
    {
        get
        {
            return end_route;
        }
        set
        {
            end_route = value;
        }
    }
    public int EndAirportIdx
    {
        get
        {
            return end_airport_idx;
        }
        set
        {
            end_airport_idx = value;
        }
    }
    public int SoRoute
    {
        get
        {
            return so_route;
        }
        set
        {
            so_route = value;
        }
    }
    public int SoAirportIdx
    {
        get
        {
            return so_airport_idx;
        }
        set
        {
            so_airport_idx = value;
        }
    }
    /// <summary>
    /// Read-only, unlike the other route properties; the property setters above write fields
    /// directly and do not refresh panels or the map.
    /// </summary>
    public int PastSelectedIdx
    {
        get
        {
            return past_selected_idx;
        }
    }


	/// <summary>
	/// Registers this instance in SceneLoader before anything else. Setup must run before InitCity
	/// on the map manager. The city panel UI is only built when a game is in progress, so in the
	/// main hub selection scene the panels are never cloned or wired.
	/// </summary>
	void Start ()
    {
        SceneLoader.Pmgr = this;

        if (gl != null)
        {
            lang_mgr = new Etc.Classes.Lang.Lang("language", string.Format("gamemain_{0}", gl.Language));
        }
        else
        {
            lang_mgr = null;
        }
        
        // Initialize Map manager
        if (gl.MapType == 0)
            _mmgr = GetComponent<MapManager3D>();
        else
            _mmgr = GetComponent<MapManager2D>();

        _mmgr.Setup(this);
        _mmgr.InitCity();

        if (gl.IsGamePlaying)
        {
            initCityInfoUI();
        }
    }

    /// <summary>
    /// Slots 1 and 2 are created as clones under the same parent as panel 0, so all three share its
    /// layout. Each airport button reports a single index panel*3+airport; for example, panel 2,
    /// airport 1 reports 7, and the handlers decode it with /3 and %3.
    /// </summary>
    void initCityInfoUI()
    {
        GameObject ci = (GameObject)Instantiate(city_info[0].gameObject);
        ci.transform.SetParent(city_info[0].transform.parent, false);
        city_info[1] = ci.GetComponent<CityInfo>();

        ci = (GameObject)Instantiate(city_info[0].gameObject);
        ci.transform.SetParent(city_info[0].transform.parent, false);
        city_info[2] = ci.GetComponent<CityInfo>();

        for (int i = 0; i < city_info.Length; i++)
        {
            // The loop variables are copied because each lambda captures a variable, not a value.
            // Without the copies every button would see the loop's final value, for example i = 3,
            // and index past the panels.
            int tmp_i = i;
            for (int j = 0; j < 3; j++)
            {
                int tmp_j = j;
                city_info[i].buttonRequestSlot[j].onClick.AddListener(() => OnRequestSlot(tmp_i * 3 + tmp_j));
                city_info[i].buttonGoAirport[j].onClick.AddListener(() => OnGoAirport(tmp_i * 3 + tmp_j));
                city_info[i].buttonSelectAirport[j].onClick.AddListener(() => OnSelectAirportInfoPanel(tmp_i * 3 + tmp_j));
            }
            city_info[i].buttonStartPromotion.onClick.AddListener(() => OnStartPromotion(tmp_i));
            city_info[i].buttonCityInvestment.onClick.AddListener(() => OnInvestCity(tmp_i));
            city_info[i].buttonShowAirportInfo.onClick.AddListener(() => OnShowAirportInfo(tmp_i));
            city_info[i].buttonBuildAirport.onClick.AddListener(() => OnBuildAirport(tmp_i));
        }
               
        // All panels start hidden; UpdateRouteInfo shows them one by one as cities are chosen.
        for (int i = 0; i < city_info.Length; i++)
        {
            city_info[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < rectTrRouteDistanceBg .Length; i++)
        {
            rectTrRouteDistanceBg[i].gameObject.SetActive(false);
        }

        // The argument becomes gl.IsCargo and is later compared against each existing route's
        // classify value to find duplicates.
        route_type_select.buttonPassenger.onClick.AddListener(() => OnTouchReadyToMakeRoute(0));
        route_type_select.buttonCargo.onClick.AddListener(() => OnTouchReadyToMakeRoute(1));
        route_type_select.buttonStopover.onClick.AddListener(() => OnTouchStopOver());

        route_type_select.rectTrRouteNotice.gameObject.SetActive(false);
        route_type_select.gameObject.SetActive(false);
    }

    /// <summary>
    /// The distance arrives in kilometres from GetDistance. When gl.DistanceUnits is non-zero it is
    /// converted with gl.Kilometers2Miles before formatting, so the label and the unit suffix
    /// always agree.
    /// </summary>
    public void updateRouteDistance(int idx, int distance)
    {
        rectTrRouteDistanceBg[idx].gameObject.SetActive(true);

        if (gl.DistanceUnits == 0)
        {
            textRouteDistance[idx].text = string.Format("{0}km", Currency.currency(distance));
        }
        else
        {
            textRouteDistance[idx].text = string.Format("{0}mile", Currency.currency(gl.Kilometers2Miles(distance)));
        }   
    }
    /// <summary>
    /// Resetting PreActive makes the next updateAllCityInfoPosition slide this panel in again
    /// instead of placing it instantly.
    /// </summary>
    public void clearCityInfo(int idx)
    {
        city_info[idx].PreActive = false;
        city_info[idx].gameObject.SetActive(false);
    }

    public void clearRouteDistance(int idx)
    {
        rectTrRouteDistanceBg[idx].gameObject.SetActive(false);
    }

    /// <summary>
    /// Stacks the panels downward from panel 0: each distance label goes below the previous panel's
    /// height, and the next panel goes below that label. For example, with panel 0 at y=0, height
    /// 200 and a label height of 40, label 0 lands at y=-200 and panel 1 at y=-240. A panel that
    /// was hidden on the last pass starts 1000 units lower and tweens up over 0.2 s. The loop stops
    /// at the first inactive panel, so panels must be shown in order.
    /// </summary>
    public void updateAllCityInfoPosition()
    {
        Vector2 pos = city_info[0].rectTrFrame.anchoredPosition;
        for (int i = 1; i < 3; i++)
        {
            if (city_info[i].gameObject.activeSelf == false) break;
            if (city_info[i].PreActive == false)
            {
                pos.y = pos.y - city_info[i - 1].getHeight();
                rectTrRouteDistanceBg[i - 1].anchoredPosition = pos - new Vector2(0, 1000);
                rectTrRouteDistanceBg[i - 1].DOAnchorPosY(pos.y, 0.2f);
                pos.y = pos.y - rectTrRouteDistanceBg[i - 1].sizeDelta.y;
                city_info[i].rectTrFrame.anchoredPosition = pos - new Vector2(0, 1000);
                city_info[i].rectTrFrame.DOAnchorPosY(pos.y, 0.2f);
            }
            else
            {
                pos.y = pos.y - city_info[i - 1].getHeight();
                rectTrRouteDistanceBg[i - 1].anchoredPosition = pos;
                pos.y = pos.y - rectTrRouteDistanceBg[i - 1].sizeDelta.y;
                city_info[i].rectTrFrame.anchoredPosition = pos;
            }

            city_info[i].PreActive = city_info[i].gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Tapping an airport row: idx is panel*3+airport, so idx 4 selects airport 1 on panel 1 and
    /// ends in end_airport_idx = 1 via setAirportIdx. In normal mode without an end city it only
    /// fills an empty start city. With an end city it reopens the route type buttons. In stopover
    /// mode it does nothing until a stopover city exists, and returns before the sound and the
    /// selection.
    /// </summary>
    public void OnSelectAirportInfoPanel(int idx)
    {
        // The tutorial blocks airport changes up to step 13.
        if (gl.TutorialOn == true && gl.TutorialIdx <= 13) return;
        
        if (!gl.CityInfoOn)
            return;

        switch (make_route_mode)
        {
            case MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE:
                {
                    if (end_route == -1)
                    {
                        if (start_route == -1)
                        {
                            start_route = gl.SelectedCity;
                        }
                    }
                    else if (end_route >= 0)
                    {
                        if (start_route == -1)
                        {
                            Debug.LogError("End Route is selected but start route num is -1");
                        }

                        VisibleMakeRouteGroup(true, end_airport_idx);
                    }
                }
                break;

            case MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE:
                {
                    if (so_route == -1)
                    {
                        return;
                    }

                    VisibleMakeRouteGroup(true, so_airport_idx);
                }
                break;
        }
        
        gl.PlaySound_ClickButton();
        city_info[idx / 3].selectAirport(idx % 3);
        setAirportIdx(idx / 3, idx % 3);
        

    }

    /// <summary>
    /// The city and airport are stored in gl before the slot request screen opens, because that
    /// screen reads them from there.
    /// </summary>
    public void OnRequestSlot(int idx)
    {
        if (!gl.CityInfoOn)
            return;

        if (gl.TutorialOn)
            return;

        if (gl.IsZooming || SceneLoader.Cmgr.GetIsMoving())
            return;

        gl.SelectedCityforAirport = city_info[idx / 3].CityIdx;
        gl.SelectedAirportforAirport = idx % 3;

        // Refuses once owned slots reach 75% of the airport's total; with 20 total slots, owning
        // 15 or more shows message 215.
        if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot >= gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot * 0.75f)
        {
            showMessageBox(2, 215);
            return;
        }

        gl.PlaySound_OpeningSubMenu();

        // The screen only opens for an existing airport (level >= 0) in an existing city;
        // otherwise the tap only plays the sound.
        if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level >= 0 && gl.City[gl.SelectedCityforAirport].exist == 1)
            Instantiate(Resources.Load("SubView/AirportScene/RequestSlotsVC"));
    }

    /// <summary>
    /// Uses the same panel*3+airport index as OnRequestSlot. The airport scene only loads for an
    /// airport with level &gt;= 0, and then uses that airport's background image.
    /// </summary>
    public void OnGoAirport(int idx)
    {
        if (!gl.CityInfoOn)
            return;

        if (gl.TutorialOn)
            return;

        if (gl.IsZooming || SceneLoader.Cmgr.GetIsMoving())
            return;

        gl.PlaySound_ClickButton();

        gl.SelectedCityforAirport = city_info[idx / 3].CityIdx;
        gl.SelectedAirportforAirport = idx % 3;

        if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level >= 0)
        {
            gl.IsAirportView = true;
            SceneLoader.LoadAirportScene(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].background_img, SubviewType.None);
        }
    }

    /// <summary>
    /// Here idx is a panel index, not an encoded airport index. The candidate airport is the one
    /// after the panel's last open airport, so nothing happens once LastOpenAirportIdx is 2.
    /// </summary>
    public void OnBuildAirport(int idx)
    {
        if (!gl.CityInfoOn)
            return;

        if (gl.TutorialOn)
            return;

        if (gl.IsZooming || SceneLoader.Cmgr.GetIsMoving())
            return;

        if (city_info[idx].LastOpenAirportIdx >= 2)
        {
            return;
        }

        gl.SelectedCityforAirport = city_info[idx].CityIdx;
        gl.SelectedAirportforAirport = city_info[idx].LastOpenAirportIdx + 1;

        // The check only goes ahead when that next airport is not built yet (level < 0) or the
        // city is marked as not existing.
        if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level < 0 ||
            gl.City[gl.SelectedCityforAirport].exist == 0)
        {
            // The user may hold one airport per city: owning any of the three airports shows
            // message 113 and sends no request.
            for (int i = 0; i < 3; i++)
            {
                if (gl.AirportInfo[gl.SelectedCityforAirport, i].own ==
                    gl.UserIDNum[0])
                {
                    showMessageBox(2, 113);
                    return;
                }
            }

            // Fields are joined with "` ", the same separator ResponseFromServer splits replies
            // on.
            string sendMsg = string.Format("{0}` {1}` {2}` {3}",
            gl.SelectedCityforAirport,
            gl.SelectedAirportforAirport,
            gl.UserID,
            gl.Passwd);

            // Request index 0 is REQUEST.CHECK_NEW_AIRPORT, so the reply is routed to the first
            // branch of ResponseFromServer.
            RequestToServer("airport/check_new_airport.php", sendMsg, 0,
                1);
        }
    }
    
    /// <summary>
    /// Expands the airport list only on the tapped panel and collapses the other visible panels,
    /// then restacks, because the panel heights change.
    /// </summary>
    public void OnShowAirportInfo(int idx)
    {
        for (int i = 0; i < 3; i++)
        {
            if (city_info[i].gameObject.activeSelf == false)
                break;

            city_info[i].showAirportInfo(i == idx ? true : false, true);
        }

        updateAllCityInfoPosition();
    }

    /// <summary>
    /// Promotion always targets airport 0 of the panel's city.
    /// </summary>
    public void OnStartPromotion(int idx)
    {
        gl.PlaySound_OpeningPage();

        gl.SelectedCityforAirport = city_info[idx].CityIdx;
        gl.SelectedAirportforAirport = 0;

        Instantiate(Resources.Load("SubView/PromotionVC"));
    }

    /// <summary>
    /// Stores the panel's city before the investment screen opens, since that screen reads the
    /// selected city from there.
    /// </summary>
    public void OnInvestCity(int idx)
    {
        gl.PlaySound_OpeningPage();
        g.gl.SelectedInvestmentCityIdx = city_info[idx].CityIdx;
        Instantiate(Resources.Load("SubView/Investment/CityInvestmentVC"));
    }

    private void ShowCityInfo(bool visible)
    {
        gl.CityInfoOn = visible;
    }

    /// <summary>
    /// Does nothing when no SelectMainHub view is assigned, which keeps taps in other scenes
    /// harmless.
    /// </summary>
    public void TouchCitySymbolInSelectMainHubScene(int idx)
    {
        if (selectMainHubVC == null)
            return;

        selectMainHubVC.touchCity(idx);
        _mmgr.SetCityTouchMark(0, true, idx);
    }

    /// <summary>
    /// Repeated taps on the same city are ignored. Otherwise the previous city's symbol goes back
    /// to style 1 and the new one gets style 3.
    /// </summary>
    public void SelectCityInSelectMainHubScene(int idx)
    {
        if (past_selected_idx == idx)
        {
            return;
        }

        if (past_selected_idx >= 0)
            _mmgr.ChangeCitySymbol(past_selected_idx, 1);
        
        past_selected_idx = idx;
        _mmgr.ChangeCitySymbol(idx, 3);
    }

    /// <summary>
    /// During the tutorial only one city reacts: before step 14 the user's first main city, and
    /// from step 14 the tutorial's end city. All other taps are dropped before any sound plays.
    /// </summary>
    public void TouchCity(int idx)
    {
        if (gl.TutorialOn)
        {
            if (gl.TutorialIdx < 14 && idx != gl.MainCity[0])
            {
                return;
            }
            else if (gl.TutorialIdx >= 14 && idx != SceneLoader.tutorialMgr.EndIdx)
            {
                return;
            }
        }

        gl.PlaySound_SelectCity();

        _mmgr.StartleCitySymbolAnimation(idx);

        if ( !gl.IsGamePlaying )
        {
            TouchCitySymbolInSelectMainHubScene( idx );
        }
        else
        {
            TouchCitySymbol(idx);
        }
    }

    /// <summary>
    /// Main tap handler during play. In stopover mode a tap on the start city is ignored. The touch
    /// mark style is 2 in stopover mode, 1 once a start city exists, and 0 otherwise.
    /// </summary>
    public void TouchCitySymbol(int idx)
    {
        if (gl == null)
            return;

        if (make_route_mode == MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE)
            if (start_route == idx)
                return;

        gl.SelectedCity = idx;

        int visible_mode = 0;
        if (make_route_mode == MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE)
            visible_mode = 2;
        else if (start_route >= 0)
            visible_mode = 1;
        else
            visible_mode = 0;
        _mmgr.SetCityTouchMark(visible_mode, true, idx);

        switch (make_route_mode)
        {
            case MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE:
                {
                    // With a start city already set, the tap picks or clears the end city;
                    // SetEndRoute decides which.
                    if (start_route >= 0)
                    {
                        SetEndRoute(idx);

                        if (gl.TutorialOn && gl.TutorialIdx == 14)
                        {
                            SceneLoader.tutorialMgr.Next();
                        }
                    }
                    else if (start_route < 0)
                    {
                        // No start city yet: the previous city's color is restored, this city is
                        // highlighted, and OnTouchRoute stores it as the start together with its
                        // preferred airport.
                        if (past_selected_idx >= 0)
                            _mmgr.RestoreColor(past_selected_idx);

                        _mmgr.ChangeCitySymbol(idx, 3);

                        int airport_idx = 0;
                        airport_idx = GetAirportIndex(idx);
                        OnTouchRoute(airport_idx);

                        if (gl.TutorialOn && gl.TutorialIdx == 13)
                        {
                            SceneLoader.tutorialMgr.Next();
                        }
                    }

                    // A second tap on the same city while panels are shown and no end panel is
                    // open hides everything. For example, tapping A sets start = A; tapping A
                    // again first clears the end in SetEndRoute, then reaches this branch and
                    // clears the start through ClearRouteInfo(0).
                    if (past_selected_idx == idx && gl.CityInfoOn)
                    {
                        if (!city_info[1].gameObject.activeSelf && gl.TutorialOn == false)
                        {
                            _mmgr.RestoreColor(idx);
                            _mmgr.SetCityTouchMark(0, false, -1);
                            ShowCityInfo(false);

                            _mmgr.ClearCityRoute();
                            ClearRouteInfo(0);
                        }
                    }
                    else
                    {
                        // Existing routes of this city are drawn only while no end city panel is
                        // open, so they do not cover the temporary route line.
                        if (!city_info[1].gameObject.activeSelf)
                        {
                            _mmgr.ShowCityRoute(idx);
                        }

                        ShowCityInfo(true);
                    }
                }
                break;

            case MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE:
                {
                    // Stopover taps need an end city first.
                    if (end_route == -1)
                    {
                        return;
                    }

                    SetEndRoute(idx);
                }
                break;
        }

        // Updated last, so the same-city check above compares against the previous tap and not
        // against this one.
        past_selected_idx = gl.SelectedCity;
    }

    /// <summary>
    /// Refreshes only the first visible panel that shows this city.
    /// </summary>
    public void UpdateCityInfo(int idx)
    {
        for (int i = 0; i < 3; i++)
        {
            if (city_info[i].gameObject.activeSelf && city_info[i].CityIdx == idx)
            {
                city_info[i].refresh();
                break;
            }
        }
    }

    /// <summary>
    /// Stores the airport that GetAirportIndex picked for the touched city and updates the route
    /// buttons. In normal mode it sets the start or the end airport. In stopover mode it also
    /// checks the leg distances and enables the passenger button only for a valid stopover.
    /// </summary>
    private void OnTouchRoute(int airport_idx)
    {
        if (gl.SelectedCity == -1)
        {
            return;
        }

        // A stopover city without an airport gets notice 3 and a disabled passenger button.
        if (airport_idx == (int)AIRPORT_INDEX.NO_AIRPORT && make_route_mode == MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE)
        {
            if (lang_mgr != null)
            {
                route_type_select.setNotice(3, lang_mgr.getString("so_notice3"));
            }
            else
            {
                route_type_select.setNotice(3, "올바른 경유항로가 아닙니다.");
            }

            VisibleSoRouteGroup( false );
        }
        else
        {
            switch (make_route_mode)
            {
                case MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE:
                    {
                        if (end_route == -1)
                        {
                            // Normal mode without an end city stores a new start, and -2 (no owned
                            // slot) falls back to airport 0. Retouching the current start clears
                            // it instead.
                            if (start_route != gl.SelectedCity)
                            {
                                start_route = gl.SelectedCity;

                                if (airport_idx == (int)AIRPORT_INDEX.NO_OWNED_SLOT)
                                {
                                    airport_idx = 0;
                                }
                                start_airport_idx = airport_idx;
                                past_selected_airport_idx = airport_idx;
                                UpdateRouteInfo(0, start_route, start_airport_idx);
                            }
                            else
                            {
                                ClearRouteInfo(0);
                            }
                        }
                        else if (end_route >= 0)
                        {
                            if (airport_idx == (int)AIRPORT_INDEX.NO_OWNED_SLOT)
                            {
                                airport_idx = 0;
                            }
                            end_airport_idx = airport_idx;
                            past_selected_airport_idx = airport_idx;

                            VisibleMakeRouteGroup(true, end_airport_idx);
                        }
                    }
                    break;

                case MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE:
                    {
                        // In stopover mode end_route must already be chosen.
                        if (end_route == -1)
                        {
                            return;
                        }
                        if (airport_idx == (int)AIRPORT_INDEX.NO_OWNED_SLOT)
                        {
                            airport_idx = 0;
                        }
                        so_airport_idx = airport_idx;
                        past_selected_airport_idx = airport_idx;

                        // The three distances are start to end, end to stopover, and start to
                        // stopover.
                        int distance_0_1 = GetDistance(start_route, end_route);
                        int distance_1_2 = GetDistance(end_route, so_route);
                        int distance_0_2 = GetDistance(start_route, so_route);

                        VisibleMakeRouteGroup(true, so_airport_idx);

                        // The legs must add up to more than 10000 km. For example, legs of 4000
                        // and 5000 (total 9000) show notice 2 with the minimum in the user's
                        // units.
                        if ((distance_0_1 + distance_1_2) <= STOPOVER_TOTAL_DISTANCE)
                        {
                            string dist_str = string.Empty;
                            if (gl.DistanceUnits == 0)
                            {
                                dist_str = string.Format("Min : {0}km", Currency.currency(STOPOVER_TOTAL_DISTANCE));
                            }
                            else
                            {
                                dist_str = string.Format("Min : {0}mile", Currency.currency(gl.Kilometers2Miles(STOPOVER_TOTAL_DISTANCE)));
                            }

                            string notice_str = string.Empty;
                            if (lang_mgr != null)
                            {
                                notice_str = string.Format("{0} ({1})", lang_mgr.getString("so_notice2"), dist_str);
                            }
                            else
                            {
                                notice_str = string.Format("비행거리의 총합이 작습니다. ({0})", dist_str);
                            }

                            route_type_select.setNotice(2, notice_str);
                            VisibleSoRouteGroup( false );

                        }
                        else if (distance_0_2 > distance_0_1 && 
                            distance_0_2 > distance_1_2 &&
                            GetDistance(end_route, so_route) >= 150)
                        {
                            // This branch needs a direct start-to-stopover distance longer than
                            // either leg and an end-to-stopover leg of at least 150 km. With legs
                            // of 6000 and 5000 and a direct distance of 9000, the route passes and
                            // the passenger button is enabled; a direct distance of 6500 is not
                            // above 7000 and shows notice 4.
                            if (distance_0_2 <= STOPOVER_AC_DISTANCE)
                            {
                                string dist_str = string.Empty;
                                if (gl.DistanceUnits == 0)
                                {
                                    dist_str = string.Format("Min : {0}km", Currency.currency(STOPOVER_AC_DISTANCE));
                                }
                                else
                                {
                                    dist_str = string.Format("Min : {0}mile", Currency.currency(gl.Kilometers2Miles(STOPOVER_AC_DISTANCE)));
                                }

                                if (lang_mgr != null)
                                {
                                    route_type_select.setNotice(4, string.Format("{0} ({1})", lang_mgr.getString("so_notice4"), dist_str));
                                }
                                else
                                {
                                    route_type_select.setNotice(4, string.Format("첫 도시~끝 도시간 직선거리가 짧습니다. ({0})", dist_str));
                                
                                }
                                VisibleSoRouteGroup( false );
                            }
                            else
                            {
                                route_type_select.clearNotice();
                                VisibleSoRouteGroup( true );
                            }
                        }
                        else
                        {
                            // Reached when the stopover city lies between the first two cities, or
                            // the second leg is under 150 km.
                            if (lang_mgr != null)
                            {
                                route_type_select.setNotice(3, lang_mgr.getString("so_notice3"));
                            }
                            else
                            {
                                route_type_select.setNotice(3, "올바른 경유항로가 아닙니다.");
                            }
                            VisibleSoRouteGroup( false );
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Checks the selected cities and opens either the route creation screen or, for a route that
    /// already exists, the route management screen. The argument is 0 for passenger and 1 for
    /// cargo.
    /// </summary>
    public void OnTouchReadyToMakeRoute(int isCargo)
    {
        if (gl == null)
            return;

        switch (make_route_mode)
        {
            case MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE:
                {
                    // The normal mode limit is 4000 routes; the stopover branch below already
                    // stops at 3999.
                    if (gl.RouteNum[0] >= 4000)
                    {
                        showMessageBox(2, 74);
                        return;
                    }

                    if (start_route == -1 || end_route == -1 || start_airport_idx == -1 || end_airport_idx == -1)
                        return;

                    // At least one of the two cities must have a branch value other than 0, or
                    // message 226 is shown.
                    if (gl.UserCity[gl.CompanyIndex, start_route].branch == 0 && gl.UserCity[gl.CompanyIndex, end_route].branch == 0)
                    {
                        showMessageBox(2, 226);
                        return;
                    }

                    // Routes shorter than 150 km are rejected with message 61.
                    if (GetDistance(start_route, end_route) < 150)
                    {
                        showMessageBox(2, 61);
                        return;
                    }

                    gl.PlaySound_OpeningPage();
                    gl.CityForRoute[0] = start_route; gl.CityForRoute[1] = end_route; gl.CityForRoute[2] = -1;
                    gl.AirportForRoute[0] = start_airport_idx; gl.AirportForRoute[1] = end_airport_idx; gl.AirportForRoute[2] = -1;
                    gl.IsCargo = isCargo;

                    int is_existed = 0;
                    // is_existed gains 1 when the route joins the same two cities in either
                    // direction, and 1 more when its classify equals IsCargo. Only a value of 2 is
                    // a duplicate. For example, an existing B→A passenger route matches a new A→B
                    // passenger route. The counter resets each pass, so after a full loop without
                    // a break it never holds 2.
                    for (int i = 0; i < gl.RouteNum[0]; i++)
                    {
                        is_existed = 0;

                        if (gl.CityForRoute[0] == gl.Route[0, i].city[0] && gl.CityForRoute[1] == gl.Route[0, i].city[1])
                        {
                            is_existed++;
                        }
                        if (gl.CityForRoute[1] == gl.Route[0, i].city[0] && gl.CityForRoute[0] == gl.Route[0, i].city[1])
                        {
                            is_existed++;
                        }
                        if (is_existed > 0 && gl.IsCargo == gl.Route[0, i].classify)
                        {
                            is_existed++;
                        }

                        if (is_existed == 2)
                        {
                            gl.SelectedRoute = i;
                            break;
                        }
                    }

                    // A duplicate opens the existing route instead of a new one, with
                    // gl.SelectedRoute set by the loop.
                    if (is_existed == 2)
                    {
                        gl.IsMapView = false;

                        RouteManagement.FromView = RouteManagement.FromViewType.GameMain;
                        GameObject g = ((GameObject)Instantiate(Resources.Load("SubView/MakeRoute/RouteManagementVC")));
                        g.transform.SetParent(SceneLoader.GameMainScene.transform);
                    }
                    else
                    {
                        gl.IsMapView = false;

                        gl.IsNewRoute = true;
                        Instantiate(Resources.Load("SubView/MakeRoute/MakeRouteVC"));

                        // The tutorial moves on from step 15 only when a new route screen opens.
                        if (gl.TutorialOn && gl.TutorialIdx == 15)
                        {
                            SceneLoader.tutorialMgr.Next();
                        }
                    }
                }
                break;

            case MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE:
                {
                    if (gl.RouteNum[0] >= 3999)
                    {
                        showMessageBox(2, 74);
                        return;
                    }

                    if (start_route == -1 || end_route == -1 || start_airport_idx == -1 || end_airport_idx == -1 || so_route == -1 || so_airport_idx == -1)
                        return;

                    // A stopover route needs a branch in at least one of its three cities.
                    if (gl.UserCity[gl.CompanyIndex, start_route].branch == 0 && gl.UserCity[gl.CompanyIndex, end_route].branch == 0 && gl.UserCity[gl.CompanyIndex, so_route].branch == 0)
                    {
                        showMessageBox(2, 226);
                        return;
                    }

                    // Here the 150 km minimum is checked on the second leg; the first leg was
                    // already checked in OnTouchStopOver.
                    if (GetDistance(end_route, so_route) < 150)
                    {
                        showMessageBox(2, 61);
                        return;
                    }

                    gl.PlaySound_OpeningPage();
                    gl.CityForRoute[0] = start_route; gl.CityForRoute[1] = end_route; gl.CityForRoute[2] = so_route;
                    gl.AirportForRoute[0] = start_airport_idx; gl.AirportForRoute[1] = end_airport_idx; gl.AirportForRoute[2] = so_airport_idx;
                    // Stopover routes are always passenger routes, and MakeRouteIdx starts at the
                    // first leg.
                    gl.IsCargo = GameConstants.Passenger;
                    gl.MakeRouteIdx = 0;

                    // Each leg is checked for duplicates like the normal route: the counter
                    // reaches 2 only when the direction matches and the route is a passenger
                    // route. Either leg already existing blocks the whole stopover with message
                    // 187.
                    int is_existed_0_1 = 0, is_existed_1_2 = 0;
                    for (int i = 0; i < gl.RouteNum[0]; i++)
                    {
                        is_existed_0_1 = 0; is_existed_1_2 = 0;

                        if (gl.CityForRoute[0] == gl.Route[0, i].city[0] && gl.CityForRoute[1] == gl.Route[0, i].city[1])
                        {
                            is_existed_0_1++;
                        }
                        if (gl.CityForRoute[1] == gl.Route[0, i].city[0] && gl.CityForRoute[0] == gl.Route[0, i].city[1])
                        {
                            is_existed_0_1++;
                        }
                        if (is_existed_0_1 > 0 && gl.IsCargo == gl.Route[0, i].classify)
                        {
                            is_existed_0_1++;
                        }

                        if (gl.CityForRoute[1] == gl.Route[0, i].city[0] && gl.CityForRoute[2] == gl.Route[0, i].city[1])
                        {
                            is_existed_1_2++;
                        }
                        if (gl.CityForRoute[2] == gl.Route[0, i].city[0] && gl.CityForRoute[1] == gl.Route[0, i].city[1])
                        {
                            is_existed_1_2++;
                        }
                        if (is_existed_1_2 > 0 && gl.IsCargo == gl.Route[0, i].classify)
                        {
                            is_existed_1_2++;
                        }

                        if (is_existed_0_1 >= 2 || is_existed_1_2 >= 2)
                        {
                            break;
                        }
                    }

                    if (is_existed_0_1 >= 2 || is_existed_1_2 >= 2)
                    {
                        gl.IsMapView = false;
                        showMessageBox(2, 187);
                    }
                    else
                    {
                        gl.IsMapView = false;

                        gl.IsNewRoute = true;
                        Instantiate(Resources.Load("SubView/MakeRoute/MakeRouteVC"));
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Handles the tap after the start city. In normal mode it sets or clears the end city. In
    /// stopover mode it sets or clears the stopover city.
    /// </summary>
    private void SetEndRoute(int idx)
    {
        switch (make_route_mode)
        {
            case MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE:
                {
                    // A different city becomes the end: its airport is chosen, panel 1 is filled,
                    // and OnTouchRoute stores the airport and shows the route buttons.
                    if (start_route != idx)
                    {
                        _mmgr.ChangeSelectedCitySymbolColor(start_route, idx);

                        end_route = idx;
                        end_airport_idx = GetAirportIndex(end_route);
                        _mmgr.ShowTempRouteLine(true);
                        UpdateRouteInfo(1, end_route, end_airport_idx);

                        OnTouchRoute(end_airport_idx);
                        // When the end city has no airport, OnTouchRoute has still shown the
                        // buttons with end_airport_idx = -1; this hides them again.
                        if (start_airport_idx == -1 || end_airport_idx == -1)
                        {
                            VisibleMakeRouteGroup( false, end_airport_idx );
                        } 
                    }
                    else
                    {
                        end_route = -1;
                        end_airport_idx = -1;
                        RestoreAirportPanelColor(start_airport_idx);
                        ClearRouteInfo(1);
                    }
                }
                break;

            case MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE:
                {
                    if (start_route == idx)
                    {
                        return;
                    }

                    // A new city becomes the stopover, and its panel is filled in slot 2. A
                    // stopover city without an airport hides both the route group and the
                    // passenger button.
                    if (end_route != idx)
                    {
                        _mmgr.ChangeSelectedCitySymbolColor(end_route, idx);
                        so_route = idx;
                        so_airport_idx = GetAirportIndex(so_route);
                        _mmgr.ShowStopOverTempRouteLine(true);
                        UpdateRouteInfo(2, so_route, so_airport_idx);

                        OnTouchRoute(so_airport_idx);

                        if (so_airport_idx == -1)
                        {
                            VisibleMakeRouteGroup( false, 0 );
                            VisibleSoRouteGroup( false );
                        }
                    }
                    else
                    {
                        so_route = -1;
                        so_airport_idx = -1;
                        VisibleMakeRouteGroup(true, end_airport_idx);
                        VisibleSoRouteGroup( false );
                        RestoreAirportPanelColor(end_airport_idx);
                        ClearRouteInfo(2);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Picks which of the city's three airports to use. Step one moves to airport 1 when the user
    /// owns more slots there than at airport 0, or owns none at airport 0 and airport 0 has no free
    /// slots. Step two compares the pick with airport 2 the same way. For example, owned slots of
    /// 0, 3 and 5 give 1 and then 2.
    /// </summary>
    private int GetAirportIndex(int airport_city)
    {
        int airport_idx = 0;
        if ((gl.UserAirport[airport_city, 0].owned_slot < gl.UserAirport[airport_city, 1].owned_slot) ||
            (gl.UserAirport[airport_city, 0].owned_slot <= 0 &&
            ((gl.AirportInfo[airport_city, 0].total_slot - gl.AirportInfo[airport_city, 0].used_slot) <= 0)))
        {
            airport_idx = 1;
        }

        if ((gl.UserAirport[airport_city, airport_idx].owned_slot < gl.UserAirport[airport_city, 2].owned_slot) ||
            (gl.UserAirport[airport_city, airport_idx].owned_slot <= 0 &&
            ((gl.AirportInfo[airport_city, airport_idx].total_slot - gl.AirportInfo[airport_city, airport_idx].used_slot) <= 0)))
        {
            airport_idx = 2;
        }

        // The overrides come last: -1 when airport 0 is not built or the city does not exist, and
        // -2 when the picked airport has no owned slots, for example owned slots of 0, 0 and 0
        // with free slots at airport 0.
        if (gl.AirportInfo[airport_city, 0].level < 0 ||
            gl.City[airport_city].exist == 0)
        {
            airport_idx = (int)AIRPORT_INDEX.NO_AIRPORT;
        }
        else if (gl.UserAirport[airport_city, airport_idx].owned_slot <= 0)
        {
            airport_idx = (int)AIRPORT_INDEX.NO_OWNED_SLOT;
        }

        return airport_idx;
    }

    /// <summary>
    /// Restores the previously touched city's symbol color. A negative airport index is not
    /// recorded.
    /// </summary>
    private void RestoreAirportPanelColor(int airport_idx)
    {
        if (past_selected_idx >= 0)
            _mmgr.RestoreColor(past_selected_idx);
        if (airport_idx >= 0)
        {
            past_selected_airport_idx = airport_idx;
        }
    }

    /// <summary>
    /// flag_idx selects the panel: 0 start, 1 end, 2 stopover. The panel shows the city with its
    /// airport list open and the airport preselected.
    /// </summary>
    private void UpdateRouteInfo(int flag_idx, int city_idx, int airport_idx)
    {
        if (gl == null)
            return;

        city_info[flag_idx].updateView(city_idx);
        city_info[flag_idx].showAirportInfo(true, false);
        city_info[flag_idx].selectAirport(airport_idx);
        // Once the end city is set, the start panel's list collapses and label 0 shows the
        // start-to-end distance. In stopover mode both earlier lists collapse and label 1 shows
        // the end-to-stopover distance.
        if (make_route_mode == MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE)
        {
            if (flag_idx == 1)
            {
                city_info[0].showAirportInfo(false, false);
                int dist = GetDistance(start_route, end_route);
                updateRouteDistance(0, dist);
            }
        }
        else if (make_route_mode == MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE)
        {
            city_info[0].showAirportInfo(false, false);
            city_info[1].showAirportInfo(false, false);
            int dist = GetDistance(end_route, so_route);
            updateRouteDistance(1, dist);
        }

        // Restacks last, because the panel heights changed above.
        updateAllCityInfoPosition();
    }

    /// <summary>
    /// In normal mode flag_idx picks whether the start (0) or the end (1) is reset; distance label
    /// 0 and the route buttons are hidden either way. Stopover mode ignores flag_idx for the panel
    /// and always clears panel 2 and the stopover city.
    /// </summary>
    private void ClearRouteInfo(int flag_idx)
    {
        switch (make_route_mode)
        {
            case MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE:
                {
                    clearCityInfo(flag_idx);
                    clearRouteDistance(0);
                    route_type_select.gameObject.SetActive(false);

                    if (flag_idx == 0)
                    {
                        start_route = -1;
                        start_airport_idx = -1;
                    }
                    else if (flag_idx == 1)
                    {
                        end_route = -1;
                        end_airport_idx = -1;
                        _mmgr.ShowTempRouteLine(false);
                    }
                }
                break;

            case MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE:
                {
                    clearCityInfo(2);
                    clearRouteDistance(1);
                    so_route = -1;
                    so_airport_idx = -1;
                    _mmgr.ShowStopOverTempRouteLine(false);
                }
                break;
        }
        
        // The touch mark is cleared using flag_idx as the mark style.
        _mmgr.SetCityTouchMark(flag_idx, false, -1);
    }

    /// <summary>
    /// Refreshes the visible panels and rebuilds the text source from gl.Language. The current
    /// notice is then redrawn by its NoticeType (1 to 4) in the same format used when it was first
    /// set, so the text and the distance units follow the current settings.
    /// </summary>
    public void UpdateRouteInfoCityText()
    {
        if (gl == null)
            return;

        for (int i = 0; i < 3; i++)
        {
            if (city_info[i].gameObject.activeSelf)
            {
                city_info[i].refresh();
            }
        }

        if (gl != null)
        {
            lang_mgr = new Etc.Classes.Lang.Lang("language", string.Format("gamemain_{0}", gl.Language));
        }
        else
        {
            lang_mgr = null;
        }


        if (route_type_select.NoticeType == 1)
        {
            route_type_select.setNotice(1, lang_mgr.getString("so_notice"));
        }
        else if (route_type_select.NoticeType == 2)
        {
            string dist_str = string.Empty;
            if (gl.DistanceUnits == 0)
            {
                dist_str = string.Format("Min : {0}km", Currency.currency(STOPOVER_TOTAL_DISTANCE));
            }
            else
            {
                dist_str = string.Format("Min : {0}mile", Currency.currency(gl.Kilometers2Miles(STOPOVER_TOTAL_DISTANCE)));
            }

            route_type_select.setNotice(2, string.Format("{0} ({1})", lang_mgr.getString("so_notice2"), dist_str));
        }
        else if (route_type_select.NoticeType == 3)
        {
            route_type_select.setNotice(3, lang_mgr.getString("so_notice3"));
        }
        else if (route_type_select.NoticeType == 4)
        {
            string dist_str = string.Empty;
            if (gl.DistanceUnits == 0)
            {
                dist_str = string.Format("Min : {0}km", Currency.currency(STOPOVER_AC_DISTANCE));
            }
            else
            {
                dist_str = string.Format("Min : {0}mile", Currency.currency(gl.Kilometers2Miles(STOPOVER_AC_DISTANCE)));
            }

            route_type_select.setNotice(4, string.Format("{0} ({1})", lang_mgr.getString("so_notice4"),dist_str));
        }
        else
        {
            route_type_select.clearNotice();
        }
    }

    /// <summary>
    /// Clear buttons on the panels. Clearing panel 0 first clears panel 1, which first clears panel
    /// 2, so later panels always go before earlier ones. Each step then re-taps the start city and
    /// relies on TouchCitySymbol's toggling; the tutorial blocks this up to step 28.
    /// </summary>
    public void OnTouchRouteInfoClear(int flag_idx)
    {
        if (gl.TutorialOn && gl.TutorialIdx <= 28)
        {
            return;
        }

        if (flag_idx == 0)
        {
            // Falls back to the last touched city when no start is set, so the re-tap below
            // targets a real city.
            if (start_route == -1)
                start_route = past_selected_idx;

            if (city_info[1].gameObject.activeSelf)
            {
                OnTouchRouteInfoClear(1);
            }

            TouchCitySymbol(start_route);
        }
        else if (flag_idx == 1)
        {
            // Clearing panel 2 first leaves stopover mode, so the following tap on the start city
            // runs in normal mode and clears the end city through SetEndRoute.
            if (city_info[2].gameObject.activeSelf)
            {
                OnTouchRouteInfoClear(2);
            }

            TouchCitySymbol(start_route);
        }
        else if (flag_idx == 2)
        {
            // Panel 2 exists only in stopover mode, and clearing it is the same as switching
            // stopover off.
            if (make_route_mode == MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE)
            {
                return;
            }


            OnTouchStopOver();
        }
    }

    /// <summary>
    /// During the tutorial the cargo and stopover buttons are disabled. At the end of a turn the
    /// group is hidden even when visible is true.
    /// </summary>
    private void VisibleMakeRouteGroup(bool visible, int airport_idx)
    {
        route_type_select.gameObject.SetActive(visible);

        if (gl != null && gl.TutorialOn)
        {
            SetGui.SetButton(route_type_select.buttonCargo, false);
            SetGui.SetButton(route_type_select.buttonStopover, false);
        }
        else if (gl != null && gl.IsEndTurn)
        {
            route_type_select.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only the passenger button is toggled; it is the only way to confirm a stopover route.
    /// </summary>
    private void VisibleSoRouteGroup( bool visible )
    {
        SetGui.SetButton(route_type_select.buttonPassenger, visible);
    }

    /// <summary>
    /// Haversine-style great-circle distance with an Earth radius of 6378 km, truncated to whole
    /// kilometres. Mathf.Sin and Mathf.Cos take radians, and the stored location values are passed
    /// to them unconverted.
    /// </summary>
    private int GetDistance(int idx0, int idx1)
    {
        float fLat1 = Mathf.Abs(gl.City[idx0].location[0] - gl.City[idx1].location[0]) / 2f;
        float fLng1 = Mathf.Abs(gl.City[idx0].location[1] - gl.City[idx1].location[1]) / 2f;
        float fRst1 = Mathf.Pow(Mathf.Pow(Mathf.Sin(fLng1), 2f) + Mathf.Cos(gl.City[idx0].location[1]) * Mathf.Cos(gl.City[idx1].location[1]) * Mathf.Pow(Mathf.Sin(fLat1), 2f), 0.5f);
        int distance = (int)(2f * 6378f * Mathf.Asin(fRst1));

        return distance;
    }

    /// <summary>
    /// Toggles stopover mode. Entering needs the same valid start and end selection as a normal
    /// route: all indexes set, a branch in one city, and at least 150 km.
    /// </summary>
    public void OnTouchStopOver()
    {
        if (start_route == -1 || end_route == -1 || start_airport_idx == -1 || end_airport_idx == -1)
        {
            return;
        }

        if (gl.UserCity[gl.CompanyIndex, start_route].branch == 0 && gl.UserCity[gl.CompanyIndex, end_route].branch == 0)
        {
            showMessageBox(2, 226);
            return;
        }

        if (GetDistance(start_route, end_route) < 150)
        {
            showMessageBox(2, 61);
            return;
        }

        // On entering, the cargo and passenger buttons are disabled; OnTouchRoute enables
        // passenger again only after a valid stopover city is picked. The map switches to showing
        // the routes of the end city.
        if (make_route_mode == MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE)
        {
            make_route_mode = MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE;
            if (lang_mgr != null)
            {
                route_type_select.setNotice(1, lang_mgr.getString("so_notice"));
            }
            else
            {
                route_type_select.setNotice(1, "Select last city which is the destination in your Stopover Route.");
            }

            route_type_select.imageStopover.sprite = route_type_select.spriteStopover[1];

            SetGui.SetButton(route_type_select.buttonCargo, false);
            SetGui.SetButton(route_type_select.buttonPassenger, false);

            _mmgr.ShowCityRoute(end_route);
        }
        else
        {
            // On leaving, the stopover city's color, line, panel 2 and distance label 1 are
            // cleared, and both buttons are enabled again.
            make_route_mode = MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE;

            if (so_route != -1)
            {
                _mmgr.RestoreColor(so_route);
            }
            _mmgr.ShowStopOverTempRouteLine(false);
            VisibleSoRouteGroup( false );
            so_route = -1;
            so_airport_idx = -1;

            route_type_select.clearNotice();

            clearCityInfo(2);
            clearRouteDistance(1);

            route_type_select.imageStopover.sprite = route_type_select.spriteStopover[0];

            SetGui.SetButton(route_type_select.buttonCargo, true);
            SetGui.SetButton(route_type_select.buttonPassenger, true);

            _mmgr.SetCityTouchMark(2, false, -1);
            _mmgr.ShowCityRoute(start_route);

            // Re-taps the end city in normal mode, which runs SetEndRoute again and redraws the
            // end panel and route line.
            TouchCitySymbol(end_route);
        }
    }

    /// <summary>
    /// flag_idx maps to the start (0), end (1) or stopover (2) airport; other values only update
    /// past_selected_airport_idx.
    /// </summary>
    public void setAirportIdx(int flag_idx, int airport_idx)
    {
        if (flag_idx == 0)
        {
            start_airport_idx = airport_idx;
        }
        else if (flag_idx == 1)
        {
            end_airport_idx = airport_idx;
        }
        else if (flag_idx == 2)
        {
            so_airport_idx = airport_idx;
        }

        past_selected_airport_idx = airport_idx;
    }

    /// <summary>
    /// Taps the city as if chosen on the map, then applies the airport to the highest visible
    /// panel, which is the panel that tap just filled.
    /// </summary>
    public void searchCity(int city_idx, int airport_idx)
    {
        TouchCitySymbol(city_idx);

        for (int i = 2; i >= 0; i--)
        {
            if (city_info[i].gameObject.activeSelf)
            {
                setAirportIdx(i, airport_idx);
                city_info[i].showAirportInfo(true, false);
                city_info[i].selectAirport(airport_idx);
                updateAllCityInfoPosition();
                break;
            }
        }
    }

    /// <summary>
    /// Re-enables the buttons that VisibleMakeRouteGroup disables during the tutorial.
    /// </summary>
    public void EnableButtonsAfterTutorial()
    {
        SetGui.SetButton(route_type_select.buttonCargo, true);
        SetGui.SetButton(route_type_select.buttonStopover, true);
    }

    /// <summary>
    /// Handles the new airport check. The reply is split on "` ", the separator OnBuildAirport
    /// used. A last field of "empty" means the airport can be built. A reply of exactly "occupied"
    /// shows message 114, and anything else goes to the network error dialog.
    /// </summary>
    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.CHECK_NEW_AIRPORT)
        {
            string[] c = Regex.Split(content, "` ");

            if (c[c.Length - 1].Equals("empty"))
            {
                // Even when the airport is free, a non-zero gl.AirportBuildEndTurn shows message
                // 112 and no build screen opens.
                if (gl.AirportBuildEndTurn != 0)
                {
                    showMessageBox(2, 112);
                }
                else
                {
                    // The cost and credit fields come from the first two fields. For example,
                    // "5000` 10` empty" gives a cost of 5000 and a credit use of 10, and int.Parse
                    // throws if either field is not an integer.
                    gl.AirportBuildCost = int.Parse(c[0]);
                    gl.AirportBuildCreditUse = int.Parse(c[1]);
                    gl.PlaySound_OpeningPage();
                    Instantiate(Resources.Load("SubView/BuildAirportVC"));
                }
            }
            else if (content.Equals("occupied"))
            {
                showMessageBox(2, 114);
            }
            else
            {
                showNetworkErrorMessage(content, false);
            }
        }
    }
}
