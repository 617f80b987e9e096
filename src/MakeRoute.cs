/*
 * Runs the new-route screen. Start localizes the labels and shows two airport units for a direct
 * route (gl.CityForRoute[2] is -1) or three for a stopover route, then fills distances, flight
 * times, usable planes and each airport's slot, counter or warehouse, and office status. Start
 * also asks the server for competitor data. ResponseFromServer parses the backtick-separated reply
 * into gl.CompetitorRoute and the gl.RouteSum and gl.RouteSumOrg totals, then calls
 * UpdateCompetitor to refresh the competitor buttons. GetAvailablePlanes must run before
 * UpdateView, because UpdateView reads its counts to decide whether opening the route is allowed.
 * The button handlers store the chosen airport, facility or index in gl fields and spawn other
 * views from Resources, and several of them destroy this screen.
 */
using System.Text.RegularExpressions;
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

public class MakeRoute : NetworkObject
{
    /// <summary>
    /// Font size for textPlane when gl.Language is 0, 2 or 3; every other language gets
    /// UNICODE_FONT_SIZE.
    /// </summary>
    private const int ASCII_FONT_SIZE   = 30;
    private const int UNICODE_FONT_SIZE = 25;

    /// <summary>
    /// Created in Start from a table name built with gl.Language; every localized string on this
    /// screen comes from it, so Start must run before the other methods.
    /// </summary>
    private Lang   lang_mgr;
    public Image   imageIcon;
    public Image   imageSingleCompetitor;
    /// <summary>
    /// One competitor icon per stopover leg: index 0 is CityForRoute[0] to [1], index 1 is [1] to
    /// [2].
    /// </summary>
    public Image[] imageStopOverCompetitor;

    /// <summary>
    /// Route icons: indexes 0 and 1 are picked by gl.IsCargo for direct routes, and index 2 is the
    /// stopover icon.
    /// </summary>
    public Sprite[] spriteIcon = new Sprite [3];
    /// <summary>
    /// Unit i shows gl.CityForRoute[i] at gl.AirportForRoute[i]; unit 2 is hidden on direct routes.
    /// </summary>
    public MakeRouteUnit[] make_route_unit = new MakeRouteUnit [3];

    public Text   textTitle;
    public Text   textPlane;
    public Text   textPlaneValue;
    public Text   textRange;
    public Text   textCompany;
    public Text   textSchedule;
    public Text   textSingleDistance;
    public Text   textSingleFlightTime;
    /// <summary>
    /// Indexed per stopover leg, like imageStopOverCompetitor.
    /// </summary>
    public Text[] textStopOverDistance;
    public Text[] textStopOverFlightTime;

    public Button   buttonPlane;
    public Button   buttonOpen;
    public Button   buttonSingleCompetitor;
    public Button[] buttonStopOverCompetitor;

    public Sprite   spriteCounter;
    public Sprite   spriteWarehouse;
    public Sprite   spriteCompetitor;
    public Sprite   spriteCodeshare;
    public GameObject objSingleRouteGroup;
    public GameObject objStopOverRouteGroup;

    /// <summary>
    /// Number of idle planes that fit the route and the type, set by GetAvailablePlanes; zero
    /// blocks opening the route in UpdateView.
    /// </summary>
    private int   available_planes;
    /// <summary>
    /// Comma-joined names of at most two qualifying planes, with the "and_more" text added once a
    /// third is found.
    /// </summary>
    private string available_planes_name;
    /// <summary>
    /// Scratch value for the plane being examined: 0 if its model has seat classes, otherwise 1, so
    /// it can be compared with gl.IsCargo.
    /// </summary>
    private int   plane_type;
    
    /// <summary>
    /// Per leg, the count of competitors in the user's alliance whose cs and stop_over are both 0.
    /// A positive count for a user in an alliance swaps that leg's competitor icon to the codeshare
    /// sprite.
    /// </summary>
    private int[] alliance_competitor = new int [2];

    /// <summary>
    /// Set true at the top of UpdateView and cleared by every failed requirement; its final value
    /// enables or disables buttonOpen.
    /// </summary>
    private bool  check_route;
    /// <summary>
    /// Set by GetAvailablePlanes when any idle plane reaches the route distance, whatever its type
    /// or order status; it only controls the range warning text.
    /// </summary>
    private bool  range_enough;

    /// <summary>
    /// Ids passed to RequestToServer that come back as request_idx, so ResponseFromServer can
    /// choose the parser.
    /// </summary>
    enum REQUEST
    {
        COMPETITOR_DATA = 0,
        STOPVER_COMPETITOR_DATA = 1
    }
    
