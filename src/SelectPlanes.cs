/*
 * A Unity screen for choosing up to five planes for a route, used both while a new route is being
 * built and when an existing route is edited. Start loads localized labels, and InitData fills
 * available_plane_list with the planes already on the route and then with idle planes that can
 * serve it; the Init coroutine then passes that count to scrollView. CheckPlane adds or removes a
 * plane in gl.SelectedPlanes, which the following screens share, and keeps Concorde_Idx planes
 * from mixing with other models; UpdatePlaneInfo and UpdateView then redraw the details, schedule
 * limits and buttons. For an existing route, OnConfirm computes the schedule and fares and sends
 * them, and ResponseFromServer applies an accepted change to routes, planes, route sums and
 * airport slots. For a new route, Next saves the scroll state and opens the schedule and fare
 * screen.
 */
using System.Collections;
using System.Text;
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inherits NetworkObject, whose RequestToServer, ResponseFromServer, showMessageBox and
/// closeMessageYes members this screen uses; plane and route data are read from and written to gl
/// arrays, not held in this class.
/// </summary>
public class SelectPlanes : NetworkObject
{
    Lang lang_mgr;

    public Canvas _Canvas;
    public Transform ModelPlane;

    public Image imageIcon, imageEconomy, imageBusiness, imageFirst, imagePayload;
    public Text textTitle, textRoute;
    public RectTransform rectFrameRoute;
    public Text textName;
    public Text textSlotScheduleText;
    public Text textPlaneScheduleText;
    public Text textSlotSchedule;
    public Text textPlaneSchedule;
    public Image iconLease;
    public Text textTotalSeatsValue, textEconomyValue, textBusinessValue, textFirstValue;
    public Text textSatisfactionValue, textRangeValue, textFuelEfficiencyValue, textSpeedValue, textScheduleUp;
    public Image imageEngineUpgrade, imageCoatingUpgrade;
    public Text textLifespanValue;
    public Button buttonBack, buttonNext;
    public Button buttonClose, buttonHelp, buttonView;
    public Button buttonCancel, buttonConfirm;
    public Text textButtonBack, textButtonNext, textButtonCancel, textButtonConfirm;
    /// <summary>
    /// Indexed by gl.IsCargo, 0 or 1, for a direct route, and by 2 for a route with a stopover, as
    /// chosen in UpdateView.
    /// </summary>
    public Sprite[] spriteIcon = new Sprite[3];
    public Sprite[] spriteCheckbox = new Sprite[2];
    /// <summary>
    /// Element 1 replaces the payload image when the route carries cargo.
    /// </summary>
    public Sprite[] spritePayload = new Sprite[2];
    /// <summary>
    /// Indexed directly by a plane's engine and coating values in UpdatePlaneInfo, so each array
    /// needs an entry for every value those fields can take.
    /// </summary>
    public Sprite[] spriteEngineUpgrade, spriteCoatingUpgrade;

    public ScrollViewController scrollView;
    public PlaneModel plane_model;

    /// <summary>
    /// Number of rows in the plane list, copied from available_planes at the end of InitData and
    /// passed to scrollView and GetOrder; when it is zero, UpdatePlaneInfo blanks the stat texts
    /// instead of loading a model.
    /// </summary>
    [HideInInspector]
    public int total_item_num;
    /// <summary>
    /// Count of filled entries in available_plane_list; it grows as InitData appends and bounds the
    /// row check in UpdatePlaneInfo.
    /// </summary>
    int available_planes;
    /// <summary>
    /// Maps a list row to an index into gl.Plane[0, ...]. Planes already on the route come first,
    /// then eligible idle planes, and InitData stops appending at 500, the array length.
    /// </summary>
    public int[] available_plane_list = new int[500];
    /// <summary>
    /// Scratch value in InitData: 0 when the plane's model has passenger classes (classnum &gt; 0)
    /// and 1 otherwise, compared with gl.IsCargo so that only planes of the route's kind are
    /// listed.
    /// </summary>
    int plane_type;
    /// <summary>
    /// True while the selection holds a plane of model GameConstants.Concorde_Idx; CheckPlane uses
    /// it to keep that model from sharing a route with other models.
    /// </summary>
    bool selected_concorde;
    /// <summary>
    /// Economy, business and first fares worked out in OnConfirm. They are kept in a field so
    /// ResponseFromServer can write them into the route after the server accepts the change.
    /// </summary>
    int[] class_fare = new int[3];
    /// <summary>
    /// Whether at least one plane is picked; UpdateView uses it to enable or disable buttonNext.
    /// CheckPlaneSelected declares a local variable with the same name that hides this field.
    /// </summary>
    bool check_plane = false;

    GameObject model_plane;
	/// <summary>
	/// List row whose details are shown. It indexes available_plane_list, is restored from
	/// gl.SaveSelectPlanesScrollStartIndex for a new route and is saved back in Next.
	/// </summary>
	public int	touched_idx;
    /// <summary>
    /// Set by UpdateView when the selection differs from the route's stored plane_idx values; it
    /// enables buttonConfirm and decides whether OnConfirm sends a request.
    /// </summary>
    bool changed_plane;
    /// <summary>
    /// Copy of gl.SelectedPlanes taken by InitData for an existing route; OnConfirm compares
    /// against it to decide whether the schedule is recomputed.
    /// </summary>
    int[] past_selected_planes = new int[5];
    /// <summary>
    /// Schedule count that OnConfirm sends and that ResponseFromServer, on success, writes into the
    /// route and uses for the slot and route-sum changes.
    /// </summary>
    int changed_schedule;
    
    /// <summary>
    /// Set in OnConfirm when any of the five selection slots differs from past_selected_planes.
    /// </summary>
    bool check_change_selected_planes;

