/*
 * Fills the airport info panel for the airport chosen by SelectedCityforAirport and
 * SelectedAirportforAirport, reading everything from the shared Global state, and switches its
 * buttons on or off by ownership and tutorial mode. OnEnable rebuilds the view each time the panel
 * is activated. updateView localizes the labels, decides which action buttons appear, writes the
 * airport figures and counts this player's routes through getRouteNuminAirport. OnShowAirportInfo
 * slides the panel in and out, and Help opens the help view.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AirportInfoManager : MonoBehaviour {

    /// <summary>
    /// Set once in Awake. Every other method reads game state through it, so nothing here works
    /// before Awake has run.
    /// </summary>
    Global gl;
    public Text textAirportLevel;
    public Text textAirportName;
    public Text textOwnerText;
    public Text textOwner;
    public Text textSlotText;
    public Text textUsedSlot;
    public Text textTotalSlot;
    public Text textPassengerText;
    public Text textPassenger;
    public Text textCargoText;
    public Text textCargo;
    public Button buttonShowRoute;
    public Text textTotalRouteText;
    public Text textTotalRoute;
    public Text textMyRouteText;
    public Text textMyRoute;
    public Text textSubBusinessText;
    public Button[] buttonSubBusiness = new Button[3];
    public Image FrameHotel;
    public Image FrameLimousine;
    public Image FrameTravel;
    public Button buttonCompanyList;
    public Button buttonBuyAirport;
    public Button buttonUpgradeAirport;
    public Button buttonAirportSetting;
    public Sprite spriteSubBusinessOn;
    public Sprite spriteSubBusinessOff;

    public Animator aniAirportInfoFrame;
    /// <summary>
    /// Starts true, so the first OnShowAirportInfo call sends the Close trigger.
    /// </summary>
    bool showAirportInfo = true;

    void Awake()
    {
        gl = GameObject.FindWithTag("Global").GetComponent<Global>();
    }
    void OnEnable()
    {
        // updateView runs before the buttons are set. When the panel is opened from route making,
        // the route and company list buttons are hidden whatever the ownership.
        updateView();
        if (gl.IsAirportFromMakeRoute)
        {
            buttonShowRoute.gameObject.SetActive(false);
            buttonCompanyList.gameObject.SetActive(false);
        }
        else
        {
            buttonShowRoute.gameObject.SetActive(true);
            buttonCompanyList.gameObject.SetActive(true);
        }
    }


    public void updateView()
    {
        // Without the Global reference nothing can be read, so the panel keeps whatever it last
        // showed.
        if (gl == null)
            return;
        // The table name is built from the language value, so each language needs its own
        // airport_ui_ table holding the keys read below.
        Etc.Classes.Lang.Lang lineUp = new Etc.Classes.Lang.Lang("language", "airport_ui_" + gl.Language.ToString());


        textOwnerText.text = lineUp.getString("owner");
        textSlotText.text = lineUp.getString("slot");
        textPassengerText.text = lineUp.getString("passenger");
        textCargoText.text = lineUp.getString("cargo");
        textTotalRouteText.text = lineUp.getString("totalroute");
        textMyRouteText.text = lineUp.getString("myroute");
        textSubBusinessText.text = lineUp.getString("sub_business");
        if (!gl.TutorialOn)
        {
            // Outside the tutorial, any owned slot at this airport unlocks all three sub-business
            // buttons. With no owned slot, each button opens only when its business value is
            // exactly 1, while the frame sprites below switch on for any value above 0.
            if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot > 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    buttonSubBusiness[i].interactable = true;
                }
            }
            else
            {
                if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].hotel == 1)
                {
                    buttonSubBusiness[0].interactable = true;
                }
                else
                {
                    buttonSubBusiness[0].interactable = false;
                }
                if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].limousine == 1)
                {
                    buttonSubBusiness[1].interactable = true;
                }
                else
                {
                    buttonSubBusiness[1].interactable = false;
                }
                if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].travel_agency == 1)
                {
                    buttonSubBusiness[2].interactable = true;
                }
                else
                {
                    buttonSubBusiness[2].interactable = false;
                }

            }

        }
        else
        {
            // In the tutorial all sub-business buttons are locked, and the block at the end also
            // greys them out.
            for (int i = 0; i < 3; i++)
            {
                buttonSubBusiness[i].interactable = false;
            }

        }

        // The airport belongs to this company when its owner id equals the current company's id.
        // An own value of 0 is the only case in which buying is offered.
        if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].own == gl.UserIDNum[gl.CompanyIndex])
        {
            buttonBuyAirport.gameObject.SetActive(false);
            buttonUpgradeAirport.gameObject.SetActive(true);
            buttonAirportSetting.gameObject.SetActive(true);
            // Levels are stored from 0 and shown plus one. Upgrading stays enabled up to stored
            // level 6 (shown as 7) and stops at stored level 7 (shown as 8).
            if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level < 7)
            {
                SetGui.SetButtonEnable(buttonUpgradeAirport);
            }
            else
            {
                SetGui.SetButtonDisable(buttonUpgradeAirport);
            }
        }
        else
        {
            buttonUpgradeAirport.gameObject.SetActive(false);
            buttonAirportSetting.gameObject.SetActive(false);
            if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].own == 0)
            {
                buttonBuyAirport.gameObject.SetActive(true);
            }
            else
            {
                buttonBuyAirport.gameObject.SetActive(false);
            }
        }
        textAirportName.text = String.Format("{0}({1})", gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name, gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].code);
        // The stored level is zero-based, so level 0 is shown as 1.
        textAirportLevel.text = String.Format("{0}", (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level + 1).ToString());
        textOwner.text = String.Format("{0}", gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owner);
        textUsedSlot.text = String.Format("{0} ", gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot.ToString());
        textTotalSlot.text = String.Format("/ {0}", gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot.ToString());
        // Places the used count just left of the total. It uses the width of the total's new text,
        // so it must come after the total is assigned; with a preferred width of 30 the used text
        // sits at x = -36.
        textUsedSlot.GetComponent<RectTransform>().anchoredPosition = new Vector2(0 - textTotalSlot.preferredWidth - 6, 0);
        textPassenger.text = string.Format("{0}", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].passanger_num));
        textCargo.text = string.Format("{0}", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].cargo_ton));
        textTotalRoute.text = string.Format("{0}", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].route_num));
        // Classify 0 and 1 are counted separately for player 0 and shown with their sum, e.g.
        // counts of 2 and 3 give "2/3/5".
        int range = getRouteNuminAirport(0, gl.SelectedCityforAirport, gl.SelectedAirportforAirport, 0);
        int connect = getRouteNuminAirport(0, gl.SelectedCityforAirport, gl.SelectedAirportforAirport, 1);
        textMyRoute.text = String.Format("{0}/{1}/{2}", range.ToString(), connect.ToString(), (range + connect).ToString());

        if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].hotel > 0)
        {
            FrameHotel.sprite = spriteSubBusinessOn;
        }
        else
        {
            FrameHotel.sprite = spriteSubBusinessOff;
        }
        if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].limousine > 0)
        {
            FrameLimousine.sprite = spriteSubBusinessOn;
        }
        else
        {
            FrameLimousine.sprite = spriteSubBusinessOff;
        }
        if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].travel_agency > 0)
        {
            FrameTravel.sprite = spriteSubBusinessOn;
        }
        else
        {
            FrameTravel.sprite = spriteSubBusinessOff;
        }

        // Runs last so that, in the tutorial, it overrides any enabling done above for the buy,
        // upgrade and sub-business buttons.
        if (gl.TutorialOn)
        {
            SetGui.SetButtonDisable(buttonBuyAirport);
            SetGui.SetButtonDisable(buttonUpgradeAirport);
            SetGui.SetButtonDisable(buttonCompanyList);
            SetGui.SetButtonDisable(buttonShowRoute);
            SetGui.SetButtonDisable(buttonAirportSetting);
            for(int i = 0; i < 3; i++)
            {
                SetGui.SetButtonDisable(buttonSubBusiness[i]);
            }
        }
    }

    // 타입 별 라우트 갯수 Get
    //_player : 유저 순서
    //_city : idx city
    //_airport : idx airport
    int getRouteNuminAirport(int _player, int _city, int _airport, int _classify)
    {
        // Walks the first RouteNum[_player] routes of that player and counts those of the given
        // classify with either endpoint at this city and airport. A route whose two ends both
        // match still counts once because of the or. Returns 0 when the player has no routes.
        int num = 0;
        for (int i = 0; i < gl.RouteNum[_player]; i++)
        {
            if (gl.Route[_player, i].classify == _classify)
            {
                if ((gl.Route[_player, i].city[0] == _city && gl.Route[_player, i].airport[0] == _airport) || (gl.Route[_player, i].city[1] == _city && gl.Route[_player, i].airport[1] == _airport))
                {
                    num++;
                }
            }
        }
        return num;
    }

    public void OnShowAirportInfo()
    {
        // Clearing both triggers first stops a trigger left unconsumed by an earlier click from
        // firing after the new one.
        aniAirportInfoFrame.ResetTrigger("Close");
        aniAirportInfoFrame.ResetTrigger("Show");

        showAirportInfo = !showAirportInfo;
        if(showAirportInfo)
        {
            aniAirportInfoFrame.SetTrigger("Show");
        }
        else
        {
            aniAirportInfoFrame.SetTrigger("Close");
        }
    }

    public void Help()
    {
        if (gl != null)
        {
            // Selects the first help entry before the help view is created.
            gl.HelpNum = 0;
        }
        gl.PlaySound_HelpButton();
        // Flags the airport sub-view before HelpVC is loaded from Resources and instantiated as a
        // new object.
        gl.IsAirportSubView = true;
        GameObject prf = Resources.Load<GameObject>("SubView/HelpVC");
        Instantiate(prf);
    }
}