    void Start()
    {
        // Registers this screen globally so other code can reach it; Close sets it back to null.
        g.make_route_vc = this;

        lang_mgr = new Lang("language", "makeroute_" + gl.Language);

        int font_size = UNICODE_FONT_SIZE;

        // The listed language indexes keep the larger ASCII size; the comment on this line gives
        // the reason.
        if (gl.Language == 0 || gl.Language == 2 || gl.Language == 3) // Languages using ASCII fonts
        {
            font_size = ASCII_FONT_SIZE;
        }

        textTitle.text = lang_mgr.getString("new_route_open");

        // All three units get their labels, even the third one that stays hidden on direct routes.
        for (int i = 0; i < 3; i ++)
        {
            make_route_unit[i].textSlot.text = lang_mgr.getString("available_slot");
            make_route_unit[i].textOffice.text = lang_mgr.getString("office");

            // Passenger games label the middle facility as a counter; cargo games label it as
            // storage.
            if (gl.IsCargo == GameConstants.Passenger) make_route_unit[i].textCounter.text = lang_mgr.getString("counter");
            else make_route_unit[i].textCounter.text = lang_mgr.getString("cargo_storage");
        }
        
        textPlane.text = lang_mgr.getString("available_planes");
        textPlane.fontSize = font_size;
        
        buttonOpen.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("open_route");

        if (gl.CityForRoute[2] == -1) // Direct Flight
        {
            // Third Route is pulled up.
            make_route_unit[1].GetComponent<RectTransform>().anchoredPosition = make_route_unit[2].GetComponent<RectTransform>().anchoredPosition;

            // Moving unit 1 into unit 2's position before hiding unit 2 leaves no empty gap in the
            // layout.
            make_route_unit[2].gameObject.SetActive(false);

            objSingleRouteGroup.SetActive(true);
            objStopOverRouteGroup.SetActive(false);
        }
        else    // Stopover
        {
            make_route_unit[2].gameObject.SetActive(true);

            objSingleRouteGroup.SetActive(false);
            objStopOverRouteGroup.SetActive(true);
            
            // Both stopover competitor buttons start disabled; UpdateCompetitor enables them once
            // the server reply has filled gl.RouteSum.
            SetGui.SetButtonDisable(buttonStopOverCompetitor[0]);
            SetGui.SetButtonDisable(buttonStopOverCompetitor[1]);
        }

        // Order matters: UpdateView reads available_planes and range_enough, and the competitor
        // request finishes later in ResponseFromServer.
        GetAvailablePlanes();
        UpdateView();
        RequestCompetitorData();

        if(gl.TutorialOn)
        {
            // In tutorial mode the first airport's facility buttons are locked.
            SetGui.SetButtonDisable(make_route_unit[0].buttonSlot);
            SetGui.SetButtonDisable(make_route_unit[0].buttonCounter);
            SetGui.SetButtonDisable(make_route_unit[0].buttonOffice);
            // The go-to-airport button is switched off by disabling the component rather than
            // through SetGui.
            make_route_unit [0].buttonGoAirport.enabled = false;
            
            // At this tutorial step the second airport's buttons are locked too.
            if (gl.TutorialIdx == 22) // Cargo Transportation. 22
            {
                SetGui.SetButtonDisable(make_route_unit[1].buttonSlot);
                SetGui.SetButtonDisable(make_route_unit[1].buttonCounter);
                SetGui.SetButtonDisable(make_route_unit[1].buttonOffice);
                SetGui.SetButtonDisable(make_route_unit[1].buttonGoAirport);
                make_route_unit [1].buttonGoAirport.enabled = false;
            }
        }
    }

    /// <summary>
    /// Sends the competitor request for the current route. Fields are joined with "` " (backtick
    /// and space), the same separator ResponseFromServer splits the reply on. Direct routes send
    /// the cargo flag, two cities and the user id and password; stopover routes add the third city
    /// and use a different endpoint and request id.
    /// </summary>
    void RequestCompetitorData()
    {
        if (gl.CityForRoute[2] == -1) // Direct Flight
        {
            string senddata = string.Format("{0}` {1}` {2}` {3}` {4}",gl.IsCargo, gl.CityForRoute[0], gl.CityForRoute[1], gl.UserID, gl.Passwd);

            RequestToServer("route/get_competitor.php", senddata, (int) REQUEST.COMPETITOR_DATA, 1);
        }
        else // Stopover
        {
            string senddata = string.Format("{0}` {1}` {2}` {3}` {4}` {5}",gl.IsCargo, gl.CityForRoute[0], gl.CityForRoute[1], gl.CityForRoute[2], gl.UserID, gl.Passwd);
                
            RequestToServer("route/get_stopover_competitor.php", senddata, (int) REQUEST.STOPVER_COMPETITOR_DATA, 1);
        }
    }

    /// <summary>
    /// Scans the fleet for planes that could fly this route and records how many there are and a
    /// short name list. UpdateView uses the result, so call this first whenever the fleet or the
    /// route changes.
    /// </summary>
    public void GetAvailablePlanes()
    {
        // Reset on each call, so repeated calls do not add to earlier counts.
        available_planes = 0;
        available_planes_name = string.Empty;

        // Direct routes need a plane that reaches the one leg. For a stopover the requirement is
        // the longer leg or GameConstants.StopOverPlaneFlightRange, whichever is greater. For
        // example, legs of 3000 and 5000 with a smaller constant give 5000.
        int Distance = gl.GetDistance(gl.CityForRoute[0], gl.CityForRoute[1]);

        if (gl.CityForRoute[2] > -1)
        {
            int Distance2 = gl.GetDistance(gl.CityForRoute[1], gl.CityForRoute[2]);

            // 7500 minimun airworthiness
            Distance = Mathf.Max(Distance, Distance2, GameConstants.StopOverPlaneFlightRange);
        }

        // Walks gl.PlaneNum[0] entries of row 0 of gl.Plane.
        for(int i=0; i<gl.PlaneNum[0]; i++)
        {
            // A route_idx of -1 marks a plane not yet assigned to a route; only those are
            // considered.
            if (gl.Plane[0, i].route_idx == -1) // Available Plane
            {
                // This check comes before the type, order and lifetime filters, so a plane that
                // fails them can still clear the range warning.
                if(gl.Plane[0, i].flight_range >= Distance) range_enough = true; // At least one airworthy aircraft is found.

                // Any seat class makes the model a passenger plane; no classes means cargo.
                if (gl.PlaneInfo[gl.Plane[0, i].model].classnum > 0) plane_type = 0; // Passenger
                else plane_type = 1; // Cargo

                if (plane_type == gl.IsCargo &&     // Matching passengers and cargo
                    gl.Plane[0, i].order_status == 0 &&   // Have plane.
                    gl.Plane[0, i].lifetime_left > 0 &&   // Not scheduled to scrap.
                    gl.Plane[0, i].flight_range >= Distance) // minimum airworthy status.
                {
                    available_planes ++;

                    // Builds the list from the first two names. The third qualifying plane appends
                    // only the "and_more" text, and later ones only raise the count. For example,
                    // planes A, B, C, D give "A, B" followed by that text, with a count of 4.
                    if (available_planes == 1) available_planes_name = gl.PlaneInfo[gl.Plane[0, i].model].name;
                    else if (available_planes < 3) available_planes_name = available_planes_name + ", " + gl.PlaneInfo[gl.Plane[0, i].model].name;
                    else if (available_planes == 3) available_planes_name = available_planes_name + lang_mgr.getString("and_more");
                }
            }
        }
    }