    /// <summary>
    /// Unity calls Start once. The order of the calls below matters, because UpdatePlaneInfo and
    /// UpdateView read available_plane_list and gl.CityForRoute, which InitData fills first.
    /// </summary>
    void Start()
    {
        g.select_planes_vc = this;
        lang_mgr = new Lang("language", "makeroute_" + gl.Language);

        textTitle.text = lang_mgr.getString("airplane_selection");
        textSlotScheduleText.text = lang_mgr.getString("schedule_by_slot");
        textPlaneScheduleText.text = lang_mgr.getString("schedule_by_plane");

        textButtonBack.text = lang_mgr.getString("back");
        textButtonNext.text = lang_mgr.getString("next");
        textButtonCancel.text = lang_mgr.getString("cancel");
        textButtonConfirm.text = lang_mgr.getString("confirm");

        gl.HelpNum = 3;

        // At tutorial step 22 the tutorial is advanced and the close and view buttons stop
        // responding; CheckPlane then accepts input only at step 23, and Close returns at once
        // while any tutorial is on.
        if (gl.TutorialOn && gl.TutorialIdx == 22) {
            SceneLoader.tutorialMgr.Next();
            buttonClose.interactable = false;
            buttonView.interactable = false;
        }

        InitData();
        UpdatePlaneInfo(touched_idx);
        UpdateView();
        // Scroll view setup is put off to the Init coroutine.
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        // Waits 0.01 seconds, so the code below resumes in a later frame, after Start has
        // returned.
        yield return new WaitForSeconds(0.01f);

        // For a new route, the row index and scroll layer position saved by Next are restored, so
        // returning to this screen shows the same part of the list; only x and y are taken and z
        // is set to 0.
        if (gl.IsNewRoute) {
            touched_idx = gl.SaveSelectPlanesScrollStartIndex;
            scrollView.rectTrScrollLayer.localPosition = new Vector3(
                gl.SaveSelectPlanesScrollOffset.x,
                gl.SaveSelectPlanesScrollOffset.y,
                0f
            );
        }

        // Passes the canvas, this controller, the row count and the display order to scrollView;
        // the value 16 is passed through as written.
        scrollView.Init(
            this._Canvas,
            this,
            16,
            total_item_num,
            GetOrder(0)
        );
    }

    /// <summary>
    /// Builds the identity display order 0 to total_item_num - 1, so rows follow
    /// available_plane_list; for three rows the result is {0, 1, 2}.
    /// </summary>
    int[] GetOrder(int sort_by)
    {
        int[] order = new int[total_item_num];

        for (int i = 0; i < total_item_num; i++) {
            order[i] = i;
        }

        return order;
    }

    /// <summary>
    /// Sets gl.SelectedPlanes, gl.IsCargo and the city and airport triples for the route, then
    /// builds available_plane_list. An existing route supplies everything from gl.Route; for a new
    /// route the slot at gl.RouteNum[0] is prepared and the earlier selection survives only if
    /// gl.MakeRouteChanged[0] is set.
    /// </summary>
    public void InitData()
    {
        selected_concorde = false;

        // Existing route: plane_idx holds plane ids, and a value above 0 means assigned. Each id
        // becomes an array index through gl.getPlaneArrayIndex, empty slots become -1 and
        // gl.SelectedPlaneNum counts the filled ones; for example {12, 0, 7, 0, 0} gives a count
        // of 2 with the planes kept in slots 0 and 2.
        if (!gl.IsNewRoute) {
            gl.SelectedPlaneNum = 0;
            for (int i = 0; i < 5; i++) {
                if (gl.Route[0, gl.SelectedRoute].plane_idx[i] > 0) {
                    gl.SelectedPlanes[i] = gl.getPlaneArrayIndex(gl.Route[0, gl.SelectedRoute].plane_idx[i]);
                    if (gl.Plane[0, gl.SelectedPlanes[i]].model == GameConstants.Concorde_Idx)
                        selected_concorde = true;
                    ++gl.SelectedPlaneNum;
                }
                else {
                    gl.SelectedPlanes[i] = -1;
                }

                // The starting selection is kept so OnConfirm can tell whether the player changed
                // the planes.
                past_selected_planes[i] = gl.SelectedPlanes[i];
            }

            gl.IsCargo = gl.Route[0, gl.SelectedRoute].classify;

            // stop_over 0 is a direct route. A value of -1 in CityForRoute[2] and
            // AirportForRoute[2] marks that there is no third stop, and the rest of the class
            // tests for that value.
            if (gl.Route[0, gl.SelectedRoute].stop_over == 0) {
                gl.CityForRoute[0] = gl.Route[0, gl.SelectedRoute].city[0];
                gl.CityForRoute[1] = gl.Route[0, gl.SelectedRoute].city[1];
                gl.CityForRoute[2] = -1;

                gl.AirportForRoute[0] = gl.Route[0, gl.SelectedRoute].airport[0];
                gl.AirportForRoute[1] = gl.Route[0, gl.SelectedRoute].airport[1];
                gl.AirportForRoute[2] = -1;
            }
            else if (gl.Route[0, gl.SelectedRoute].stop_over == 1) {
                // stop_over 1: the selected leg is the first of a pair stored at consecutive route
                // indices, so the third city and airport come from the destination of entry
                // SelectedRoute + 1.
                gl.CityForRoute[0] = gl.Route[0, gl.SelectedRoute].city[0];
                gl.CityForRoute[1] = gl.Route[0, gl.SelectedRoute].city[1];
                gl.CityForRoute[2] = gl.Route[0, gl.SelectedRoute+1].city[1];

                gl.AirportForRoute[0] = gl.Route[0, gl.SelectedRoute].airport[0];
                gl.AirportForRoute[1] = gl.Route[0, gl.SelectedRoute].airport[1];
                gl.AirportForRoute[2] = gl.Route[0, gl.SelectedRoute+1].airport[1];
            }
            else { // gl.Route[0, gl.SelectedRoute].stop_over == 2
                // Otherwise the selected leg is the second of the pair: the first stop comes from
                // the origin of entry SelectedRoute - 1, and this leg supplies the middle and last
                // stops.
                gl.CityForRoute[0] = gl.Route[0, gl.SelectedRoute-1].city[0];
                gl.CityForRoute[1] = gl.Route[0, gl.SelectedRoute].city[0];
                gl.CityForRoute[2] = gl.Route[0, gl.SelectedRoute].city[1];

                gl.AirportForRoute[0] = gl.Route[0, gl.SelectedRoute-1].airport[0];
                gl.AirportForRoute[1] = gl.Route[0, gl.SelectedRoute].airport[0];
                gl.AirportForRoute[2] = gl.Route[0, gl.SelectedRoute].airport[1];
            }
        }
        else {
            // New route: its idx is 1 when no route exists and otherwise one more than the idx of
            // the last stored route, so a last idx of 41 gives 42. SelectedRoute then points at
            // this new slot.
            if (gl.RouteNum[0] == 0) {
                gl.Route[0, gl.RouteNum[0]].idx = 1;
            }
            else {
                gl.Route[0, gl.RouteNum[0]].idx =
                    gl.Route[0, gl.RouteNum[0] - 1].idx + 1;
            }

            gl.SelectedRoute = gl.RouteNum[0];

            // gl.MakeRouteChanged[0] is set by Next, so when the player comes back from the
            // following screen the earlier selection is kept and the Concorde_Idx flag is rebuilt
            // from slot 0; otherwise the selection is cleared.
            if (gl.MakeRouteChanged[0]) {
                check_plane = true;
                selected_concorde = gl.SelectedPlanes[0] >= 0 && gl.Plane[0, gl.SelectedPlanes[0]].model == GameConstants.Concorde_Idx;
            }
            else {
                gl.SelectedPlaneNum = 0;
                check_plane = false;

                for (int i = 0; i < 5; i++) {
                    gl.SelectedPlanes[i] = -1;
                }
            }
        }

        //-----------------------------------------------------------
        // 현재 개설된 항로에서 사용되고 있는 비행기들, 즉 현재 항로에 투입이 가능한 비행기 리스트를 구성한다.
        //-----------------------------------------------------------
        for (int i = 0; i < gl.PlaneNum[0]; i++) {
            // First pass: planes whose route_idx equals the route's idx, meaning planes already
            // assigned to it, go to the top of the list if their passenger or cargo kind matches
            // the route.
            if (gl.Plane[0, i].route_idx == gl.Route[0, gl.SelectedRoute].idx) {
                if (gl.PlaneInfo[gl.Plane[0, i].model].classnum > 0) {
                    plane_type = 0; // gl.IS_PASSENGER
                }
                else {
                    plane_type = 1; // gl.IS_CARGO
                }

                if (plane_type == gl.IsCargo) {
                    available_plane_list[available_planes] = i;
                    ++available_planes;

                    // This pass stops after five planes, the number of plane slots a route holds.
                    if (available_planes == 5)
                        break;
                }
            }
        }

        //-----------------------------------------------------------
        // 현재 항로를 운항하지 않는 비행기 중에서 항속거리가 항로의 길이보다 긴 것들을 
        // 현재 항로에 투입 가능한 리스트에 추가한다.
        //-----------------------------------------------------------
        int route_distance = gl.GetDistance(gl.CityForRoute[0], gl.CityForRoute[1]);
        // For a stopover route the required range is the longer of the two leg distances; for legs
        // of 3000 and 4500 it is 4500.
        if (gl.CityForRoute[2] > -1) {
            if (route_distance < gl.GetDistance(gl.CityForRoute[1], gl.CityForRoute[2])) {
                route_distance = gl.GetDistance(gl.CityForRoute[1], gl.CityForRoute[2]);
            }
        }
        // Second pass appends idle planes that pass every filter: a range at least the route
        // distance, route_idx -1, order_status 0 and lifetime_left above 0. On stopover routes the
        // model's flight_range in gl.PlaneInfo must also reach
        // GameConstants.StopOverPlaneFlightRange. Planes already on this route fail the route_idx
        // test, so no plane is listed twice.
        for (int i = 0; i < gl.PlaneNum[0]; i++) {
            if (gl.Plane[0, i].flight_range < route_distance) {
                continue;
            }
            if (gl.Plane[0, i].route_idx != -1) {
                continue;
            }
            if (gl.Plane[0, i].order_status != 0) {
                continue;
            }
            if (gl.Plane[0, i].lifetime_left <= 0) {
                continue;
            }
            if (gl.CityForRoute[2] > -1 && gl.PlaneInfo[gl.Plane[0, i].model].flight_range < GameConstants.StopOverPlaneFlightRange) {
                continue;
            }

            if (gl.PlaneInfo[gl.Plane[0, i].model].classnum > 0) {
                plane_type = 0; // gl.IS_PASSENGER
            }
            else {
                plane_type = 1; // gl.IS_CARGO
            }

            if (plane_type == gl.IsCargo) {
                available_plane_list[available_planes] = i;
                ++available_planes;

                // Stops at 500 entries so that writes stay inside available_plane_list.
                if (available_planes == 500)
                    break;
            }
        }

        total_item_num = available_planes;
    }

