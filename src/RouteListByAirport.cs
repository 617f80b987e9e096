/*
 * Shows the current company's routes that touch one selected airport as a sortable scroll list.
 * Awake and ReInit run SetRouteArray, which filters the company's routes by passenger or cargo
 * class, by the selected airport and by the chosen list type into the route array. GetOrder then
 * ranks those entries into the shared gl.ItemOrder and hands a copy to the scroll view. The sort,
 * class and fare buttons change shared gl settings and then rebuild or redraw the list. Tapping a
 * row opens the route management view and saves the scroll position in static fields, so
 * RestoreScrollViewPosition can bring it back later. Favorite changes go to the server and are
 * written to the route only when ResponseFromServer receives the success reply.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;

using Etc.Classes.Lang;

public class RouteListByAirport : NetworkObject
{
    Lang lang_mgr;

    public RectTransform frame;
    public Text textTitle;
    public Text textRouteNum;
    public Button buttonPassenger;
    public Button buttonCargo;
    public Button buttonFare;
    public Button buttonSchedule;
    public Button[] buttonSort = new Button[7];
    public GameObject FrameRouteMarking;
    public Sprite[] spriteStopOver = new Sprite[3];
    public Sprite[] spriteUpDown = new Sprite[2];
    public Sprite[] spriteClassify = new Sprite[2];
    public Sprite[] spriteFavorite = new Sprite[2];
    public Sprite spriteListTab, spriteListTabDn;
    public ScrollViewController scrollView;

    private int total_item_num;
    private int font_size;
    private const int ASCII_FONT_SIZE = 25, UNICODE_FONT_SIZE = 22;
    private bool tooltip = false;
    private int fare_type;
    private int codeshare_slave_num;
    /// <summary>
    /// Static, so the saved scroll position outlives this object when TabList hides it and another
    /// instance is created later; Back resets it to 0.
    /// </summary>
    private static int saved_scrollview_start_index;
    private int selected_route;
    private int set_favorite;
    /// <summary>
    /// Saved together with saved_scrollview_start_index in TabList and reset together in Back.
    /// </summary>
    private static float saved_scrollview_anchor_position_y = 0;
    private bool show_route_type = false;

    [HideInInspector]
    public int[] route = new int[4000]; // contains selected routes' true idx (whole route_num range)
    public int FareType { get { return fare_type; } }
    public int FontSize { get { return font_size; } }
    public string WaitingApprovalString { get; set; }

    /// <summary>
    /// Registers this view globally, loads strings and settings, builds and orders the list, and
    /// then hands the count and order to the scroll view; SetRouteArray must run before Init so
    /// total_item_num is set.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        g.route_list_by_airport = this;

        // For company index 1, when the other user's is_mna_user flag is set, a saved Monopoly or
        // Competition filter falls back to All, both as the saved setting and as the current one.
        if ((gl.SaveRouteListType == GameConstants.RouteListType.Monopoly || gl.SaveRouteListType == GameConstants.RouteListType.Competition) &&
            gl.OtherUser.is_mna_user == true && gl.CompanyIndex == 1)
        {
            gl.SaveRouteListType = GameConstants.RouteListType.All;
            gl.RouteListType = gl.SaveRouteListType;
        }

        lang_mgr = new Lang("language", "routelist_" + gl.Language);
        // The Unicode size is the default; only English, Spanish and German use the larger ASCII
        // size.
        font_size = UNICODE_FONT_SIZE;
        if (gl.Language == (int)LANG.ENGLISH || gl.Language == (int)LANG.SPANISH || gl.Language == (int)LANG.GERMAN)
            font_size = ASCII_FONT_SIZE;

        FrameRouteMarking.SetActive(false);
        textTitle.text = lang_mgr.getString("route_list");
        buttonPassenger.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("cargo_type_0");
        buttonCargo.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("cargo_type_1");
        // The fare display mode persists across sessions through PlayerPrefs and defaults to 0
        // when the key is unset.
        fare_type = PlayerPrefs.GetInt("FARE_TYPE", 0);
        WaitingApprovalString = lang_mgr.getString("waiting_approval");

        // Restores the last sort column and direction, which GetOrder writes back to the Save
        // fields every time it runs.
        gl.RouteListSortBy = gl.SaveRouteListSortBy;
        gl.RouteListSortUp = gl.SaveRouteListSortUp;

        SetRouteArray();
        UpdateView();
        Canvas canvas = transform.root.GetComponent<Canvas>();
        scrollView.Init(canvas, this, 18, total_item_num, GetOrder(gl.RouteListSortBy));

        FrameRouteMarking.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Rebuilds route[] from scratch by scanning every route of the current company, so any earlier
    /// contents past the new total_item_num are simply ignored. An entry is kept only if its
    /// classify matches gl.IsCargo, one of its two endpoints is the selected city and airport pair,
    /// and it passes the current list type filter.
    /// </summary>
    private void SetRouteArray()
    {
        total_item_num = 0;
        codeshare_slave_num = 0;

        for (int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++)
        {
            int city0 = gl.Route[gl.CompanyIndex, i].city[0];
            int city1 = gl.Route[gl.CompanyIndex, i].city[1];
            int airport0 = gl.Route[gl.CompanyIndex, i].airport[0];
            int airport1 = gl.Route[gl.CompanyIndex, i].airport[1];
            int num0 = 0;
            int num1 = 0;
            if (gl.Route[gl.CompanyIndex, i].classify == gl.IsCargo)
            {
                // num0 is the company count that RouteSum holds for this leg's city pair. When it
                // is zero, a stop-over leg takes num1 from its partner leg instead: stop_over 1
                // reads the next route entry (i + 1) and stop_over 2 reads the previous one (i -
                // 1), so the two legs are expected to sit next to each other.
                num0 = gl.RouteSum[gl.CompanyIndex, city0, city1].company_num[gl.IsCargo];
                if (num0 == 0)
                {
                    if (gl.Route[gl.CompanyIndex, i].stop_over == 1)
                        num1 = gl.RouteSum[gl.CompanyIndex, gl.Route[gl.CompanyIndex, i + 1].city[0], gl.Route[gl.CompanyIndex, i + 1].city[1]].company_num[gl.IsCargo];
                    else if (gl.Route[gl.CompanyIndex, i].stop_over == 2)
                        num1 = gl.RouteSum[gl.CompanyIndex, gl.Route[gl.CompanyIndex, i - 1].city[0], gl.Route[gl.CompanyIndex, i - 1].city[1]].company_num[gl.IsCargo];
                }
                if ((city0 == gl.SelectedCityforAirport && airport0 == gl.SelectedAirportforAirport) || (city1 == gl.SelectedCityforAirport && airport1 == gl.SelectedAirportforAirport))
                {
                    // Competition keeps entries with num0 above 1, entries with num0 of 0 whose
                    // partner leg has companies, and entries with num0 of 1 whose cs is 0 or 3.
                    // Monopoly keeps entries where both counts are 0, or where num0 is 1 and cs is
                    // 1, 2 or 4. Codeshare keeps cs 2 or 4.
                    if (gl.RouteListType == GameConstants.RouteListType.All
                        || (gl.RouteListType == GameConstants.RouteListType.Competition && (num0 > 1 || ((num0 == 0 && num1 > 0))))
                        || (gl.RouteListType == GameConstants.RouteListType.Competition && num0 == 1 && (gl.Route[gl.CompanyIndex, i].cs == 0 || gl.Route[gl.CompanyIndex, i].cs == 3))
                        || (gl.RouteListType == GameConstants.RouteListType.Monopoly && num0 == 0 && num1 == 0)
                        || (gl.RouteListType == GameConstants.RouteListType.Monopoly && num0 == 1 && (gl.Route[gl.CompanyIndex, i].cs == 1 || gl.Route[gl.CompanyIndex, i].cs == 2 || gl.Route[gl.CompanyIndex, i].cs == 4))
                        || (gl.RouteListType == GameConstants.RouteListType.Codeshare && (gl.Route[gl.CompanyIndex, i].cs == 2 || gl.Route[gl.CompanyIndex, i].cs == 4))
                        || (gl.RouteListType == GameConstants.RouteListType.Stopover && gl.Route[gl.CompanyIndex, i].stop_over > 0)
                        || (gl.RouteListType == GameConstants.RouteListType.Favorite && gl.Route[gl.CompanyIndex, i].favorite > 0))
                    {
                        // route[] stores indices into gl.Route in scan order; GetOrder ranks
                        // positions in this array, not the route indices themselves.
                        route[total_item_num] = i;
                        total_item_num++;
                        if (gl.RouteListType == GameConstants.RouteListType.Codeshare && gl.Route[gl.CompanyIndex, i].cs == 2)
                            codeshare_slave_num++;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Called after the class changes. It hides the favorite marker, refilters, reorders the scroll
    /// view and refreshes the labels.
    /// </summary>
    public void ReInit()
    {
        FrameRouteMarking.SetActive(false);
        SetRouteArray();
        scrollView.SetItemOrder(GetOrder(gl.RouteListSortBy));
        UpdateView();
    }

    /// <summary>
    /// Opens route management for row idx unless the turn is ending. Note that the click sound
    /// plays and the marker hides even when the method returns early.
    /// </summary>
    public void TabList(int idx)
    {
        gl.PlaySound_ClickButton();
        FrameRouteMarking.SetActive(false);

        if (gl.IsEndTurn == true)
            return;
        // The global order index and the item count tell the route management view which row was
        // opened and how many rows there are.
        gl.ItemOrderIndex = gl.ItemOrder[idx];
        gl.OrderMaxNum = total_item_num;
        gl.IsNewRoute = false;

        // Saved so RestoreScrollViewPosition can return to the same place when this list is shown
        // again.
        saved_scrollview_start_index = scrollView.StartMainIdx;
        saved_scrollview_anchor_position_y = scrollView.AnchorPositionY;

        RouteManagement.FromView = RouteManagement.FromViewType.None;
        // The new view is parented next to this list, and this list is only deactivated, not
        // destroyed, so its state remains for the return trip.
        GameObject prefab = GameObject.Instantiate(Resources.Load("SubView/MakeRoute/RouteManagementVC") as GameObject) as GameObject;
        prefab.transform.SetParent(this.transform.parent);
        prefab = null;
        gameObject.SetActive(false);
    }

    enum REQUEST { CHANGE_FAVORITE };
    /// <summary>
    /// btn_idx is kept in set_favorite because the route is updated only when the server replies.
    /// The request fields are joined by a backtick and a space.
    /// </summary>
    public void OnSetFavoriteMarking(int btn_idx)
    {
        set_favorite = btn_idx;
        string send_data = string.Format("{0}` {1}` {2}` {3}", gl.Route[gl.CompanyIndex, gl.SelectedRoute].idx, set_favorite, gl.UserID, gl.Passwd);
        RequestToServer("route/change_favorite.php", send_data, (int)REQUEST.CHANGE_FAVORITE, 1);
    }

    /// <summary>
    /// Maps row idx to a route through the order array. If the route is already a favorite, it
    /// sends a request to clear it straight away. Otherwise it toggles the marker frame, placed 36
    /// units left of the tapped unit.
    /// </summary>
    public void TabFavorite(int idx, Vector2 unit_position)
    {
        gl.ItemOrderIndex = gl.ItemOrder[idx];
        // Picks the first entry whose rank equals the rank of idx. While ItemOrder is a
        // permutation, that entry is idx itself.
        for (int i = 0; i < total_item_num; i++)
        {
            if (gl.ItemOrder[i] == gl.ItemOrderIndex)
            {
                gl.SelectedRoute = route[i];
                break;
            }
        }
        set_favorite = gl.Route[gl.CompanyIndex, gl.SelectedRoute].favorite;
        if (set_favorite > 0)
        {
            set_favorite = 0;
            string send_data = string.Format("{0}` {1}` {2}` {3}", gl.Route[gl.CompanyIndex, gl.SelectedRoute].idx, set_favorite, gl.UserID, gl.Passwd);
            RequestToServer("route/change_favorite.php", send_data, (int)REQUEST.CHANGE_FAVORITE, 1);
            return;
        }

        if (FrameRouteMarking.activeSelf)
            FrameRouteMarking.SetActive(false);
        else
        {
            FrameRouteMarking.SetActive(true);
            FrameRouteMarking.GetComponent<RectTransform>().anchoredPosition = unit_position - Vector2.right * 36;
        }
    }

    /// <summary>
    /// Returns the display rank of each entry of route[], not a sorted list of indices. Every sort
    /// compares each pair once and adds 1 to whichever entry goes later, so the n entries end up
    /// with ranks 0 to n-1 and ties place the earlier entry first. This is O(n²) and overwrites the
    /// shared gl.ItemOrder.
    /// </summary>
    private int[] GetOrder(int sort_by)
    {
        for (int i = 0; i < total_item_num; i++)
            gl.ItemOrder[i] = 0;

        int cityName1, cityName2;
        if (sort_by == 0)
        {
            for (int i = 0; i < total_item_num; i++)
                gl.ItemOrder[i] = i;
        }
        else if (sort_by == 1)
        {
            // Ascending by origin city name (ordinal), then by origin airport number, then by
            // destination city name. Whichever entry compares greater moves down by one.
            for (int i = 0; i < total_item_num - 1; i++)
            {
                cityName1 = gl.Route[gl.CompanyIndex, route[i]].city[0];
                cityName2 = gl.Route[gl.CompanyIndex, route[i]].city[1];

                for (int j = i + 1; j < total_item_num; j++)
                {
                    int cityName3 = gl.Route[gl.CompanyIndex, route[j]].city[0];
                    int cityName4 = gl.Route[gl.CompanyIndex, route[j]].city[1];
                    if (string.CompareOrdinal(gl.City[cityName1].name, gl.City[cityName3].name) > 0)
                        gl.ItemOrder[i] = gl.ItemOrder[i] + 1;
                    else if (string.CompareOrdinal(gl.City[cityName1].name, gl.City[cityName3].name) < 0)
                        gl.ItemOrder[j] = gl.ItemOrder[j] + 1;
                    else if (gl.Route[gl.CompanyIndex, route[i]].airport[0] > gl.Route[gl.CompanyIndex, route[j]].airport[0])
                        gl.ItemOrder[i] = gl.ItemOrder[i] + 1;
                    else if (gl.Route[gl.CompanyIndex, route[i]].airport[0] < gl.Route[gl.CompanyIndex, route[j]].airport[0])
                        gl.ItemOrder[j] = gl.ItemOrder[j] + 1;
                    else if (string.CompareOrdinal(gl.City[cityName2].name, gl.City[cityName4].name) > 0)
                        gl.ItemOrder[i] = gl.ItemOrder[i] + 1;
                    else
                        gl.ItemOrder[j] = gl.ItemOrder[j] + 1;
                }
            }

            // Keeps the two legs of a stop-over route next to each other. A leg with stop_over 2
            // is moved to the rank just after the entry before it when that is its first leg, and
            // the ranks in between shift by one so they stay a permutation.
            for (int i = 1; i < total_item_num; i++)
            {
                int k = 0;
                // Worked example for the else branch: the previous leg has rank 2 and this leg has
                // rank 5. Ranks 3 and 4 become 4 and 5, and this leg takes rank 3. For the first
                // branch: this leg has rank 1 and the previous leg has rank 4. This leg takes 4,
                // ranks 2 and 3 become 1 and 2, and the previous leg drops to 3.
                if (gl.Route[gl.CompanyIndex, route[i]].stop_over == 2 && route[i - 1] == route[i] - 1)
                {
                    k = gl.ItemOrder[i];
                    if (gl.ItemOrder[i] < gl.ItemOrder[i - 1])
                    {
                        gl.ItemOrder[i] = gl.ItemOrder[i - 1];
                        for (int j = 0; j < total_item_num; j++)
                            if (gl.ItemOrder[j] > k && gl.ItemOrder[j] < gl.ItemOrder[i])
                                gl.ItemOrder[j] -= 1;
                        gl.ItemOrder[i - 1] -= 1;
                    }
                    else
                    {
                        for (int j = 0; j < total_item_num; j++)
                            if (gl.ItemOrder[j] > gl.ItemOrder[i - 1] && gl.ItemOrder[j] < k)
                                gl.ItemOrder[j] += 1;
                        gl.ItemOrder[i] = gl.ItemOrder[i - 1] + 1;
                    }
                }
            }
        }
        else if (sort_by == 2)
        {
            // Orders by city-pair distance, longest first. The distances of entries 1 to n-1 are
            // computed only during the first outer pass (set_check 0) and cached for later passes;
            // entry i's own distance is recomputed each pass as com_idx.
            int[] distance = new int[4000];
            int set_check = 0;
            int com_idx;
            for (int i = 0; i < total_item_num - 1; i++)
            {
                cityName1 = gl.Route[gl.CompanyIndex, route[i]].city[0];
                cityName2 = gl.Route[gl.CompanyIndex, route[i]].city[1];
                com_idx = gl.GetDistance(cityName1, cityName2);

                for (int j = i + 1; j < total_item_num; j++)
                {
                    if (set_check == 0)
                    {
                        int cityName3 = gl.Route[gl.CompanyIndex, route[j]].city[0];
                        int cityName4 = gl.Route[gl.CompanyIndex, route[j]].city[1];
                        distance[j] = gl.GetDistance(cityName3, cityName4);
                    }

                    if (com_idx < distance[j])
                        gl.ItemOrder[i] = gl.ItemOrder[i] + 1;
                    else
                        gl.ItemOrder[j] = gl.ItemOrder[j] + 1;
                }
                set_check = 1;
            }
        }
        else if (sort_by == 3)
        {
            // Orders by the model name of each route's first plane, in descending ordinal order. A
            // plane index of -1 gives an empty name, which sorts last. Plane indices are cached on
            // the first pass, as in the distance sort.
            int[] num = new int[6000];
            int set_check = 0;
            int num1, num2;
            for (int i = 0; i < total_item_num - 1; i++)
            {
                num1 = gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, route[i]].plane_idx[0]);

                for (int j = i + 1; j < total_item_num; j++)
                {
                    if (set_check == 0)
                        num[j] = gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, route[j]].plane_idx[0]);

                    string name1 = string.Empty;
                    string name2 = string.Empty;
                    if (num1 > -1)
                        name1 = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, num1].model].name;
                    if (num[j] > -1)
                        name2 = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, num[j]].model].name;

                    if (string.CompareOrdinal(name1, name2) < 0)
                        gl.ItemOrder[i] = gl.ItemOrder[i] + 1;
                    else
                        gl.ItemOrder[j] = gl.ItemOrder[j] + 1;
                }
                set_check = 1;
            }
        }
        else if (sort_by == 4)
        {
            // Highest satisfaction first. For example, values [5, 9, 7] give ranks [2, 0, 1]: 5
            // loses both of its comparisons, 9 wins both, and 7 loses only to 9.
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    int sat1 = gl.Route[gl.CompanyIndex, route[i]].satisfaction;
                    int sat2 = gl.Route[gl.CompanyIndex, route[j]].satisfaction;

                    if (sat1 < sat2)
                        gl.ItemOrder[i] = gl.ItemOrder[i] + 1;
                    else
                        gl.ItemOrder[j] = gl.ItemOrder[j] + 1;
                }
            }
        }
        else if (sort_by == 5)
        {
            // Most passengers first, using passenger[0]; ties keep the earlier entry first.
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    int pass1 = gl.Route[gl.CompanyIndex, route[i]].passenger[0];
                    int pass2 = gl.Route[gl.CompanyIndex, route[j]].passenger[0];

                    if (pass1 < pass2)
                        gl.ItemOrder[i] = gl.ItemOrder[i] + 1;
                    else
                        gl.ItemOrder[j] = gl.ItemOrder[j] + 1;
                }
            }
        }
        else if (sort_by == 6)
        {
            // Highest occupancy[0] first, with the same pairwise counting as above.
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    int occupan1 = gl.Route[gl.CompanyIndex, route[i]].occupancy[0];
                    int occupan2 = gl.Route[gl.CompanyIndex, route[j]].occupancy[0];

                    if (occupan1 < occupan2)
                        gl.ItemOrder[i] = gl.ItemOrder[i] + 1;
                    else
                        gl.ItemOrder[j] = gl.ItemOrder[j] + 1;
                }
            }
        }
        else if (sort_by == 7)    // 예상 수익
        {
            // Unlike the other numeric sorts, a larger profit moves the entry down, so profit[0]
            // is ranked from smallest to largest.
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    int profit1 = gl.Route[gl.CompanyIndex, route[i]].profit[0];
                    int profit2 = gl.Route[gl.CompanyIndex, route[j]].profit[0];

                    if (profit1 > profit2)
                        gl.ItemOrder[i] = gl.ItemOrder[i] + 1;
                    else
                        gl.ItemOrder[j] = gl.ItemOrder[j] + 1;
                }
            }
        }

        // Reverses the ranks with r → n - r - 1; with n = 5, rank 0 becomes 4.
        if (gl.RouteListSortUp == true)
        {
            int[] temp_order = new int[total_item_num];
            for (int i = 0; i < total_item_num; i++)
                temp_order[i] = gl.ItemOrder[i];
            for (int i = 0; i < total_item_num; i++)
                gl.ItemOrder[i] = total_item_num - temp_order[i] - 1;

            // Reversal puts the second leg of a stop-over pair ahead of its first leg. Example
            // with n = 10: legs at ranks 3 and 4 become 6 and 5, and the decrement and increment
            // turn them back into 5 and 6.
            if (sort_by == 1)
            {
                for (int i = 0; i < total_item_num; i++)
                {
                    if (gl.Route[gl.CompanyIndex, route[i]].stop_over == 1 && i + 1 < total_item_num && route[i + 1] == route[i] + 1)
                        gl.ItemOrder[i]--;
                    else if (gl.Route[gl.CompanyIndex, route[i]].stop_over == 2 && i > 0 && route[i - 1] == route[i] - 1)
                        gl.ItemOrder[i]++;
                }
            }
        }

        // Returns a copy so the scroll view keeps its own order even if gl.ItemOrder is later
        // overwritten by another GetOrder call.
        int[] return_order = new int[total_item_num];
        for (int i = 0; i < total_item_num; i++)
        {
            return_order[i] = gl.ItemOrder[i];
        }

        // Saves the sort that was just applied, so Awake can restore it the next time the list
        // opens.
        gl.SaveRouteListSortBy = gl.RouteListSortBy;
        gl.SaveRouteListSortUp = gl.RouteListSortUp;

        return return_order;
    }

    /// <summary>
    /// Pressing the column that is already active flips the direction. Choosing a new column keeps
    /// the current direction.
    /// </summary>
    public void SortItem(int tag)
    {
        gl.PlaySound_SortingButton();
        FrameRouteMarking.SetActive(false);

        if (gl.RouteListSortBy == tag)
            gl.RouteListSortUp = !gl.RouteListSortUp;
        gl.RouteListSortBy = tag;
        scrollView.SetItemOrder(GetOrder(gl.RouteListSortBy));
        UpdateView();
    }

    public void Passenger()
    {
        gl.PlaySound_ClickButton();
        gl.IsCargo = GameConstants.Passenger;
        ReInit();
    }

    public void Cargo()
    {
        gl.PlaySound_ClickButton();
        gl.IsCargo = GameConstants.Cargo;
        ReInit();
    }
    /// <summary>
    /// Clears the saved scroll position so the next opening starts at the top, and removes the
    /// global reference before destroying this view.
    /// </summary>
    public void Back()
    {
        gl.PlaySound_ClosingPage();
        saved_scrollview_start_index = 0;
        saved_scrollview_anchor_position_y = 0;
		g.route_list_by_airport = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// Cycles the fare display mode between 0 and 1, stores it, and redraws the rows so they pick
    /// up the new mode.
    /// </summary>
    public void Fare()
    {
        gl.PlaySound_ClickButton();
        fare_type++;
        fare_type = fare_type % 2;
        PlayerPrefs.SetInt("FARE_TYPE", fare_type);
        UpdateView();
        scrollView.UpdateScrollView();
    }

    /// <summary>
    /// Applies the position saved by TabList. The scroll view's position must be set before it
    /// updates and redraws.
    /// </summary>
    public void RestoreScrollViewPosition()
    {
        scrollView.StartMainIdx = saved_scrollview_start_index;
        scrollView.AnchorPositionY = saved_scrollview_anchor_position_y;
        scrollView.UpdateScrollView();
        scrollView.DrawScrollView();
    }

    /// <summary>
    /// Refreshes the count text, the sort tab highlights and the class buttons. Sort values 1 to 7
    /// highlight buttonSort[value - 1], and sort 0 leaves every tab unhighlighted.
    /// </summary>
    public void UpdateView()
    {
        textRouteNum.text = total_item_num + " Routes";
        for (int i = 0; i < 7; i++)
        {
            buttonSort[i].image.sprite = spriteListTab;
        }
        if (gl.RouteListSortBy > 0)
            buttonSort[gl.RouteListSortBy - 1].image.sprite = spriteListTabDn;

        // The icon on tab index 4, which is the passenger sort, switches sprite with gl.IsCargo,
        // so IsCargo is used as an index 0 or 1.
        buttonSort[4].transform.Find("Image").GetComponent<Image>().sprite = spriteClassify[gl.IsCargo];

        if (gl.IsCargo == GameConstants.Passenger)
        {
            buttonPassenger.image.color = ImageColor._Blue;
            buttonCargo.image.color = ImageColor._White;
            buttonPassenger.transform.Find("Text").GetComponent<Text>().color = Color.white;
            buttonCargo.transform.Find("Text").GetComponent<Text>().color = Color.black;
            textTitle.text = lang_mgr.getString("route_list") + " - " + lang_mgr.getString("cargo_type_0");
        }
        else
        {
            buttonPassenger.image.color = ImageColor._White;
            buttonCargo.image.color = ImageColor._Blue;
            buttonPassenger.transform.Find("Text").GetComponent<Text>().color = Color.black;
            buttonCargo.transform.Find("Text").GetComponent<Text>().color = Color.white;
            textTitle.text = lang_mgr.getString("route_list") + " - " + lang_mgr.getString("cargo_type_1");
        }
    }

    /// <summary>
    /// Only the favorite request is handled. The stored set_favorite is written to the selected
    /// route only on the exact success reply; any other content is shown as a network error, and
    /// the route stays unchanged.
    /// </summary>
    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.CHANGE_FAVORITE)
        {
            if (content.Equals("change_favorite_ok"))
            {
                gl.Route[gl.CompanyIndex, gl.SelectedRoute].favorite = set_favorite;
                // A successful set hides the marker menu; a successful clear leaves it as it is.
                if (set_favorite > 0)
                    FrameRouteMarking.SetActive(false);
                scrollView.UpdateScrollView();
            }
            else
                showNetworkErrorMessage(content, false);
        }
    }
}