    /// <summary>
    /// Redraws the route summary and every airport unit, and recomputes check_route from plane
    /// availability, free slots, counter or warehouse, and office. It reads only gl and the fields
    /// set by GetAvailablePlanes, so it can be called again after facilities change.
    /// </summary>
    public void UpdateView()
    {
        // Every failed check below sets this to false, and the value at the end decides
        // buttonOpen.
        check_route = true;  // clear false. 

        // Route Information and competitor count view.
        if (gl.CityForRoute[2] == -1) // direct flight.
        {
            // spriteIcon is indexed directly by gl.IsCargo, so the flag must be 0 or 1.
            imageIcon.sprite = spriteIcon[gl.IsCargo]; // Passenger or Cargo direct ICON

            // A DistanceUnits value of 0 shows kilometres; any other value converts to miles with
            // Kilometers2Miles.
            if (gl.DistanceUnits == 0) // km
            {
                textSingleDistance.text = Currency.currency(gl.GetDistance(gl.CityForRoute[0], gl.CityForRoute[1])) + "km";
            }
            else // mile
            {
                textSingleDistance.text = Currency.currency(gl.Kilometers2Miles(gl.GetDistance(gl.CityForRoute[0], gl.CityForRoute[1]))) + "mile";
            }

            // GetFlightTime returns minutes, shown as hours and two-digit minutes; for example,
            // 135 gives "EST 2:15".
            int _flighting_time  = gl.GetFlightTime(gl.CityForRoute[0], gl.CityForRoute[1], 0.8f);
            textSingleFlightTime.text = string.Format("EST {0}:{1:00}", _flighting_time / 60, _flighting_time % 60);
        }
        else // stopover
        {
            imageIcon.sprite = spriteIcon[2]; // Stopover ICON
            
            // Leg i runs from CityForRoute[i] to CityForRoute[i + 1].
            for (int i = 0; i < 2; i++)
            {
                if (gl.DistanceUnits == 0) // km
                {
                    textStopOverDistance[i].text = Currency.currency(gl.GetDistance(gl.CityForRoute[i], gl.CityForRoute[i + 1])) + "km";
                }
                else // mile
                {
                    textStopOverDistance[i].text = Currency.currency(gl.Kilometers2Miles(gl.GetDistance(gl.CityForRoute[i], gl.CityForRoute[i + 1]))) + "mile";
                }

                int _flighting_time = gl.GetFlightTime(gl.CityForRoute[i], gl.CityForRoute[i + 1], 0.8f);
                textStopOverFlightTime[i].text = string.Format("EST {0}:{1:00}", _flighting_time / 60, _flighting_time % 60);
            }
        }

        
        // Check and display of airplane status
        if (available_planes > 0) textPlaneValue.text = available_planes_name;
        else
        {
            // Without a qualifying plane the route cannot be opened.
            textPlaneValue.text = lang_mgr.getString("no");
            check_route = false;
        }

        // A superscript mark is added to the city name by airport index, so AirportForRoute values
        // must be 0, 1 or 2.
        string[] str = new string[3] { "¹", "²", "³" };

        // The last unit index: the inclusive loop below covers units 0–1 for direct routes and 0–2
        // for stopovers.
        int city_number = 1;  // stopover = 2, Direct = 1
        
        if (gl.CityForRoute[2] > -1)
            city_number = 2;
        
        // Airport status check (s-1)
        for (int i = 0; i <= city_number; i++)
        {
            // Each unit shows the flag, city name and airport name of its route stop.
            make_route_unit [i].imageNationalFlag.sprite = gl.createNationalFlagSprite(gl.CityForRoute[i]);
            
            // Normal city name, airport name display
            make_route_unit [i].textCity.text = gl.City[gl.CityForRoute[i]].name + str[gl.AirportForRoute[i]];
            make_route_unit [i].textAirport.text = gl.AirportInfo[gl.CityForRoute[i], gl.AirportForRoute[i]].name;

            // Cities where the user has a branch are drawn light sky blue.
            if (gl.UserCity [0, gl.CityForRoute [i]].branch > 0) make_route_unit [i].textCity.color = ImageColor._LightSkyBlue;
            else make_route_unit [i].textCity.color = Color.white; // Normal white mode

            // Open new slot button available
            SetGui.SetButtonEnable(make_route_unit [i].buttonSlot);

            // Slot status
            if (gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].owned_slot - gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].used_slot > 0)
            {
                // Free slots are owned minus used; owned 5 and used 3 shows "2" in orange. Zero or
                // fewer shows "no" in red and blocks the route.
                make_route_unit [i].textSlotValue.text = (gl.UserAirport [gl.CityForRoute [i], gl.AirportForRoute [i]].owned_slot - gl.UserAirport [gl.CityForRoute [i], gl.AirportForRoute [i]].used_slot).ToString();
                make_route_unit [i].textSlotValue.color = ImageColor._Orange;
            }
            else // Slot is not enough
            {
                make_route_unit[i].textSlotValue.text = lang_mgr.getString("no");
                make_route_unit[i].textSlotValue.color = ImageColor._Red;
                check_route = false;
            }