    public void UpdateView()
    {
        // Shows the model name of the current row by following row, then plane index, then model,
        // then the PlaneInfo name.
        textName.text = gl.PlaneInfo[gl.Plane[0, available_plane_list[touched_idx]].model].name;

        // 항로 정보 표시
        rectFrameRoute.gameObject.SetActive(true);
        // A direct route shows the passenger or cargo icon and two city names; a stopover route
        // shows icon 2 and all three names.
        if (gl.CityForRoute[2] == -1) {
            imageIcon.sprite = spriteIcon[gl.IsCargo];
            textRoute.text = gl.City[gl.CityForRoute[0]].name + " - " +
                             gl.City[gl.CityForRoute[1]].name;
        }
        else {
            imageIcon.sprite = spriteIcon[2];
            textRoute.text = gl.City[gl.CityForRoute[0]].name + " - " +
                             gl.City[gl.CityForRoute[1]].name + " - " +
                             gl.City[gl.CityForRoute[2]].name;
        }
        // The banner width follows the text, preferredWidth plus 40 units of padding, and the
        // height is fixed at 70.
        rectFrameRoute.sizeDelta = new Vector2(
            textRoute.preferredWidth + 40f,
            70f
        );

        int[] available_slot = new int[3];
        int possible_schedule = 0;

        // Free slots at an airport are owned_slot minus used_slot. The slot-based limit starts as
        // the smaller of the origin and destination values, so 10 and 7 give 7.
        available_slot[0] = gl.UserAirport[gl.CityForRoute[0], gl.AirportForRoute[0]].owned_slot - gl.UserAirport[gl.CityForRoute[0], gl.AirportForRoute[0]].used_slot;
        available_slot[1] = gl.UserAirport[gl.CityForRoute[1], gl.AirportForRoute[1]].owned_slot - gl.UserAirport[gl.CityForRoute[1], gl.AirportForRoute[1]].used_slot;
        if (available_slot[0] < available_slot[1]) {
            possible_schedule = available_slot[0];
        }
        else {
            possible_schedule = available_slot[1];
        }

        int total_b_schedule = 0;

        // 슬롯기준 운항횟수 설정
        // 경유 노선이 아닌 경우
        if (gl.CityForRoute[2] == -1) {
            // The plane-based limit is the sum of gl.GetMaxSchedule over the selected planes at
            // each plane's speed. The loop runs to gl.SelectedPlaneNum, which assumes the
            // selection is packed at the front of the array.
            for (int i = 0; i < gl.SelectedPlaneNum; i++) {
                if (gl.SelectedPlanes[i] >= 0) {
                    total_b_schedule += gl.GetMaxSchedule(gl.CityForRoute[0], gl.CityForRoute[1], gl.Plane[0, gl.SelectedPlanes[i]].speed);
                }
            }
        }
        // 경유 노선인 경우
        else {
            // Stopover: the third airport's free slots can also lower the limit, and the middle
            // airport is counted at two slots per schedule. With free slots of 10, 7 and 8 the
            // limit starts at min(10, 7) = 7, the third airport leaves it at 7, and 7 < 7 × 2
            // makes it 7 / 2 = 3 by integer division.
            available_slot[2] = gl.UserAirport[gl.CityForRoute[2], gl.AirportForRoute[2]].owned_slot - gl.UserAirport[gl.CityForRoute[2], gl.AirportForRoute[2]].used_slot;
            if (available_slot[2] < possible_schedule) {
                possible_schedule = available_slot[2];
            }
            if (available_slot[1] < possible_schedule * 2) {
                possible_schedule = available_slot[1] / 2;
            }
            
            for (int i = 0; i < gl.SelectedPlaneNum; i++) {
                if (gl.SelectedPlanes[i] >= 0) {
                    total_b_schedule += gl.GetMaxScheduleStopOver(gl.CityForRoute[0], gl.CityForRoute[1], gl.CityForRoute[2], gl.Plane[0, gl.SelectedPlanes[i]].speed);
                }
            }
        }

        textSlotSchedule.text = "" + possible_schedule;
        textPlaneSchedule.text = "" + total_b_schedule;

        // buttonNext, buttonClose, buttonBack, buttonCancel, buttonConfirm
        if (!gl.IsNewRoute) {
            // An existing route is edited in place, so Next, Close and Back are hidden and Cancel
            // and Confirm are shown. A new route shows Next and Close instead, and Back stays
            // hidden in both cases.
            SetGui.SetButtonDisable(buttonNext);

            buttonClose.gameObject.SetActive(false);
            buttonNext.gameObject.SetActive(false);
            buttonBack.gameObject.SetActive(false);
            buttonCancel.gameObject.SetActive(true);
            buttonConfirm.gameObject.SetActive(true);
        }
        else {
            SetGui.SetButtonEnable(buttonNext);

            buttonNext.gameObject.SetActive(true);
            buttonClose.gameObject.SetActive(true);
            buttonBack.gameObject.SetActive(false);
            buttonCancel.gameObject.SetActive(false);
            buttonConfirm.gameObject.SetActive(false);
        }

        // 특정 요소 숨기기
        if (gl.IsCargo == GameConstants.Cargo) // gl.IS_CARGO
        {
            // A cargo route shows the payload image and hides the per-class seat icons and values;
            // UpdatePlaneInfo then uses the total seats field for max payload.
            imagePayload.sprite = spritePayload[1];
            imageEconomy.gameObject.SetActive(false);
            imageBusiness.gameObject.SetActive(false);
            imageFirst.gameObject.SetActive(false);
            textEconomyValue.gameObject.SetActive(false);
            textBusinessValue.gameObject.SetActive(false);
            textFirstValue.gameObject.SetActive(false);
        }

        // This block runs after the mode-specific one, so check_plane alone decides whether Next
        // is enabled in both modes.
        if (check_plane) {
            SetGui.SetButtonEnable(buttonNext);
        }
        else {
            SetGui.SetButtonDisable(buttonNext);
        }

        // Converts the selected array indices into plane ids, or -1 for empty slots, which is the
        // form the route's plane_idx uses, so the two can be compared slot by slot. The same
        // planes in a different order also count as a change.
        int[] plane_index = new int[5];
        for (int i=0;i<5;i++) {
            if (gl.SelectedPlanes[i] >= 0) {
                plane_index[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].idx;
            }
            else {
                plane_index[i] = -1;
            }
        }

        changed_plane = false;
        for (int i = 0; i < 5; i++) {
            if (plane_index[i] != gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i]) {
                changed_plane = true;
                break;
            }
        }
        
