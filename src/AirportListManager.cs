/*
 * Hosts two tabs, the player's airport activity list and the list of airports the company owns,
 * and switches frames, tab buttons and the title text together. While alive it registers itself in
 * g. It reports opening and closing to the game main view through its instance ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class AirportListManager : MonoBehaviour {
    public GameObject FrameAirportList;
    public GameObject FrameUserAirportList;

    public Text textTitle;

    public LeftSideButton[] buttonTab;

    private Etc.Classes.Lang.Lang lang;

    /// <summary>
    /// The first company starts on tab 0; any other company gets tab 0 disabled and opens on tab 1.
    /// </summary>
    private void Awake() {
        g.airport_list_manager_vc = this;

        if (g.gl.CompanyIndex == 0) {
            selectTab(0);
        } else {
            buttonTab[0].disable();
            selectTab(1);
        }
    }

    private void OnEnable() {
        g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), 1);
    }

    private void OnDisable() {
        g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
    }

    public void OnTab(int tab_idx) {
        SceneLoader.gl.PlaySound_ClickButton();
        selectTab(tab_idx);
    }

    /// <summary>
    /// Index 0 takes the first branch and every other index takes the second. Each branch loads its
    /// own language table, suffixed with the current language, and reads a different title key.
    /// </summary>
    private void selectTab(int tab_idx) {
        if (tab_idx == 0) {
            buttonTab[0].GetComponent<LeftSideButton>().select();
            buttonTab[1].GetComponent<LeftSideButton>().deselect();

            FrameAirportList.SetActive(true);
            FrameUserAirportList.SetActive(false);

            lang = new Etc.Classes.Lang.Lang("language", "airportlist_" + SceneLoader.gl.Language);
            textTitle.text = lang.getString("airportlist");
        } else {
            buttonTab[0].GetComponent<LeftSideButton>().deselect();
            buttonTab[1].GetComponent<LeftSideButton>().select();

            FrameAirportList.SetActive(false);
            FrameUserAirportList.SetActive(true);

            lang = new Etc.Classes.Lang.Lang("language", "userairportlist_" + SceneLoader.gl.Language);
            textTitle.text = lang.getString("title");
        }
    }

    public void OnClose() {
        SceneLoader.gl.PlaySound_ClosingPage();
        // Cleared before the object is destroyed, so that g no longer points at it.
        g.airport_list_manager_vc = null;
        Destroy(this.gameObject);
    }
}