            // Counter status
            if (gl.IsCargo == GameConstants.Passenger) // passanger
            {
                // Passenger mode needs a counter with usage below 100.
                make_route_unit[i].imageCounterIcon.sprite = spriteCounter;

                // A missing counter or one at 100% usage fails the check.
                if (gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].counter == 0 || gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].counter_usage >= 100) // Insufficient counter
                {
                    // A new counter can be requested only when the airport has an owned slot or
                    // already has a counter.
                    if (gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].counter == 0 && gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].owned_slot == 0) // Slot is not held, new counter button is disable
                    {
                        SetGui.SetButtonDisable(make_route_unit [i].buttonCounter);
                    }
                    else // New counter button is enable.
                    {
                        SetGui.SetButtonEnable(make_route_unit [i].buttonCounter);
                    }

                    // No counter shows "not_yet"; a full counter shows "100%".
                    if (gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].counter == 0)
                    {
                        make_route_unit [i].textCounterValue.text = lang_mgr.getString("not_yet");
                    }
                    else
                    {
                        make_route_unit [i].textCounterValue.text = "100%";
                    }

                    make_route_unit [i].textCounterValue.color = ImageColor._Red;
                    check_route = false;
                }
                else // Counter is owned, New counter button is disable
                {
                    SetGui.SetButtonDisable(make_route_unit [i].buttonCounter);
                    // Usage is shown with one decimal, e.g. 42.5 becomes "42.5%".
                    make_route_unit[i].textCounterValue.text = string.Format("{0:0.0}", gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].counter_usage) + "%";
                    make_route_unit [i].textCounterValue.color = ImageColor._Orange;
                }
            }
            else // Cargo
            {
                // Cargo mode needs a warehouse; owning any warehouse is enough, and its usage is
                // not checked.
                make_route_unit [i].imageCounterIcon.sprite = spriteWarehouse;

                if (gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].warehouse > 0) // Warehouse owned
                {
                    SetGui.SetButtonDisable(make_route_unit [i].buttonCounter);
                    make_route_unit [i].textCounterValue.text = lang_mgr.getString("running");
                    make_route_unit [i].textCounterValue.color = ImageColor._Orange;
                }
                else
                {
                    // Without an owned slot the warehouse button stays disabled.
                    if (gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].warehouse == 0 && gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].owned_slot == 0) // Slot is not held, New counter button is disable
                    {
                        SetGui.SetButtonDisable(make_route_unit [i].buttonCounter);
                    }
                    else // New counter button is enable.
                    {
                        SetGui.SetButtonEnable(make_route_unit [i].buttonCounter);
                    }
                    
                    make_route_unit [i].textCounterValue.text = lang_mgr.getString("not_yet");
                    make_route_unit [i].textCounterValue.color= ImageColor._Red;
                    check_route = false;
                }
            }

            // Office status
            if (gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].office == 0 || gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].office_usage >= 100) // Insufficient Office
            {
                // The office follows the same rules as the passenger counter: missing or at 100%
                // usage fails, and a new one needs a slot or an existing office.
                if (gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].office == 0 && gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].owned_slot == 0) // Slot is not held, New Office button is disable
                {
                    SetGui.SetButtonDisable(make_route_unit [i].buttonOffice);
                }
                else // New Office button is enable.
                {
                    SetGui.SetButtonEnable(make_route_unit [i].buttonOffice);
                }

                if (gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].office == 0)
                {
                    make_route_unit [i].textOfficeValue.text = lang_mgr.getString("not_yet");
                }
                else
                {
                    make_route_unit[i].textOfficeValue.text = "100%";
                }

                make_route_unit [i].textOfficeValue.color = ImageColor._Red;
                check_route = false;
            }
            else // Office is owned, New Office button is disable
            {
                SetGui.SetButtonDisable(make_route_unit [i].buttonOffice);
                // Shows office usage with one decimal, in orange.
                make_route_unit[i].textOfficeValue.text = string.Format("{0:0.0}", gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].office_usage) + "%";
                make_route_unit [i].textOfficeValue.color = ImageColor._Orange;
            }
        } // Airport status check (e-1)

        // The range warning depends only on range_enough and does not affect check_route.
        if (range_enough) textRange.text = string.Empty;
        else textRange.text = lang_mgr.getString("not_enough_range");
        
        // The route can be opened only if every check above passed.
        if (check_route) SetGui.SetButtonEnable(buttonOpen);
        else SetGui.SetButtonDisable(buttonOpen);
    }
    
    /// <summary>
    /// Refreshes the competitor display from gl.RouteSum and alliance_competitor, both filled by
    /// ResponseFromServer, which calls this method after parsing. Direct routes also show company
    /// and schedule counts; stopover routes only update the per-leg buttons and icons.
    /// </summary>
    public void UpdateCompetitor()
    {
        if (gl.CityForRoute[2] == -1) // Direct Flight
        {
            // Counts are read for the current passenger or cargo mode.
            if (gl.RouteSum[gl.CompanyIndex, gl.CityForRoute[0], gl.CityForRoute[1]].company_num[gl.IsCargo] > 0)
            {
                textCompany.text = gl.RouteSum[gl.CompanyIndex, gl.CityForRoute[0], gl.CityForRoute[1]].company_num[gl.IsCargo] + lang_mgr.getString("company");
                textSchedule.text = gl.RouteSum[gl.CompanyIndex, gl.CityForRoute[0], gl.CityForRoute[1]].schedule_num[gl.IsCargo] + lang_mgr.getString("schedules");
            }
            else
            {
                textCompany.text = string.Empty;
                textSchedule.text = string.Empty;
            }

            if (gl.RouteSum[gl.CompanyIndex, gl.CityForRoute[0], gl.CityForRoute[1]].company_num[gl.IsCargo] > 0)
            {
                // During the tutorial the competitor button stays disabled even when competitors
                // exist.
                if(!gl.TutorialOn)
                    SetGui.SetButtonEnable(buttonSingleCompetitor);
                else 
                    SetGui.SetButtonDisable(buttonSingleCompetitor);

                // The codeshare icon needs both alliance competitors on this leg and the user
                // belonging to an alliance.
                if(alliance_competitor[0] > 0 && gl.User.alliance_id > 0)
                {
                    imageSingleCompetitor.sprite = spriteCodeshare; //Codeshare mode marking
                }
                else 
                {
                    imageSingleCompetitor.sprite = spriteCompetitor;
                }
            }
            else
            {
                SetGui.SetButtonDisable(buttonSingleCompetitor);
                imageSingleCompetitor.sprite = spriteCompetitor;
            }
        }
        else // Stop Over
        {
            // Each leg is handled on its own; a leg without competitors keeps a disabled button
            // and the plain icon.
            for (int i = 0; i < 2; i++)
            {
                if (gl.RouteSum[gl.CompanyIndex, gl.CityForRoute[i], gl.CityForRoute[i + 1]].company_num[gl.IsCargo] > 0)
                {
                    if(!gl.TutorialOn) 
                        SetGui.SetButtonEnable(buttonStopOverCompetitor[i]);
                    else
                        SetGui.SetButtonDisable(buttonStopOverCompetitor[i]);

                    if(alliance_competitor[i] > 0 && gl.User.alliance_id > 0)
                    {
                        imageStopOverCompetitor[i].sprite = spriteCodeshare; //Codeshare mode marking
                    }
                    else 
                        imageStopOverCompetitor[i].sprite = spriteCompetitor;
                }
                else
                {
                    SetGui.SetButtonDisable(buttonStopOverCompetitor[i]);
                    imageStopOverCompetitor[i].sprite = spriteCompetitor;
                }
            }
        }
 
    }

    /// <summary>
    /// Opens the airport scene for unit btn_idx (0 to 2). The IsAirportFromMakeRoute flag and
    /// SubviewType.MakeRoute let route setup continue after the airport view closes.
    /// </summary>
    public void AirportFromMakeRoute(int btn_idx)
    {
        gl.PlaySound_OpeningPage();

        gl.IsAirportView = true;
        gl.IsAirportFromMakeRoute = true;

        // Locate information for the airport to which the corresponding button refers.
        gl.SelectedCityforAirport = gl.CityForRoute[btn_idx];
        gl.SelectedAirportforAirport = gl.AirportForRoute[btn_idx];

        // Unity destroys the object at the end of the frame, so the rest of this method still
        // runs.
        Destroy(gameObject);

        if (gl.TutorialOn && gl.TutorialIdx == 16)
        {
            // Leaving for the airport at this tutorial step moves the tutorial forward.
            SceneLoader.tutorialMgr.Next();
        }

        // Passing the airport's background image loads the scene with it.
        gl.IsAirportView = true;
        // View as an airport screen, and after the close, route setting can be continued.
        SceneLoader.LoadAirportScene(gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].background_img, SubviewType.MakeRoute);
    }

    /// <summary>
    /// Function that executes a request for a user to acquire a slot.
    /// </summary>
    public void OnRequestSlot(int btn_idx)
    {
        // btn_idx is a unit index; the selected city and airport in gl are what the slot request
        // view works on.
        gl.PlaySound_OpeningPage();

        // Locate information for the airport to which the corresponding button refers.
        gl.SelectedCityforAirport = gl.CityForRoute[btn_idx];
        gl.SelectedAirportforAirport = gl.AirportForRoute[btn_idx];

        // If 75% or more of the slots are held by one player, block it.
        if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot >= gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot * 0.75f)
        {
            // Blocks when owned slots reach 75% of the airport's total; for example, with 20 total
            // slots owning 15 is blocked.
            showMessageBox(2, 215);
            return;
        }

       

        // The slot view opens only for an airport level of 0 or more in a city whose exist flag is
        // 1; otherwise the press does nothing beyond the sound.
        if ((0 <= gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level) &&              // Conditions on which slots of the airport are opened (1)
            (gl.City[gl.SelectedCityforAirport].exist == 1)) // Conditions on which slots of the airport are opened (2)
        {
            Instantiate<GameObject>(Resources.Load<GameObject>("SubView/AirportScene/RequestSlotsVC"));
        }
    }
    /// <summary>
    /// Function that executes a request for a user to acquire Counter, Office, Warehouse facilities.
    /// </summary>
    public void OnRequestSub(int btn_idx)
    {
        // btn_idx packs facility and airport by decimal place: 1–9 are facilities at the first
        // airport, tens at the second, hundreds at the third. For example, 20 is facility 2 at the
        // second airport and 300 is facility 3 at the third.
        gl.PlaySound_OpeningPage();

        // Locate information for the airport to which the corresponding button refers.
        if (btn_idx < 10) // First Airport
        {
            gl.SelectedFacility = btn_idx;
            gl.SelectedCityforAirport = gl.CityForRoute[0];
            gl.SelectedAirportforAirport = gl.AirportForRoute[0];
        }
        
        else if (btn_idx < 100) // Second Airport
        {
            gl.SelectedFacility = btn_idx / 10;
            gl.SelectedCityforAirport = gl.CityForRoute[1];
            gl.SelectedAirportforAirport = gl.AirportForRoute[1];
        }
        
        else // Third Airport
        {
            gl.SelectedFacility = btn_idx / 100;
            gl.SelectedCityforAirport = gl.CityForRoute[2];
            gl.SelectedAirportforAirport = gl.AirportForRoute[2];     
        }

        // Same opening conditions as OnRequestSlot.
        if ((0 <= gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level) && // Conditions on which slots of the airport are opened (1)
            (gl.City[gl.SelectedCityforAirport].exist == 1)) // Conditions on which slots of the airport are opened (2)
        {
            // Passenger mode always asks through RequestSubVC. In cargo mode, facility 1 is
            // changed to facility 4 and goes straight to BuildSubVC.
            if (gl.IsCargo == GameConstants.Passenger) // Passenger
            {
                Instantiate<GameObject>(Resources.Load<GameObject>("SubView/AirportScene/RequestSubVC"));
            }
            else // Cargo
            {
                // Current Contract Status Check
                if (gl.SelectedFacility == 1) // Contract request for transportation storage.(Office)
                {
                    // In the case of storage, there is no additional investment, so proceed to the contract.
                    gl.SelectedFacility = 4; // Cargo plaza
                    Instantiate<GameObject>(Resources.Load<GameObject>("SubView/AirportScene/BuildSubVC"));
                }
                else
                {
                    Instantiate<GameObject>(Resources.Load<GameObject>("SubView/AirportScene/RequestSubVC"));
                }
            }
        }
    }
    /// <summary>
    /// Stores the leg index for the competitor list and flags where it was opened from. This screen
    /// is then destroyed, not hidden.
    /// </summary>
    public void ViewCompetitor(int idx)
    {
        gl.PlaySound_OpeningPage();

        gl.MakeRouteIdx = idx;
        gl.IsViewCompetitorFromMakeRoute = true;

        // View competitors
        Instantiate<GameObject>(Resources.Load<GameObject>("SubView/CompetitorList/CompetitorListVC"));
        Destroy(gameObject);
    }

    public void OrderPlane()
    {
        // Flags the purchase as not coming from the seat or upgrade path before opening the order
        // view.
        gl.IsBuyPlaneFromSeatOrUpgrade = false;

        Instantiate<GameObject>(Resources.Load<GameObject>("SubView/BuyPlane/OrderPlaneVC"));
        // The screen is only deactivated, so its state stays available while the order view is
        // open.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Checks for alliance members on the route, then moves to plane selection.
    /// </summary>
    public void OpenRoute()
    {
        # region Open Route & Competitor Alliance Detection (s-2)
        // Only checked when the user's alliance exists in gl.Alliance and its option[0] is 1. It
        // covers one leg for direct routes and both legs for stopovers.
        bool Get_Alliance_Active = false;

        // Locate the selected alliance number as an array number to check the alliance options later.
        int alliance_arr_num = gl.getAllianceArrayIndex(gl.User.alliance_id);

        // When the user belongs to an alliance, check the operating status.
        if (gl.User.alliance_id > 0 && alliance_arr_num > -1 && gl.Alliance[alliance_arr_num].option[0] == 1)
        {
            // Consider the case of one-time operation first, then consider the case of stop-over.
            for (int i = 0; i < (gl.CityForRoute[2] == -1 ? 1 : 2); i ++)
            {
                // Check whether the alliance company is operating in its current two routes.
                for (int j = 0; j < gl.CompetitorRouteNum[i]; j ++)
                {
                    // Every competitor entry counts here, including codeshare and stopover entries
                    // that alliance_competitor leaves out. The data comes from the last server
                    // reply.
                    if (gl.CompetitorRoute[i, j].alliance_id == gl.User.alliance_id)
                    {
                        Get_Alliance_Active = true;
                        // This break leaves only the inner loop; the flag check after it stops the
                        // outer one.
                        break;
                    }
                }
                
                // If a match is found, stop checking.
                if (Get_Alliance_Active) break;
            }
        }
        
        // Alert letters for team operating after competitor information detection
        if (Get_Alliance_Active)
        {
            // A match shows a message and returns, so the route is not opened and the screen
            // stays.
            showMessageBox(1, 154);
            return;
        }
        # endregion Open Route & Competitor Alliance Detection (e-2)

        gl.PlaySound_OpeningPage();

        // Resets the plane-selection scroll state and leg index so SelectPlanesVC starts from the
        // top.
        gl.IsSeatConfigurationFromPlaneDetail = true;
        gl.SaveSelectPlanesScrollStartIndex = 0;
        gl.SaveSelectPlanesScrollOffset = Vector3.zero;
        gl.MakeRouteIdx = 0;
        Instantiate<GameObject>(Resources.Load<GameObject>("SubView/MakeRoute/SelectPlanesVC"));
        // This screen is destroyed once the next view exists.
        Destroy(gameObject);
    }

    public void Help()
    {
        // Help opens on top of this screen without closing it.
        gl.PlaySound_HelpButton();

        gl.HelpNum = 2;
        Instantiate<GameObject>(Resources.Load<GameObject>("SubView/HelpVC"));
    }

    public void Close()
    {
        // The screen cannot be closed during the tutorial.
        if (gl.TutorialOn) return;

        gl.PlaySound_ClosingPage();

        // Clearing the global reference before destroying keeps other code from reaching a dead
        // screen.
        g.make_route_vc = null;

        // Returns to the map view and ends the new-route mode.
        gl.IsMapView = true;
        gl.IsNewRoute = false;

        Destroy(gameObject);
        return;
    }

    /// <summary>
    /// Parses competitor replies. Tokens are separated by "` ", and the last token must be the
    /// success marker for the request. Otherwise the raw content goes to showNetworkErrorMessage
    /// and nothing is updated.
    /// </summary>
    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.COMPETITOR_DATA) // Get Direct flight Competitors
        {
            int idx = 0;
            // Layout: a competitor count, then 22 tokens per competitor: name, nickname, alliance
            // id, cs, 2 promotion cities, 2 float values, 5 models, schedule, 3 fares,
            // satisfaction, occupancy, passenger, profit, stop_over. For example, 2 competitors
            // means 45 tokens plus the marker.
            string [] content_list = Regex.Split(content, "` ");

            if (string.Compare(content_list [content_list.Length - 1], "load_competitor_ok") == 0)
            {
                gl.CompetitorRouteNum [0] = int.Parse(content_list [idx++]);
                int total_schedule = 0;
                
                // Reset before counting, so a repeated reply does not add to the old count.
                alliance_competitor[0] = 0;

                for (int i = 0; i < gl.CompetitorRouteNum [0]; i++)
                {
                    gl.CompetitorRoute [0, i].company_name = content_list [idx++];
                    gl.CompetitorRoute [0, i].nick_name = content_list [idx++];
                    gl.CompetitorRoute [0, i].alliance_id = int.Parse(content_list [idx++]);
                    gl.CompetitorRoute[0, i].cs = int.Parse(content_list[idx++]);  
                    
                    for (int j = 0; j < 2; j++)
                    {
                        gl.CompetitorRoute [0, i].promotion_city[j] = int.Parse(content_list [idx++]);
                    }

                    for (int j = 0; j < 2; j++)
                    {
                        // Invariant culture keeps float parsing the same on devices whose locale
                        // uses a decimal comma.
                        gl.CompetitorRoute [0, i].name_value [j] = float.Parse(content_list [idx++], System.Globalization.CultureInfo.InvariantCulture);
                    }

                    for (int j = 0; j < 5; j++)
                    {
                        gl.CompetitorRoute [0, i].model [j] = int.Parse(content_list [idx++]);
                    }

                    gl.CompetitorRoute[0, i].schedule = int.Parse(content_list[idx++]);

                    for (int j = 0; j < 3; j++)
                    {
                        gl.CompetitorRoute [0, i].fare [j] = int.Parse(content_list [idx++]);
                    }

                    gl.CompetitorRoute [0, i].satisfaction = int.Parse(content_list [idx++]);
                    gl.CompetitorRoute [0, i].occupancy = int.Parse(content_list [idx++]);
                    gl.CompetitorRoute [0, i].passenger = int.Parse(content_list [idx++]);
                    gl.CompetitorRoute [0, i].profit = int.Parse(content_list [idx++]);
                    gl.CompetitorRoute [0, i].stop_over = int.Parse(content_list [idx++]);

                    // Alliance Count
                    if(gl.CompetitorRoute [0, i].alliance_id == gl.User.alliance_id && gl.User.alliance_id > 0 && gl.CompetitorRoute [0, i].cs == 0 && gl.CompetitorRoute[0, i].stop_over == 0)
                    {
                        alliance_competitor[0]++;
                    }
                    
                    // Schedules of all competitors are added up for the route totals.
                    total_schedule += gl.CompetitorRoute [0, i].schedule;
                }

                // Totals are written under both city orders, so a lookup in either direction finds
                // them. RouteSum is also keyed by gl.CompanyIndex, while RouteSumOrg is not.
                gl.RouteSum [gl.CompanyIndex, gl.CityForRoute [0], gl.CityForRoute [1]].company_num [gl.IsCargo] = gl.CompetitorRouteNum [0];
                gl.RouteSum [gl.CompanyIndex, gl.CityForRoute [1], gl.CityForRoute [0]].company_num [gl.IsCargo] = gl.CompetitorRouteNum [0];
                gl.RouteSum [gl.CompanyIndex, gl.CityForRoute [0], gl.CityForRoute [1]].schedule_num [gl.IsCargo] = total_schedule;
                gl.RouteSum [gl.CompanyIndex, gl.CityForRoute [1], gl.CityForRoute [0]].schedule_num [gl.IsCargo] = total_schedule;

                gl.RouteSumOrg [gl.CityForRoute [0], gl.CityForRoute [1]].company_num [gl.IsCargo] = gl.CompetitorRouteNum [0];
                gl.RouteSumOrg [gl.CityForRoute [1], gl.CityForRoute [0]].company_num [gl.IsCargo] = gl.CompetitorRouteNum [0];
                gl.RouteSumOrg [gl.CityForRoute [0], gl.CityForRoute [1]].schedule_num [gl.IsCargo] = total_schedule;
                gl.RouteSumOrg [gl.CityForRoute [1], gl.CityForRoute [0]].schedule_num [gl.IsCargo] = total_schedule;

                // Refreshes the buttons only after gl.RouteSum holds the new counts.
                UpdateCompetitor();
            }
            else
            {
                showNetworkErrorMessage(content, false);
            }
        }
        else if (request_idx == (int)REQUEST.STOPVER_COMPETITOR_DATA) // Get StopOver flight Competitors
        {
            int idx = 0;
            string [] content_list = Regex.Split(content, "` ");

            // Stopover replies have their own marker. The first token is skipped, and then each
            // leg has a count followed by the same 22 tokens per competitor.
            if (string.Compare(content_list [content_list.Length - 1], "get_stopover_competitor_ok") == 0)
            {
                idx ++;

                // Leg k covers CityForRoute[k] to [k + 1] and fills row k of gl.CompetitorRoute
                // and alliance_competitor[k].
                for (int k = 0; k < 2; k ++)
                {
                    gl.CompetitorRouteNum [k] = int.Parse(content_list [idx ++]);
                    int total_schedule = 0;

                    for (int i = 0; i < gl.CompetitorRouteNum [k]; i++)
                    {
                        gl.CompetitorRoute [k, i].company_name = content_list [idx++];
                        gl.CompetitorRoute [k, i].nick_name = content_list [idx++];
                        gl.CompetitorRoute[k, i].alliance_id = int.Parse(content_list[idx++]);
                        gl.CompetitorRoute[k, i].cs = int.Parse(content_list[idx++]); 

                        for (int j = 0; j < 2; j++)
                        {
                            gl.CompetitorRoute[k, i].promotion_city[j] = int.Parse(content_list[idx++]);
                        }

                        for (int j = 0; j < 2; j++)
                        {
                            gl.CompetitorRoute[k, i].name_value[j] = float.Parse(content_list[idx++], System.Globalization.CultureInfo.InvariantCulture);
                        }

                        for (int j = 0; j < 5; j++)
                        {
                            gl.CompetitorRoute[k, i].model[j] = int.Parse(content_list[idx++]);
                        }

                        gl.CompetitorRoute[k, i].schedule = int.Parse(content_list[idx++]);

                        for (int j = 0; j < 3; j++)
                        {
                            gl.CompetitorRoute[k, i].fare[j] = int.Parse(content_list[idx++]);
                        }

                        gl.CompetitorRoute[k, i].satisfaction = int.Parse(content_list[idx++]);
                        gl.CompetitorRoute[k, i].occupancy = int.Parse(content_list[idx++]);
                        gl.CompetitorRoute[k, i].passenger = int.Parse(content_list[idx++]);
                        gl.CompetitorRoute[k, i].profit = int.Parse(content_list[idx++]);
                        gl.CompetitorRoute[k, i].stop_over = int.Parse(content_list[idx++]);

                        // Alliance Count
                        if(gl.CompetitorRoute [k, i].alliance_id == gl.User.alliance_id && gl.User.alliance_id > 0 && gl.CompetitorRoute [k, i].cs == 0 && gl.CompetitorRoute[k, i].stop_over == 0)
                        {
                            alliance_competitor[k]++;
                        }
                        
                        total_schedule += gl.CompetitorRoute [k, i].schedule;
                    }

                    // As for direct routes, each leg's totals go under both city orders in
                    // RouteSum and RouteSumOrg.
                    gl.RouteSum [gl.CompanyIndex, gl.CityForRoute [k], gl.CityForRoute [k + 1]].company_num [gl.IsCargo] = gl.CompetitorRouteNum [k];
                    gl.RouteSum [gl.CompanyIndex, gl.CityForRoute [k + 1], gl.CityForRoute [k]].company_num [gl.IsCargo] = gl.CompetitorRouteNum [k];
                    gl.RouteSum [gl.CompanyIndex, gl.CityForRoute [k], gl.CityForRoute [k + 1]].schedule_num [gl.IsCargo] = total_schedule;
                    gl.RouteSum [gl.CompanyIndex, gl.CityForRoute [k + 1], gl.CityForRoute [k]].schedule_num [gl.IsCargo] = total_schedule;

                    gl.RouteSumOrg [gl.CityForRoute [k], gl.CityForRoute [k + 1]].company_num [gl.IsCargo] = gl.CompetitorRouteNum [k];
                    gl.RouteSumOrg [gl.CityForRoute [k + 1], gl.CityForRoute [k]].company_num [gl.IsCargo] = gl.CompetitorRouteNum [k];
                    gl.RouteSumOrg [gl.CityForRoute [k], gl.CityForRoute [k + 1]].schedule_num [gl.IsCargo] = total_schedule;
                    gl.RouteSumOrg [gl.CityForRoute [k + 1], gl.CityForRoute [k]].schedule_num [gl.IsCargo] = total_schedule;
                }
    
                UpdateCompetitor();
            }
            else
            {
                showNetworkErrorMessage(content, false);
            }
        }
    }
}
