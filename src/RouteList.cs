/*
 * Builds a filtered, sortable list of the current company's routes, for either passengers or
 * cargo, and feeds it to a ScrollViewController. Awake localizes the labels and restores the saved
 * list type, sort column and fare mode. It then fills route[] through SetRouteArray and hands the
 * scroll view the display ranks that GetOrder writes into gl.ItemOrder. Changing the list type or
 * the passenger/cargo mode rebuilds the list through ReInit, while SortItem only recomputes the
 * ranks. Favorite changes go to the server and are applied in ResponseFromServer to the route
 * picked by TabFavorite. The scroll position lives in static fields, so it survives while this
 * view is hidden for route management, and Back resets it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RouteList: NetworkObject {

    // Public Variables
    public Button[] buttonRouteType = new Button[6];
    public Text[] textButtonRouteType = new Text[6];
    /// <summary>
    /// Static, so it outlives this instance. TabList stores the scroll view's start index here
    /// before hiding the list, RestoreScrollViewPosition puts it back, and Back resets it to 0.
    /// </summary>
    private static int saved_scrollview_start_index = 0;
    // Private Variables
    private Etc.Classes.Lang.Lang lang_mgr;
    /// <summary>
    /// Number of valid leading entries in route[]. Entries past it are left from earlier builds and
    /// are never read.
    /// </summary>
    private int total_item_num;
    /// <summary>How many routes the list shows (the first entries of route[]); SetAllRouteVC sets their fares.</summary>
    public int TotalItemNum { get { return total_item_num; } }
    /// <summary>
    /// 25 for languages 0, 2 and 3, and 22 for every other language. Awake sets it once and
    /// FontSize exposes it.
    /// </summary>
    private int font_size;
    private const int ASCII_FONT_SIZE = 25;
    private const int UNICODE_FONT_SIZE = 22;
    private bool tooltip = false;
    /// <summary>
    /// Toggles between 0 and 1 in Fare and is persisted in PlayerPrefs under FARE_TYPE.
    /// </summary>
    private int fare_type = 0;

    /// <summary>
    /// Rebuilds the filtered list before re-sorting it, because GetOrder reads route[] and
    /// total_item_num as SetRouteArray leaves them. The marking frame is hidden because the row it
    /// points at may no longer be listed.
    /// </summary>
    public void ReInit()
    {
        FrameRouteMarking.SetActive(false);
        SetRouteArray();
        scrollView.SetItemOrder(GetOrder(gl.RouteListSortBy));
        UpdateView();
    }

    /// <summary>
    /// idx indexes route[] and gl.ItemOrder. The chosen row's rank and the list size are handed
    /// over through gl before the route management view is created. Nothing happens once the turn
    /// has ended.
    /// </summary>
    public void TabList(int idx)
    {
        gl.PlaySound_ClickButton();
        FrameRouteMarking.SetActive(false);
        if (gl.IsEndTurn == false)
        {
            gl.ItemOrderIndex = gl.ItemOrder[idx];
            gl.OrderMaxNum = total_item_num;
            gl.IsNewRoute = false;
            // The scroll position is saved before the view is hidden, so that
            // RestoreScrollViewPosition can return to the same rows later.
            saved_scrollview_start_index = scrollView.StartMainIdx;
            saved_scrollview_anchor_position_y = scrollView.AnchorPositionY;
            RouteManagement.FromView = RouteManagement.FromViewType.None;
            GameObject go = (GameObject)Object.Instantiate(Resources.Load("SubView/MakeRoute/RouteManagementVC", typeof(GameObject)));
            go.transform.SetParent(SceneLoader.GameMainScene.transform);
            go = null;
            // The view is deactivated rather than destroyed, so route[] and the sort state
            // survive, and OnDisable unregisters the view.
            gameObject.SetActive(false);
        }
    }

    public RectTransform frame;

    public Text textTitle;
    public Text textRouteListType;
    public Text textRouteType;
    public RectTransform rectImageButtonRouteType;
    public GameObject frameSelectRouteType;
    public Text textRouteNum;
    public Button buttonAllRouteSet;
    public Button buttonPassenger;
    public Button buttonCargo;
    public Button buttonFare;
    public Button buttonSchedule;

    /// <summary>
    /// One button per sort column 1 to 7. UpdateView highlights buttonSort[sort - 1], so sort 0
    /// (insertion order) highlights none.
    /// </summary>
    public Button[] buttonSort = new Button[7];

    public GameObject FrameRouteMarking;
    public Sprite spriteListTab;
    public Sprite spriteListTabDn;
    public Sprite[] spriteStopOver = new Sprite[3];
    public Sprite[] spriteUpDown = new Sprite[2];
    public Sprite[] spriteClassify = new Sprite[2];
    public Sprite[] spriteSelectRoute = new Sprite[2]; //0:not select, 1:select
    public Sprite[] spriteFavorite = new Sprite[2]; //0 - Not favorite, 1 - favorite
    [HideInInspector]
    public int[] route = new int[4000];

    public ScrollViewController scrollView;
    /// <summary>
    /// Counts listed routes whose cs is 2, and only while the Codeshare filter is active.
    /// UpdateView disables the set-all button when this equals total_item_num.
    /// </summary>
    private int codeshare_slave_num = 0;
    private int selected_route;
    /// <summary>
    /// Favorite level sent in the last change_favorite request. ResponseFromServer writes it into
    /// the route only after the server confirms.
    /// </summary>
    private int set_favorite = 0;
    /// <summary>
    /// Whether the route-type dropdown is open. It drives the arrow rotation and
    /// frameSelectRouteType.
    /// </summary>
    private bool show_route_type = false;

    public int FareType{ get { return fare_type; }}
    public int FontSize{ get { return font_size; }}
    public string WaitingApprovalString{ get; set; }

    protected override void Awake()
    {
        base.Awake();
        g.route_list_vc = this;
        // Under the condition checked below, a saved Competition or Monopoly type is replaced by
        // All before SetRouteArray reads gl.RouteListType. UpdateView uses the same condition to
        // disable route-type buttons 1 and 2.
        if (gl.SaveRouteListType == GameConstants.RouteListType.Competition || gl.SaveRouteListType == GameConstants.RouteListType.Monopoly)
        {
            if (gl.OtherUser.is_mna_user && gl.CompanyIndex == 1) //MNA 유저가 추가항공사 선택시
            {
                gl.SaveRouteListType = GameConstants.RouteListType.All;
                gl.RouteListType = GameConstants.RouteListType.All;    
            }    
        }
        lang_mgr = new Etc.Classes.Lang.Lang("language", "routelist_" + gl.Language);

        // 폰트 사이즈.
        font_size = UNICODE_FONT_SIZE;

        if (gl.Language == 0 || gl.Language == 2 || gl.Language == 3) // English, Spanish, Portuguese(포르투칼어)
        {
            font_size = ASCII_FONT_SIZE;
        }

        for (int i = 0; i < buttonRouteType.Length; ++i)
        {
            textButtonRouteType[i].text = lang_mgr.getString("route_list_type_" + i);
        }
        FrameRouteMarking.SetActive(false);
        textTitle.text = lang_mgr.getString("route_list");
        buttonPassenger.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("cargo_type_0");
        buttonCargo.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("cargo_type_1");
        // Restores the fare mode from the last session, defaulting to 0.
        fare_type = PlayerPrefs.GetInt("FARE_TYPE", 0);

        WaitingApprovalString = lang_mgr.getString("waiting_approval");
        if (gl.IsRouteListFromAirport)
        {
            buttonAllRouteSet.gameObject.SetActive(false);
        }
        // The saved sort settings must be restored before GetOrder runs, because GetOrder reads
        // gl.RouteListSortUp and writes the Save fields back.
        gl.RouteListSortBy = gl.SaveRouteListSortBy;
        gl.RouteListSortUp = gl.SaveRouteListSortUp;
        
        SetRouteArray();
        UpdateView();

        Canvas canvas = transform.root.GetComponent<Canvas>();
        scrollView.Init(canvas, this, 18, total_item_num, GetOrder(gl.RouteListSortBy));
        // Moving the marking frame to the last sibling makes Unity UI draw it above the scroll
        // view rows.
        FrameRouteMarking.transform.SetAsLastSibling();
    }

    private void OnEnable()
    {
        // Pairs with OnDisable by instance ID, so hiding through TabList or SetAllRoute and
        // destroying through Back both end this registration.
        g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), 1);
    }

    private void OnDisable()
    {
        g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
    }

    /// <summary>
    /// Walks every route of gl.CompanyIndex and keeps those whose classify equals gl.IsCargo and
    /// that pass the gl.RouteListType filter. In airport mode a route must also have one endpoint
    /// at the selected city and airport.
    /// </summary>
    private void SetRouteArray()
    {
        // Both counters restart from zero, so each call rebuilds the list from scratch instead of
        // appending to it.
        total_item_num = 0;
        codeshare_slave_num = 0;
        for (int r = 0; r < gl.RouteNum[gl.CompanyIndex]; r++)
        {
            int c0 = gl.Route[gl.CompanyIndex, r].city[0];
            int c1 = gl.Route[gl.CompanyIndex, r].city[1];
            int a0 = gl.Route[gl.CompanyIndex, r].airport[0];
            int a1 = gl.Route[gl.CompanyIndex, r].airport[1];
            int Demand0 = 0;
            int Demand1 = 0;
            if (gl.Route[gl.CompanyIndex, r].classify == gl.IsCargo)
            {
                // Demand0 is the company count stored for this route's own city pair, in the
                // current passenger or cargo slot.
                Demand0 = gl.RouteSum[gl.CompanyIndex, c0, c1].company_num[gl.IsCargo];
                if (Demand0 == 0)
                {
                    // When this pair has no count, a stopover leg borrows its partner's count.
                    // stop_over 1 reads route r + 1 and stop_over 2 reads route r - 1, so the two
                    // legs must sit next to each other in gl.Route.
                    if (gl.Route[gl.CompanyIndex, r].stop_over == 1)
                    {
                        Demand1 = gl.RouteSum[gl.CompanyIndex, gl.Route[gl.CompanyIndex, r + 1].city[0], gl.Route[gl.CompanyIndex, r + 1].city[1]].company_num[gl.IsCargo];
                    }
                    else if (gl.Route[gl.CompanyIndex, r].stop_over == 2)
                    {
                        Demand1 = gl.RouteSum[gl.CompanyIndex, gl.Route[gl.CompanyIndex, r - 1].city[0], gl.Route[gl.CompanyIndex, r - 1].city[1]].company_num[gl.IsCargo];
                    }
                }
                if (gl.IsRouteListFromAirport == false)
                {
                    // Worked cases for Competition: Demand0 = 3 passes, Demand0 = 0 with Demand1 =
                    // 2 passes, and Demand0 = 1 passes only when cs is 0 or 3. Monopoly needs both
                    // counts to be 0, or Demand0 = 1 with cs 1, 2 or 4.
                    if (gl.RouteListType == GameConstants.RouteListType.All || //전체
                        (gl.RouteListType == GameConstants.RouteListType.Competition && (Demand0 > 1 || (Demand0 == 0 && Demand1 > 0))) || // 단독운항 취항지
                        (gl.RouteListType == GameConstants.RouteListType.Competition && Demand0 == 1 && (gl.Route[gl.CompanyIndex, r].cs == 0 || gl.Route[gl.CompanyIndex, r].cs == 3)) || //경합 취항지
                        (gl.RouteListType == GameConstants.RouteListType.Monopoly && Demand0 == 0 && Demand1 == 0) || //미 운항 취항지
                        (gl.RouteListType == GameConstants.RouteListType.Monopoly && Demand0 == 1 && (gl.Route[gl.CompanyIndex, r].cs == 1 || gl.Route[gl.CompanyIndex, r].cs == 2 || gl.Route[gl.CompanyIndex, r].cs == 4)) ||//잠재 취항지
                        (gl.RouteListType == GameConstants.RouteListType.Codeshare && (gl.Route[gl.CompanyIndex, r].cs == 2 || gl.Route[gl.CompanyIndex, r].cs == 4)) ||//합배 취항지
                        (gl.RouteListType == GameConstants.RouteListType.Stopover && gl.Route[gl.CompanyIndex, r].stop_over > 0) ||
                        (gl.RouteListType == GameConstants.RouteListType.Favorite && gl.Route[gl.CompanyIndex, r].favorite > 0))
                    {
                        route[total_item_num] = r;
                        total_item_num++;

                        if (gl.RouteListType == GameConstants.RouteListType.Codeshare)
                        {
                            if (gl.Route[gl.CompanyIndex, r].cs == 2)
                            {
                                codeshare_slave_num++;
                            }
                        }
                    }
                }
                else //공항 기준.
                {
                    // The route is kept when either endpoint matches both the selected city and
                    // the selected airport index.
                    if ((c0 == gl.SelectedCityforAirport && a0 == gl.SelectedAirportforAirport)
                        || (c1 == gl.SelectedCityforAirport && a1 == gl.SelectedAirportforAirport))
                    {
                        // Uses the same filter as the non-airport branch, so any change to one
                        // must be mirrored in the other.
                        if (gl.RouteListType == GameConstants.RouteListType.All || //전체
                            (gl.RouteListType == GameConstants.RouteListType.Competition && (Demand0 > 1 || (Demand0 == 0 && Demand1 > 0))) || // 단독운항 취항지
                            (gl.RouteListType == GameConstants.RouteListType.Competition && Demand0 == 1 && (gl.Route[gl.CompanyIndex, r].cs == 0 || gl.Route[gl.CompanyIndex, r].cs == 3)) || //경합 취항지
                            (gl.RouteListType == GameConstants.RouteListType.Monopoly && Demand0 == 0 && Demand1 == 0) || //미 운항 취항지
                            (gl.RouteListType == GameConstants.RouteListType.Monopoly && Demand0 == 1 && (gl.Route[gl.CompanyIndex, r].cs == 1 || gl.Route[gl.CompanyIndex, r].cs == 2 || gl.Route[gl.CompanyIndex, r].cs == 4)) ||//잠재 취항지
                            (gl.RouteListType == GameConstants.RouteListType.Codeshare && (gl.Route[gl.CompanyIndex, r].cs == 2 || gl.Route[gl.CompanyIndex, r].cs == 4)) ||//합배 취항지
                            (gl.RouteListType == GameConstants.RouteListType.Stopover && gl.Route[gl.CompanyIndex, r].stop_over > 0) ||
                            (gl.RouteListType == GameConstants.RouteListType.Favorite && gl.Route[gl.CompanyIndex, r].favorite > 0))
                        {
                            route[total_item_num] = r;
                            total_item_num++;

                            if (gl.RouteListType == GameConstants.RouteListType.Codeshare)
                            {
                                if (gl.Route[gl.CompanyIndex, r].cs == 2)
                                {
                                    codeshare_slave_num++;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The value passed as request_idx to RequestToServer, which ResponseFromServer uses to tell
    /// the replies apart.
    /// </summary>
    private enum REQUEST : int
    {
        CHANGE_FAVORITE = 0
    };

    /// <summary>
    /// Only the exact reply change_favorite_ok counts as success. The new value goes to
    /// gl.SelectedRoute, so that selection must not change while the request is pending.
    /// </summary>
    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.CHANGE_FAVORITE)
        {
            if (content.Equals("change_favorite_ok"))
            {
                gl.Route[gl.CompanyIndex, gl.SelectedRoute].favorite = set_favorite;
                // Clearing a favorite (0) leaves the marking frame as it is, while setting a level
                // closes it.
                if (set_favorite > 0)
                {
                    FrameRouteMarking.SetActive(false);
                }
                scrollView.UpdateScrollView();
            } else
            {
                showNetworkErrorMessage(content, false);
            }
        }
    }

    /// <summary>
    /// Receives the level chosen in the marking frame for the route TabFavorite stored in
    /// gl.SelectedRoute. The fields are joined with a backtick followed by a space.
    /// </summary>
    public void OnSetFavoriteMarking(int btn_idx)
    {
        set_favorite = btn_idx;
        // route/change_favorite.php
        // idx - 랭킹 db에 올라가 있는 노선의 idx
        // favorite - 0 이면 즐겨찾기 해제. 1 - 1점 추가(★), 2 - 2점 추가(★★), 3 - 3점 추가(★★★)
        // fuid - 함수 수행 유저
        // fpasswd - 함수 수행 유저의 패스워드
        string para = string.Format("{0}` {1}` {2}` {3}", gl.Route[gl.CompanyIndex, gl.SelectedRoute].idx, set_favorite, gl.UserID, gl.Passwd);
        RequestToServer("route/change_favorite.php", para, (int)REQUEST.CHANGE_FAVORITE, 1);
    }

    /// <summary>
    /// Tapping a route that is already a favorite clears it at once by sending 0. Tapping any other
    /// route toggles the marking frame and places it 36 units left of the row's position.
    /// </summary>
    public void TabFavorite(int idx, Vector2 unit_position)
    {
        gl.ItemOrderIndex = gl.ItemOrder[idx];
        // Searches for the first item whose rank equals ItemOrder[idx]. While the ranks are
        // distinct this is idx itself, so SelectedRoute becomes route[idx].
        for (int i = 0; i < total_item_num; ++i)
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
            string para = string.Format("{0}` {1}` {2}` {3}", gl.Route[gl.CompanyIndex, gl.SelectedRoute].idx, set_favorite, gl.UserID, gl.Passwd);
            RequestToServer("route/change_favorite.php", para, (int)REQUEST.CHANGE_FAVORITE, 1);
        }
        else
        {
            if (FrameRouteMarking.activeSelf == true)
            {
                FrameRouteMarking.SetActive(false);
            } else
            {
                FrameRouteMarking.SetActive(true);
                FrameRouteMarking.GetComponent<RectTransform>().anchoredPosition = unit_position - Vector2.right * 36;
            }
        }

        
    }
    //******************************
    ///<summary>
    ///정렬 재조정...
    ///</summary>
    private int[] GetOrder(int sort_by)
    {
        // Gives each listed item a display rank (0 is shown first) by comparing every pair once
        // and adding 1 to whichever item should come later. A rank is therefore the number of
        // items ahead of it, and ties add to j, so the earlier item stays first. Only the first
        // total_item_num slots are reset.
        for (int i = 0; i < total_item_num; i++)
        {
            gl.ItemOrder[i] = 0; //order, 몇번째로 출력되는 것인지.
        }
        if (sort_by == 0) //기본 유저가 추가한 순서.
        {
            for (int i = 0; i < total_item_num; i++) //order, 몇번째로 출력되는 것인지.
            {
                gl.ItemOrder[i] = i;
            }
        }

        if (sort_by == 1) //도시명 정렬.
        {
            // Sorts ascending by ordinal origin-city name, then by origin airport index, then by
            // destination name. For example, Berlin against Athens adds 1 to Berlin's rank.
            for (int i = 0; i < total_item_num - 1; i++)
            {
                string cityname0 = gl.City[gl.Route[gl.CompanyIndex, route[i]].city[0]].name;
                string cityname1 = gl.City[gl.Route[gl.CompanyIndex, route[i]].city[1]].name;
                for (int j = i + 1; j < total_item_num; j++)
                {
                    string cityname2 = gl.City[gl.Route[gl.CompanyIndex, route[j]].city[0]].name;
                    string cityname3 = gl.City[gl.Route[gl.CompanyIndex, route[j]].city[1]].name;
                    if (string.CompareOrdinal(cityname0, cityname2) > 0)
                    {
                        gl.ItemOrder[i] += 1;
                    }
                    else if (string.CompareOrdinal(cityname0, cityname2) < 0)
                    {
                        gl.ItemOrder[j] += 1;
                    }
                    else if (gl.Route[gl.CompanyIndex, route[i]].airport[0] > gl.Route[gl.CompanyIndex, route[j]].airport[0])
                    {
                        gl.ItemOrder[i] += 1;
                    }
                    else if (gl.Route[gl.CompanyIndex, route[i]].airport[0] < gl.Route[gl.CompanyIndex, route[j]].airport[0])
                    {
                        gl.ItemOrder[j] += 1;
                    }
                    else if (string.CompareOrdinal(cityname1, cityname3) > 0)
                        gl.ItemOrder[i] += 1;
                    else
                        gl.ItemOrder[j] += 1;
                }
            }
            // Moves each stop_over 2 leg that directly follows its first leg in route[] so that it
            // ranks right after that leg. For example, with the first leg at 1 and the second at
            // 4, ranks 2 and 3 become 3 and 4, and the second leg takes 2.
            for (int i = 1; i < total_item_num; i++) //stopover 조정.
            {
                int temp = 0;
                if (gl.Route[gl.CompanyIndex, route[i]].stop_over == 2 && route[i - 1] == route[i] - 1)
                {
                    temp = gl.ItemOrder[i]; //현재것
                    // Here the second leg ranks ahead of the first. For example, with the second
                    // leg at 0 and the first at 3, ranks 1 and 2 drop to 0 and 1, the first leg
                    // becomes 2 and the second becomes 3.
                    if (gl.ItemOrder[i] < gl.ItemOrder[i - 1])
                    {
                        gl.ItemOrder[i] = gl.ItemOrder[i - 1];
                        for (int j = 0; j < total_item_num; j++)
                        {
                            if (gl.ItemOrder[j] > temp && gl.ItemOrder[j] < gl.ItemOrder[i])
                                gl.ItemOrder[j] -= 1;
                        }
                        gl.ItemOrder[i - 1] -= 1;
                    }
                    else
                    {
                        for (int j = 0; j < total_item_num; j++)
                        {
                            if (gl.ItemOrder[j] > gl.ItemOrder[i - 1] && gl.ItemOrder[j] < temp)
                                gl.ItemOrder[j] += 1;
                        }
                        gl.ItemOrder[i] = gl.ItemOrder[i - 1] + 1;
                    }
                }
            }
        }

        if (sort_by == 2) //거리.
        {
            // Caches each route's distance by index during the first outer pass (i = 0), which
            // reaches every j from 1 up. Later passes reuse the cache, and temp marks that it has
            // been filled.
            int[] t_distance = new int[4000];
            int temp = 0;
            for (int i = 0; i < total_item_num - 1; i++)
            {
                int distance0 = gl.GetDistance(gl.Route[gl.CompanyIndex, route[i]].city[0], gl.Route[gl.CompanyIndex, route[i]].city[1]);
                for (int j = i + 1; j < total_item_num; j++)
                {
                    if (temp == 0)
                        t_distance[j] = gl.GetDistance(gl.Route[gl.CompanyIndex, route[j]].city[0], gl.Route[gl.CompanyIndex, route[j]].city[1]);
                    // The longer route ranks first. On equal distances j goes later.
                    if (distance0 < t_distance[j])
                        gl.ItemOrder[i] += 1;
                    else
                        gl.ItemOrder[j] += 1;
                }
                temp = 1;
            }
        }
        if (sort_by == 3) //기종.
        {
            int[] t_plane = new int[6000];
            int temp = 0;
            for (int i = 0; i < total_item_num - 1; i++)
            {
                // Plane lookups that return -1 get an empty name. Because names rank in descending
                // ordinal order, routes with an empty name end up last.
                int plane0 = gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, route[i]].plane_idx[0]);
                for (int j = i + 1; j < total_item_num; j++)
                {
                    if (temp == 0)
                    {
                        t_plane[j] = gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, route[j]].plane_idx[0]);
                    }

                    string planeName0 = string.Empty;
                    string planeName1 = string.Empty;
                    if(plane0 > -1)
                    {
                        planeName0 = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane0].model].name;
                    }
                    if (t_plane[j] > -1)
                    {
                        planeName1 = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, t_plane[j]].model].name;
                    }
                    if (string.CompareOrdinal(planeName0, planeName1) < 0)
                        gl.ItemOrder[i] += 1;
                    else
                        gl.ItemOrder[j] += 1;
                }
                temp = 1;
            }
        }
        if (sort_by == 4) //evaluation.
        {
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    int rt1 = gl.Route[gl.CompanyIndex, route[i]].satisfaction;
                    int rt2 = gl.Route[gl.CompanyIndex, route[j]].satisfaction;
                    // Sorts 4, 5 and 6 put the larger value first. For example, passengers [10,
                    // 30, 20] give ranks [2, 0, 1].
                    if (rt1 < rt2)
                        gl.ItemOrder[i] += 1;
                    else
                        gl.ItemOrder[j] += 1;
                }
            }
        }
        if (sort_by == 5) //PASSENGER DEMAND.
        {
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    int rt1 = gl.Route[gl.CompanyIndex, route[i]].passenger[0];
                    int rt2 = gl.Route[gl.CompanyIndex, route[j]].passenger[0];
                    if (rt1 < rt2)
                        gl.ItemOrder[i] += 1;
                    else
                        gl.ItemOrder[j] += 1;
                }
            }
        }
        if (sort_by == 6) //OCCUPANCY
        {
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    int rt1 = gl.Route[gl.CompanyIndex, route[i]].occupancy[0];
                    int rt2 = gl.Route[gl.CompanyIndex, route[j]].occupancy[0];
                    if (rt1 < rt2)
                        gl.ItemOrder[i] += 1;
                    else
                        gl.ItemOrder[j] += 1;
                }
            }
        }
        if (sort_by == 7) //PERFORMANCE.
        {
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    int rt1 = gl.Route[gl.CompanyIndex, route[i]].profit[0];
                    int rt2 = gl.Route[gl.CompanyIndex, route[j]].profit[0];
                    // Unlike sorts 4 to 6, the smaller profit[0] ranks first here.
                    if (rt1 > rt2)
                        gl.ItemOrder[i] += 1;
                    else
                        gl.ItemOrder[j] += 1;
                }
            }
        }

        // Reverses every rank r into n - 1 - r. For example, with n = 3, [2, 0, 1] becomes [0, 2,
        // 1].
        if (gl.RouteListSortUp)
        {
            int[] t_item = new int[total_item_num];
            for (int i = 0; i < total_item_num; i++)
            {
                t_item[i] = gl.ItemOrder[i];
            }

            for (int i = 0; i < total_item_num; i++)
            {
                gl.ItemOrder[i] = total_item_num - t_item[i] - 1;
            }

            // Reversing the city sort would put each second leg just before its first leg. Adding
            // -1 to the first leg and +1 to the second swaps each adjacent pair back.
            if (sort_by == 1)
            {
                for (int i = 0; i < total_item_num; i++)
                {
                    if (gl.Route[gl.CompanyIndex, route[i]].stop_over == 1 && i + 1 < total_item_num && route[i + 1] == route[i] + 1)
                        gl.ItemOrder[i] -= 1;
                    else if (gl.Route[gl.CompanyIndex, route[i]].stop_over == 2 && i > 0 && route[i - 1] == route[i] - 1)
                        gl.ItemOrder[i] += 1;
                }
            }
        }

        // Returns a separate copy of the ranks and records the sort settings as the ones to
        // restore next time.
        int[] t_order = new int[total_item_num];
        for (int i = 0; i < total_item_num; ++i)
        {
            t_order[i] = gl.ItemOrder[i];
        }
        gl.SaveRouteListSortBy = gl.RouteListSortBy;
        gl.SaveRouteListSortUp = gl.RouteListSortUp;
        return t_order;
    }
    public void SortItem(int tag)
    {
        gl.PlaySound_SortingButton();
        FrameRouteMarking.SetActive(false);
        // Tapping the active column flips the direction, while a new column keeps the current
        // direction.
        if (gl.RouteListSortBy == tag)
        {
            gl.RouteListSortUp = !gl.RouteListSortUp;
        }
        gl.RouteListSortBy = tag;
        scrollView.SetItemOrder(GetOrder(gl.RouteListSortBy));
        UpdateView();
    }
    /// <summary>
    /// The filter compares each route's classify with gl.IsCargo, so switching modes requires a
    /// full rebuild.
    /// </summary>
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

    public void OnShowRouteListType()
    {
        gl.PlaySound_NextButton();
        show_route_type = !show_route_type;
        if (show_route_type == true)
        {
            // The arrow icon is turned 180 degrees while the dropdown is open.
            rectImageButtonRouteType.localEulerAngles = new Vector3(0, 0, 180);
            frameSelectRouteType.SetActive(true);
        }
        else
        {
            rectImageButtonRouteType.localEulerAngles = new Vector3(0, 0, 0);
            frameSelectRouteType.SetActive(false);
        }
    }

    /// <summary>
    /// btn_idx becomes the list type and also indexes buttonRouteType in UpdateView, so it must be
    /// below that array's length.
    /// </summary>
    public void OnSelectRouteListType(int btn_idx)
    {
        gl.PlaySound_NextButton();
        gl.RouteListType = btn_idx;
        gl.SaveRouteListType = gl.RouteListType;
        show_route_type = false;
        rectImageButtonRouteType.localEulerAngles = new Vector3(0, 0, 0);
        frameSelectRouteType.SetActive(false);
        ReInit();
    }

    public void SetAllRoute()
    {
        gl.PlaySound_OpeningSubMenu();
        // Like TabList, this opens the other view and hides this one without destroying it.
        GameObject go = (GameObject)Object.Instantiate(Resources.Load("SubView/RouteList/SetAllRouteVC", typeof(GameObject)));
        go.transform.SetParent(SceneLoader.GameMainScene.transform);
        go = null;
        gameObject.SetActive(false);
    }

    public void Back()
    {
        gl.PlaySound_ClosingPage();
        // Clearing the static scroll position makes the next list opened start at the top.
        // Clearing g.route_list_vc undoes the assignment made in Awake.
        saved_scrollview_start_index = 0;
        saved_scrollview_anchor_position_y = 0;
        gl.IsRouteListFromAirport = false;
        g.route_list_vc = null;
        Destroy(gameObject);
    }

    private static float saved_scrollview_anchor_position_y = 0;

    public void Fare()
    {
        gl.PlaySound_ClickButton();
        // Alternates 0 → 1 → 0. The new value is persisted, and the rows are refreshed without
        // rebuilding or re-sorting the list.
        fare_type++;
        fare_type = fare_type % 2;
        PlayerPrefs.SetInt("FARE_TYPE", fare_type);
        UpdateView();
        scrollView.UpdateScrollView();
    }

    /// <summary>
    /// Applies the scroll position saved by TabList, then refreshes and redraws the rows.
    /// </summary>
    public void RestoreScrollViewPosition()
    {
        scrollView.StartMainIdx = saved_scrollview_start_index;
        scrollView.AnchorPositionY = saved_scrollview_anchor_position_y;
        scrollView.UpdateScrollView();
        scrollView.DrawScrollView();
    }

    public void UpdateView()
    {
        textRouteType.text = lang_mgr.getString("route_list_type_" + gl.RouteListType);
        textRouteNum.text = total_item_num + " Routes";

        // An empty list also disables the set-all button, because both counts are then 0.
        if (codeshare_slave_num == total_item_num || gl.CompanyIndex != 0 || gl.IsEndTurn)
        {
            SetGui.SetButtonDisable(buttonAllRouteSet);
        }
        else
        {
            SetGui.SetButtonEnable(buttonAllRouteSet);
        }

        

        for (int i = 0; i < 7; ++i)
        {

            buttonSort[i].image.sprite = spriteListTab;
        }
        if (gl.RouteListSortBy > 0)
        {
            buttonSort[gl.RouteListSortBy - 1].image.sprite = spriteListTabDn;
        }

        // gl.IsCargo indexes spriteClassify, so it must be 0 or 1.
        buttonSort[4].transform.Find("Image").GetComponent<Image>().sprite = spriteClassify[gl.IsCargo];

        if (gl.IsCargo == GameConstants.Passenger)
        {
            buttonPassenger.GetComponent<LeftSideButton>().select();
            buttonCargo.GetComponent<LeftSideButton>().deselect();
            textTitle.text = lang_mgr.getString("route_list") + " - " + lang_mgr.getString("cargo_type_0");
        }
        else
        {
            buttonPassenger.GetComponent<LeftSideButton>().deselect();
            buttonCargo.GetComponent<LeftSideButton>().select();
            textTitle.text = lang_mgr.getString("route_list") + " - " + lang_mgr.getString("cargo_type_1");
        }

        // Every type button is re-enabled first, and then the current type is made
        // non-interactable to show it as selected.
        for (int i = 0; i < buttonRouteType.Length; ++i)
        {
            SetGui.SetButtonEnable(buttonRouteType[i]);
            buttonRouteType[i].interactable = true;
        }
        buttonRouteType[gl.RouteListType].interactable = false;
        
        //MNA 유저가 추가항공사 선택시
        if (gl.OtherUser.is_mna_user && gl.CompanyIndex == 1 )
        {
            SetGui.SetButtonDisable(buttonRouteType[1]);
            SetGui.SetButtonDisable(buttonRouteType[2]);
        }
    }
}