        if (changed_plane) {
            SetGui.SetButtonEnable(buttonConfirm);
        }
        else {
            SetGui.SetButtonDisable(buttonConfirm);
        }
    }

    /// <summary>
    /// Fills the detail panel for list row idx and loads its 3D model. A row outside 0 to
    /// available_planes - 1 leaves the texts unchanged. The model comes from gl.SelectedPlaneIndex,
    /// which is set from touched_idx, and every caller passes touched_idx.
    /// </summary>
    void UpdatePlaneInfo(int idx)
    {
        if (idx >= 0 && idx < available_planes) {
            // lifetime_left is read as 120 units per year and 10 per month, using the absolute
            // value with a leading minus when it is negative. For example, 250 gives 2 years and
            // 25 % 12 = 1 month, and -35 gives a minus, no year part and 3 months.
            int life_span = Mathf.Abs(gl.Plane[0, available_plane_list[idx]].lifetime_left);
            int life_year = life_span / 120;
            int life_month = (life_span / 10) % 12;
            StringBuilder sb = new StringBuilder();
            if (gl.Plane[0, available_plane_list[idx]].lifetime_left < 0) {
                sb.Append("-");
            }
            if (life_year > 0) {
                sb.Append(life_year);
                sb.Append(lang_mgr.getString("year"));
            }
            sb.Append(life_month);
            sb.Append(lang_mgr.getString("month"));
            textLifespanValue.text = sb.ToString();

            // The text turns red when lifetime_left is negative, yellow below 120, which is under
            // one year on the same scale, and white otherwise.
            if (gl.Plane[0, available_plane_list[idx]].lifetime_left < 0) {
                textLifespanValue.color = ImageColor._Red;
            }
            else if (gl.Plane[0, available_plane_list[idx]].lifetime_left < 120) {
                textLifespanValue.color = ImageColor._Yellow;
            }
            else {
                textLifespanValue.color = ImageColor._White;
            }

            // The lease icon appears only when the plane's value is 0.
            if (gl.Plane[0, available_plane_list[idx]].value == 0) {
                iconLease.gameObject.SetActive(true);
            }
            else {
                iconLease.gameObject.SetActive(false);
            }

            // Speed is shown with two decimals followed by " mach". Range follows
            // gl.DistanceUnits: 0 shows kilometres, and any other value converts to miles with
            // gl.Kilometers2Miles.
            textSpeedValue.text = string.Format("{0:0.00}", gl.Plane[0, available_plane_list[idx]].speed) + " mach";

            if (gl.DistanceUnits == 0) {
                textRangeValue.text = Currency.currency(gl.Plane[0, available_plane_list[idx]].flight_range) + "km";
            }
            else {
                textRangeValue.text = Currency.currency(gl.Kilometers2Miles(gl.Plane[0, available_plane_list[idx]].flight_range)) + "mi";
            }

            // satisfaction is divided by 10 with integer division, so 875 shows as 87%.
            textSatisfactionValue.text = (gl.Plane[0, available_plane_list[idx]].satisfaction / 10) + "%";
            textFuelEfficiencyValue.text = "" + string.Format("{0:0.0}", gl.Plane[0, available_plane_list[idx]].fuel_efficiency);

            // On a passenger route, total seats is the sum of the three class counts, for example
            // 150 + 30 + 10 = 190; on a cargo route the same field shows the model's max_payload.
            if (gl.IsCargo == GameConstants.Passenger) // gl.IS_PASSENGER
            {
                int total_seat = gl.Plane[0, available_plane_list[idx]].seat_num[0] +
                                 gl.Plane[0, available_plane_list[idx]].seat_num[1] +
                                 gl.Plane[0, available_plane_list[idx]].seat_num[2];

                textTotalSeatsValue.text = "" + total_seat;
                textEconomyValue.text = "" + gl.Plane[0, available_plane_list[idx]].seat_num[0];
                textBusinessValue.text = "" + gl.Plane[0, available_plane_list[idx]].seat_num[1];
                textFirstValue.text = "" + gl.Plane[0, available_plane_list[idx]].seat_num[2];
            }
            else {
                textTotalSeatsValue.text = "" + gl.PlaneInfo[gl.Plane[0, available_plane_list[idx]].model].max_payload;
            }

            imageEngineUpgrade.sprite = spriteEngineUpgrade[gl.Plane[0, available_plane_list[idx]].engine];
            imageCoatingUpgrade.sprite = spriteCoatingUpgrade[gl.Plane[0, available_plane_list[idx]].coating];

            // Engine values 1 and 2 show a +10% schedule bonus, and any other value shows +0%.
            if (gl.Plane[0, available_plane_list[idx]].engine == 1 ||
                gl.Plane[0, available_plane_list[idx]].engine == 2) {
                textScheduleUp.text = "+10%";
            }
            else {
                textScheduleUp.text = "+0%";
            }

            gl.SelectedPlaneIndex = available_plane_list[touched_idx];
        }
        
        // With an empty list the stat texts are cleared and no model is loaded.
        if (total_item_num > 0) {
            plane_model.loadModel(
                model: gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model,
                is_painting: true
            );
        }
        else {
            textLifespanValue.text = string.Empty;
            textSpeedValue.text = string.Empty;
            textRangeValue.text = string.Empty;
            textSatisfactionValue.text = string.Empty;
            textFuelEfficiencyValue.text = string.Empty;
            textTotalSeatsValue.text = string.Empty;
            textEconomyValue.text = string.Empty;
            textBusinessValue.text = string.Empty;
            textFirstValue.text = string.Empty;
        }
    }

    /// <summary>
    /// Reports whether the plane at list row list_idx is among the five selection slots; empty
    /// slots hold -1 and never match a list entry, which is always 0 or more.
    /// </summary>
    public bool CheckPlaneSelected(int list_idx)
    {
        bool check_plane = false;

        for (int i = 0; i < 5; i++) {
            if (gl.SelectedPlanes[i] == available_plane_list[list_idx]) {
                check_plane = true;
                break;
            }
        }

        return check_plane;
    }

    /// <summary>
    /// Removes the plane at list row list_idx and shifts later slots left so the selection stays
    /// packed, with -1 in the last slot; {4, 9, 2, -1, -1} without 9 becomes {4, 2, -1, -1, -1}.
    /// The caller changes gl.SelectedPlaneNum and first checks CheckPlaneSelected, because with no
    /// match tmp_idx stays 0 and the shift starts at slot 0.
    /// </summary>
    void RemoveSelectPlanes(int list_idx)
    {
        int tmp_idx = 0;

        for (int i = 0; i < 5; i++) {
            if (gl.SelectedPlanes[i] == available_plane_list[list_idx]) {
                tmp_idx = i;
                break;
            }
        }

        for (int i = tmp_idx; i < 4; i++) {
            gl.SelectedPlanes[i] = gl.SelectedPlanes[i + 1];
        }

        gl.SelectedPlanes[4] = -1;
    }

    // 선택한 비행기 표시
    public void CheckPlane(int btn_idx)
    {
        // Input is taken when no tutorial runs, or at tutorial step 23. An unselected plane is
        // added while fewer than five are chosen and a selected plane is removed; an unselected
        // plane picked when five are already chosen only changes the details shown.
        if (!gl.TutorialOn || gl.TutorialIdx == 23) {
            touched_idx = btn_idx;

            //---------------------------------------------------
            // 선택했던 항공기가 아니면
            //---------------------------------------------------
            if (!CheckPlaneSelected(touched_idx) && gl.SelectedPlaneNum < 5) {
                gl.PlaySound_ClickButton();

                //---------------------------------------------
                // Concorde 항공기를 선택한 경우
                //---------------------------------------------
                if (!selected_concorde) {
                    // Picking a Concorde_Idx plane while other models are selected clears the
                    // whole selection first, so that model never shares a route with others;
                    // message 102 is shown only when something was actually removed.
                    if (gl.Plane[0, available_plane_list[touched_idx]].model == GameConstants.Concorde_Idx) {
                        if (gl.SelectedPlaneNum != 0) {
                            showMessageBox(
                                message_group: 1,
                                message_index: 102
                            );
                        }

                        // 항공기 인덱스 전체를 -1로 초기화
                        for (int i = 0; i < 5; i++) {
                            gl.SelectedPlanes[i] = -1;
                        }
                        gl.SelectedPlaneNum = 0;

                        selected_concorde = true;
                    }
                }
                //---------------------------------------------
                // Concorde 항공기가 아닌 항공기를 선택한 경우
                //---------------------------------------------
                else {
                    // The reverse case: picking another model while the selection is of the
                    // Concorde_Idx model clears it and resets selected_concorde, with message 103
                    // when anything was removed.
                    if (gl.Plane[0, available_plane_list[touched_idx]].model != GameConstants.Concorde_Idx) {
                        if (gl.SelectedPlaneNum != 0) {
                            showMessageBox(
                                message_group: 1,
                                message_index: 103
                            );
                        }

                        // 항공기 인덱스 전체를 -1로 초기화
                        for (int i = 0; i < 5; i++) {
                            gl.SelectedPlanes[i] = -1;
                        }
                        gl.SelectedPlaneNum = 0;

                        selected_concorde = false;
                    }
                }

                // The new plane goes into the first free slot, which is index gl.SelectedPlaneNum
                // because the selection is kept packed.
                gl.SelectedPlanes[gl.SelectedPlaneNum] = available_plane_list[touched_idx];
                ++gl.SelectedPlaneNum;

                check_plane = true;
            }
            //---------------------------------------------------
            // 선택했던 항공기이면
            //---------------------------------------------------
            else if (CheckPlaneSelected(touched_idx)) {
                gl.PlaySound_ClickButton();

                RemoveSelectPlanes(touched_idx);
                // RemoveSelectPlanes only shifts the array, so the count is lowered here; at zero,
                // check_plane turns off and the next UpdateView disables Next.
                --gl.SelectedPlaneNum;

                if (gl.SelectedPlaneNum == 0) {
                    check_plane = false;
                }
            }

            // Details, banner and buttons are refreshed and the scroll view is redrawn so the rows
            // reflect the new selection; the tutorial advances only after that.
            UpdatePlaneInfo(touched_idx);
            UpdateView();

            // ScrollView 재설정
            scrollView.UpdateScrollView();

            if (gl.TutorialOn && gl.TutorialIdx == 23) {
                SceneLoader.tutorialMgr.Next();
            }
        }
    }

    /// <summary>
    /// Stores the scroll layer position so Init can restore it when this screen opens again for a
    /// new route.
    /// </summary>
    void SaveScrollOffset()
    {
        gl.SaveSelectPlanesScrollOffset = scrollView.rectTrScrollLayer.localPosition;
    }

    /// <summary>
    /// Leaves without sending anything: a route management screen is created from its Resources
    /// prefab, placed under the main scene, and this screen is destroyed.
    /// </summary>
    public void OnCancel()
    {
        gl.PlaySound_BackButton();

        GameObject obj = (GameObject)Resources.Load("SubView/MakeRoute/RouteManagementVC");
        GameObject vc = Instantiate(obj);
        vc.transform.SetParent(SceneLoader.GameMainScene.transform);
        vc = null;

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Computes the schedule and fares for the edited route and, if the selection changed, sends
    /// them. gl.Route itself changes only when ResponseFromServer receives a success reply.
    /// </summary>
    public void OnConfirm()
    {
        gl.IsSeatConfigurationFromPlaneDetail = false;

        int[] plane_index = new int[5];
        for (int i=0;i<5;i++) {
            if (gl.SelectedPlanes[i] >= 0) {
                plane_index[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].idx;
            }
            else {
                plane_index[i] = -1;
            }
        }

        int total_b_schedule = 0;
        // 슬롯기준 운항횟수 설정
        int[] available_slot = new int[3];
        int possible_schedule = 0;

        // Same slot limit as in UpdateView, but the stopover branches below take cities straight
        // from gl.Route, using SelectedRoute + 1 for stop_over 1 and SelectedRoute - 1 otherwise,
        // the same pairing InitData used for gl.CityForRoute.
        available_slot[0] = gl.UserAirport[gl.CityForRoute[0], gl.AirportForRoute[0]].owned_slot - gl.UserAirport[gl.CityForRoute[0], gl.AirportForRoute[0]].used_slot;
        available_slot[1] = gl.UserAirport[gl.CityForRoute[1], gl.AirportForRoute[1]].owned_slot - gl.UserAirport[gl.CityForRoute[1], gl.AirportForRoute[1]].used_slot;
        if (available_slot[0] < available_slot[1]) {
            possible_schedule = available_slot[0];
        }
        else {
            possible_schedule = available_slot[1];
        }
        // 경유 노선이 아닌 경우
        if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 0) {
            // Unlike UpdateView, this loop checks all five slots and skips -1 entries, so gaps in
            // the selection do not affect the sum.
            for (int i = 0; i < 5; i++) {
                if (gl.SelectedPlanes[i] >= 0) {
                    total_b_schedule += gl.GetMaxSchedule(gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].speed);
                }
            }
        }
        // 경유 노선인 경우
        else {
            available_slot[2] = gl.UserAirport[gl.CityForRoute[2], gl.AirportForRoute[2]].owned_slot - gl.UserAirport[gl.CityForRoute[2], gl.AirportForRoute[2]].used_slot;
            if (available_slot[2] < possible_schedule) {
                possible_schedule = available_slot[2];
            }
            if (available_slot[1] < possible_schedule * 2) {
                possible_schedule = available_slot[1] / 2;
            }
            
            // A - B - C 노선인 경우
            if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 1) {
                for (int i = 0; i < 5; i++) {
                    if (gl.SelectedPlanes[i] >= 0) {
                        total_b_schedule += gl.GetMaxScheduleStopOver(gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Route[gl.CompanyIndex, gl.SelectedRoute + 1].city[1], gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].speed);
                    }
                }
            }
            // A - B - A 노선인 경우
            else {
                for (int i = 0; i < 5; i++) {
                    if (gl.SelectedPlanes[i] >= 0) {
                        total_b_schedule += gl.GetMaxScheduleStopOver(gl.Route[gl.CompanyIndex, gl.SelectedRoute - 1].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].speed);
                    }
                }
            }
        }

        // The current schedule of an existing route already counts in used_slot, so it is added
        // back before the limit is applied; for example, 3 free slots plus a current schedule of 5
        // allow 8.
        if (!gl.IsNewRoute) {
            possible_schedule += gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;
        }

        check_change_selected_planes = false;
        for (int i = 0; i < 5; i++) {
            if (past_selected_planes[i] != gl.SelectedPlanes[i]) {
                check_change_selected_planes = true;
                break;
            }
        }
        // If the planes changed, the new schedule is the smaller of the slot limit and the plane
        // limit, so 8 and 12 give 8; if they did not, the current schedule is kept.
        if (check_change_selected_planes) {
            if (possible_schedule < total_b_schedule) {
                changed_schedule = possible_schedule;
            }
            else {
                changed_schedule = total_b_schedule;
            }
        }
        else {
            changed_schedule = gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;
        }

        // 가격
        bool[] is_class_available = new bool[3];
        // The base fare comes from the route's two cities and cargo flag. It is multiplied by 2.5
        // and cut to an int when the plane in slot 0 is of the Concorde_Idx model.
        int basic_fare = gl.GetBasicFare(
            idx0: gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0],
            idx1: gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1],
            classify: gl.IsCargo
        );
        if (gl.SelectedPlanes[0] >= 0 && gl.Plane[0, gl.SelectedPlanes[0]].model == GameConstants.Concorde_Idx) {
            basic_fare = (int)(basic_fare*2.5f);
        }
        for (int i = 0; i < 3; i++) {
            is_class_available[i] = false;
            class_fare[i] = 0;
        }

        // set class fare
        // economy, business, first
        for (int i = 0; i < 3; i++) {
            // A class counts as available when any selected plane has seats in it, and the inner
            // loop stops once one is found.
            for (int j = 0; j < 5; j++) {
                if (is_class_available[i] == true) break;
                if (gl.SelectedPlanes[j] >= 0 &&
                    gl.Plane[0, gl.SelectedPlanes[j]].seat_num[i] > 0) {
                    is_class_available[i] = true;
                }
            }
        }
        // Economy
        if (is_class_available[0]) {
            // Each available class keeps the route's current fare if it is non-zero, else the
            // RoutePre fare if non-zero, else a default; a class no plane offers gets 0. The
            // defaults are the base for economy, 2.5 times the base for business and 5 times for
            // first, so a base of 100 gives 100, 250 and 500, and 250 gives 250, 625 and 1250.
            if (gl.Route[0, gl.SelectedRoute].fare[0] == 0) {
                if (gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[0] == 0) {
                    class_fare[0] = basic_fare;
                } else {
                    class_fare[0] = gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[0];
                }
            }
            else {
                class_fare[0] = gl.Route[0, gl.SelectedRoute].fare[0];
            }
        } else {
            class_fare[0] = 0;
        }
        // Business
        if (is_class_available[1]) {
            if (gl.Route[0, gl.SelectedRoute].fare[1] == 0) {
                if (gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[1] == 0) {
                    class_fare[1] = (int)(basic_fare * 2.5f);
                } else {
                    class_fare[1] = gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[1];
                }
            } else {
                class_fare[1] = gl.Route[0, gl.SelectedRoute].fare[1];
            }
        } else {
            class_fare[1] = 0;
        }
        // First
        if (is_class_available[2]) {
            if (gl.Route[0, gl.SelectedRoute].fare[2] == 0) {
                if (gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[2] == 0) {
                    class_fare[2] = basic_fare * 5;
                } else {
                    class_fare[2] = gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[2];
                }
            } else {
                class_fare[2] = gl.Route[0, gl.SelectedRoute].fare[2];
            }
        } else {
            class_fare[2] = 0;
        }
        
        // 항공기 투입
        if (changed_plane) {
            // Fields are joined with a backtick and a space in this order: request id, route idx,
            // five plane ids, schedule, three fares, then gl.UserID and gl.Passwd.
            string send_data
                = Global.GetRequestID()
                + "` " + gl.Route[gl.CompanyIndex, gl.SelectedRoute].idx
                + "` " + plane_index[0]
                + "` " + plane_index[1]
                + "` " + plane_index[2]
                + "` " + plane_index[3]
                + "` " + plane_index[4]
                + "` " + changed_schedule
                + "` " + class_fare[0]
                + "` " + class_fare[1]
                + "` " + class_fare[2]
                + "` " + gl.UserID
                + "` " + gl.Passwd;
            // The reply comes back to ResponseFromServer tagged REQUEST.CHANGE_PLANE. When
            // changed_plane is false nothing is sent and the screen stays open.
            RequestToServer("route/change_plane.php", send_data, (int)REQUEST.CHANGE_PLANE, 1);
        }
    }

    /// <summary>
    /// Works only for a new route: it opens the route-making screen again and destroys this one.
    /// </summary>
    public void Back()
    {
        if (gl.IsNewRoute) {
            gl.PlaySound_BackButton();

            GameObject obj = (GameObject)Resources.Load("SubView/MakeRoute/MakeRouteVC");
            GameObject.Instantiate(obj);

            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Moves a new route on to the schedule and fare screen. MakeRouteChanged[0] tells InitData to
    /// keep the selection if the player comes back, and the row index and scroll offset are saved
    /// for Init.
    /// </summary>
    public void Next()
    {
        gl.PlaySound_OpeningPage();

        gl.IsSeatConfigurationFromPlaneDetail = false;
        gl.MakeRouteChanged[0] = true;
        gl.SaveSelectPlanesScrollStartIndex = touched_idx;
        SaveScrollOffset();

        GameObject obj = (GameObject)Resources.Load("SubView/MakeRoute/ScheduleFareVC");
        GameObject.Instantiate(obj);

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Does nothing during the tutorial. Otherwise all five MakeRouteChanged flags are cleared
    /// before the message appears; the screen itself is destroyed only through closeMessageYes.
    /// </summary>
    public void Close()
    {
        if (gl.TutorialOn) {
            return;
        }

        for (int i = 0; i < 5; i++) {
            gl.MakeRouteChanged[i] = false;
        }

        showMessageBox(
            message_group: 3,
            message_index: 191
        );
    }

    /// <summary>
    /// Opens the help view without closing this screen.
    /// </summary>
    public void Help()
    {
        gl.PlaySound_HelpButton();

        GameObject obj = (GameObject)Resources.Load("SubView/HelpVC");
        GameObject.Instantiate(obj);
    }

    /// <summary>
    /// Opens the plane detail view with gl.IsPlaneDetailFromSelectPlanes set and destroys this
    /// screen; gl.SelectedPlaneIndex still holds the plane that UpdatePlaneInfo showed last.
    /// </summary>
    public void PlaneDetail()
    {
        gl.PlaySound_OpeningPage();

        gl.IsPlaneDetailFromSelectPlanes = true;
        GameObject.Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC"));

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Shows the details of another row without changing the selection, then refreshes the view and
    /// scroll list the same way CheckPlane does.
    /// </summary>
    public void TabList(int btn_idx)
    {
        gl.PlaySound_ClickButton();

        touched_idx = btn_idx;

        UpdatePlaneInfo(touched_idx);
        UpdateView();

        // ScrollView 재설정
        scrollView.UpdateScrollView();
    }

    /// <summary>
    /// A yes answer to a message box destroys this screen after the base handling has run.
    /// </summary>
    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Applies a confirmed plane change locally. Only the reply text change_plane_ok counts as
    /// success; any other reply goes to showNetworkErrorMessage and leaves all state unchanged.
    /// </summary>
    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.CHANGE_PLANE) {
            if (content.Equals("change_plane_ok")) {
                // Index of the paired leg of a stopover route: the next entry for stop_over 1 and
                // the previous one for stop_over 2. It stays 0 on a direct route, where it is not
                // used.
                int stopover_sub_index = 0;
                if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 1) {
                    stopover_sub_index = gl.SelectedRoute + 1;
                }
                else if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 2) {
                    stopover_sub_index = gl.SelectedRoute - 1;
                }

                // The old planes are released first by setting route_idx to -1, then the new
                // selection is linked. Planes that stay on the route are re-linked in the second
                // loop, so this order leaves them attached.
                for (int i = 0; i < 5; i++) {
                    if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i] > 0) {
                        gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(
                            gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i]
                            )].route_idx = -1;
                    }
                }

                for (int i = 0; i < 5; i++) {
                    if (gl.SelectedPlanes[i] >= 0) {
                        gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i]
                            = gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].idx;
                        gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].route_idx
                            = gl.Route[gl.CompanyIndex, gl.SelectedRoute].idx;

                        // Both legs of a stopover route share the same planes, so the other leg
                        // at stopover_sub_index is updated along with the selected one.
                        if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over != 0) {
                            gl.Route[gl.CompanyIndex, stopover_sub_index].plane_idx[i]
                                = gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].idx;
                        }
                    }
                    else {
                        gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i] = -1;
                        if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over != 0) {
                            gl.Route[gl.CompanyIndex, stopover_sub_index].plane_idx[i] = -1;
                        }
                    }
                }

                // Fares are written only to the selected leg.
                for (int i = 0; i < 3; i++) {
                    gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[i] = class_fare[i];
                }

                // Total Schedule
                if (changed_schedule != gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule) {
                    // Runs only when the schedule actually changes. A stopover route has two legs,
                    // so the loop covers the city pairs (0, 1) and (1, 2). previous_schedule is
                    // read from the selected leg on each pass and is not overwritten until after
                    // the loop, so both legs use the same old value.
                    int total_subroute_num = 1;
                    if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over != 0) {
                        total_subroute_num = 2;
                    }

                    for (int i = 0; i < total_subroute_num; i++) {
                        int previous_schedule = gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;
                        // 신규 노선에 대한 스케줄 기록
                        if (changed_schedule == 0 && previous_schedule > 0) {
                            // Dropping to 0 schedules removes one company from both directions of
                            // the city pair, and rising from 0 adds one. When the route's cs is 4,
                            // each count moves by two in RouteSumOrg and by one in RouteSum.
                            gl.RouteSumOrg[gl.CityForRoute[i], gl.CityForRoute[i + 1]].company_num[gl.IsCargo] -= 1;
                            gl.RouteSumOrg[gl.CityForRoute[i + 1], gl.CityForRoute[i]].company_num[gl.IsCargo] -= 1;

                            if (gl.Route[0, gl.SelectedRoute].cs == 4) {
                                gl.RouteSumOrg[gl.CityForRoute[i], gl.CityForRoute[i + 1]].company_num[gl.IsCargo] -= 1;
                                gl.RouteSumOrg[gl.CityForRoute[i + 1], gl.CityForRoute[i]].company_num[gl.IsCargo] -= 1;
                                gl.RouteSum[0, gl.CityForRoute[i], gl.CityForRoute[i + 1]].company_num[gl.IsCargo] -= 1;
                                gl.RouteSum[0, gl.CityForRoute[i + 1], gl.CityForRoute[i]].company_num[gl.IsCargo] -= 1;
                            }
                        }
                        else if (changed_schedule > 0 && previous_schedule == 0) {
                            gl.RouteSumOrg[gl.CityForRoute[i], gl.CityForRoute[i + 1]].company_num[gl.IsCargo] += 1;
                            gl.RouteSumOrg[gl.CityForRoute[i + 1], gl.CityForRoute[i]].company_num[gl.IsCargo] += 1;

                            if (gl.Route[0, gl.SelectedRoute].cs == 4) {
                                gl.RouteSumOrg[gl.CityForRoute[i], gl.CityForRoute[i + 1]].company_num[gl.IsCargo] += 1;
                                gl.RouteSumOrg[gl.CityForRoute[i + 1], gl.CityForRoute[i]].company_num[gl.IsCargo] += 1;
                                gl.RouteSum[0, gl.CityForRoute[i], gl.CityForRoute[i + 1]].company_num[gl.IsCargo] += 1;
                                gl.RouteSum[0, gl.CityForRoute[i + 1], gl.CityForRoute[i]].company_num[gl.IsCargo] += 1;
                            }
                        }

                        // schedule_num in both directions moves by the difference, so a change
                        // from 5 to 3 adds -2.
                        gl.RouteSumOrg[gl.CityForRoute[i], gl.CityForRoute[i + 1]].schedule_num[gl.IsCargo]
                            += (changed_schedule - previous_schedule);
                        gl.RouteSumOrg[gl.CityForRoute[i + 1], gl.CityForRoute[i]].schedule_num[gl.IsCargo]
                            += (changed_schedule - previous_schedule);
                    }
                    // airport slot 변경
                    gl.UserAirport[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0],
                        gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[0]].used_slot
                        -= gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule - changed_schedule;
                    // The selected leg's two airports each lower used_slot by the old schedule
                    // minus the new one: going from 5 to 3 frees 2 slots at each, and from 3 to 5
                    // takes 2. These subtractions read the old schedule, so they must stay before
                    // the assignment below.
                    gl.UserAirport[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1],
                        gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[1]].used_slot
                        -= gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule - changed_schedule;
                    // 항로 정보 변경
                    gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule = changed_schedule;
                    // Only a stopover route has a second leg whose airports and schedule need the
                    // same update.
                    if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over != 0) {
                        // The other leg's airports are adjusted using that leg's own old schedule
                        // before it is overwritten as well.
                        gl.UserAirport[gl.Route[gl.CompanyIndex, stopover_sub_index].city[0],
                            gl.Route[gl.CompanyIndex, stopover_sub_index].airport[0]].used_slot
                            -= gl.Route[gl.CompanyIndex, stopover_sub_index].schedule - changed_schedule;
                        gl.UserAirport[gl.Route[gl.CompanyIndex, stopover_sub_index].city[1],
                            gl.Route[gl.CompanyIndex, stopover_sub_index].airport[1]].used_slot
                            -= gl.Route[gl.CompanyIndex, stopover_sub_index].schedule - changed_schedule;
                        gl.Route[gl.CompanyIndex, stopover_sub_index].schedule = changed_schedule;
                    }
                }

                // Returns to route management the same way OnCancel does.
                gl.PlaySound_BackButton();

                GameObject obj = (GameObject)Resources.Load("SubView/MakeRoute/RouteManagementVC");
                GameObject vc = Instantiate(obj);
                vc.transform.SetParent(SceneLoader.GameMainScene.transform);
                vc = null;

                Destroy(this.gameObject);
            }
            else { // 오류
                showNetworkErrorMessage(content, false);
            }
        }
    }

    /// <summary>
    /// Tags for RequestToServer; ResponseFromServer ignores replies with any other tag.
    /// </summary>
    private enum REQUEST
    {
        CHANGE_PLANE
    };
}
