/*
 * Shows the player's planes as a sortable scrolling list and starts bulk renovation of them. The
 * list holds either every passenger plane or every cargo plane, or only the planes of one selected
 * model. Awake sets the language texts and starts Init, which after a short wait fills planeArray
 * with matching plane indexes, asks GetOrder for a rank per list position and hands both to
 * scrollView. The list cells read planeArray, lang_mgr and font_size back from this object. Sort
 * key and direction live in gl and are copied to its Save fields, so the list reopens in the same
 * order. Bulk renovation goes from a confirm box through OKFromSetRenovation to a server request,
 * with CalcPlanePriceSatisfaction leaving its results in fields that the caller reads right after
 * each call.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaneListDetail : NetworkObject
{
    /// <summary>
    /// Text table loaded for the current language in Awake; the list cells also read their labels
    /// through it.
    /// </summary>
    public Etc.Classes.Lang.Lang lang_mgr;
    public RectTransform frame;
    /// <summary>
    /// Only entries 0 to 6 are used, by Help's spacing loop.
    /// </summary>
    public GameObject[] imageTooltip = new GameObject[7];
    public GameObject buttonRenovationAll;
    public GameObject buttonBack;
    public GameObject groupTooltip;
    public Text textTitle;
    /// <summary>
    /// Filled in Awake with the six sort button captions.
    /// </summary>
    public Text[] textTooltip = new Text[6];
    public Text textPayload;
    /// <summary>
    /// Sort tab buttons; UpdateView highlights buttonSort[k-1] for sort key k, so key 0 (plane
    /// index order) leaves every tab plain.
    /// </summary>
    public Button[] buttonSort = new Button[6];
    public Button buttonPayload;
    /// <summary>
    /// Index 0 is the plain tab image and index 1 the highlighted one.
    /// </summary>
    public Sprite[] spriteTab = new Sprite[2];
    public Sprite[] spriteBar = new Sprite[2];
    /// <summary>
    /// Indexed directly by gl.IsCargo in UpdateView.
    /// </summary>
    public Sprite[] spritePayload = new Sprite[2];

    /// <summary>
    /// Maps list position to plane index in gl.Plane for the current company; only the first
    /// total_item_num entries are valid, filled by InitData.
    /// </summary>
    public int[] planeArray = new int[6000];
    private int total_item_num;
    /// <summary>
    /// Read by each list cell for its route text; Awake sets it to 30 for languages 0, 2 and 3 and
    /// to 25 for all others.
    /// </summary>
    public int font_size;

    public ScrollViewController scrollView;
    /// <summary>
    /// Restored from the saved start index by SetScrollViewPos.
    /// </summary>
    private int touched_idx = -1;

    private const int ASCII_FONT_SIZE = 30;

    private const int UNICODE_FONT_SIZE = 25;

    private GameObject selected_button;
    /// <summary>
    /// Outputs of CalcPlanePriceSatisfaction for the last plane it was given; callers read them
    /// immediately after each call.
    /// </summary>
    private int renovation_cost;
    /// <summary>
    /// Sum built in OKFromSetRenovation; sent with the server request and later taken from the
    /// company cash when the server confirms.
    /// </summary>
    private int total_renovation_price;
    private float plane_satisfaction;
    private bool tooltip;
    private bool isInit;
    /// <summary>
    /// Set by SetView; when true, Init restores the saved scroll offset.
    /// </summary>
    private bool is_set_view;

    /// <summary>
    /// Request ids passed to RequestToServer and matched in ResponseFromServer.
    /// </summary>
    private enum REQUEST
    {
        RENOVATE_PLANE_MULTI
    }

    protected override void Awake()
    {
        base.Awake();
        // Registers this view globally; TabList, Back, Close and the jump to seat configuration
        // all clear it again before destroying the object.
        g.plane_list_detail_vc = this;
        lang_mgr = new Etc.Classes.Lang.Lang("language", "planelist_" + gl.Language);

        font_size = UNICODE_FONT_SIZE;
        if (gl.Language == 0 || gl.Language == 2 || gl.Language == 3) {
            font_size = ASCII_FONT_SIZE;
        }

        // With a selected model the title ends with the model name, otherwise with the localized
        // word for all; the middle part is picked by the cargo flag.
        if (gl.SelectedModelIndex >= 0) {
            textTitle.text = string.Format("{0} > {1} > {2}", lang_mgr.getString("airplane_inventory"), lang_mgr.getString(string.Format("cargo_type_{0}", gl.IsCargo)), gl.PlaneInfo[gl.SelectedModelIndex].name);
        } else {
            textTitle.text = string.Format("{0} > {1} > {2}", lang_mgr.getString("airplane_inventory"), lang_mgr.getString(string.Format("cargo_type_{0}", gl.IsCargo)), lang_mgr.getString("all"));
        }

        textPayload.text = lang_mgr.getString("payload");
        buttonRenovationAll.transform.Find("Text").GetComponent<Text>().fontSize = font_size;
        for (int i = 0; i < 6; i++) {
            textTooltip[i].text = lang_mgr.getString("button_sort_" + i);
        }

        // The bulk renovation button stays hidden until Init has decided whether it applies.
        buttonRenovationAll.gameObject.SetActive(false);
        groupTooltip.gameObject.SetActive(false);
        // Draws the sort tabs from the key still held in gl, before InitData copies the saved key
        // back.
        UpdateView();
        StartCoroutine(Init());
    }

    System.Collections.IEnumerator Init()
    {
        // Init continues only after this short wait, so a SetView call made just after the prefab
        // is instantiated has already set is_set_view when it is read below.
        yield return new WaitForSeconds(0.01f);
        InitData();
        // Data must be loaded first: GetOrder ranks only the first total_item_num entries of
        // planeArray, and the scroll view is given that count.
        scrollView.Init(transform.GetComponent<Canvas>(), this, 18, total_item_num, GetOrder(gl.PlaneListSortBy));
        // Restores the offset saved by TabList before the first update draws the cells.
        if (is_set_view) {
            SetScrollViewPos();
        }
        scrollView.UpdateScrollView();

        // Opened from an alarm, the view offers no back button, only Close.
        if (gl.IsPlaneListDetailFromAlarm) {
            buttonBack.SetActive(false);
        }

        buttonRenovationAll.gameObject.SetActive(true);
        // Model view: the button renovates only that model and is hidden for models with classnum
        // 0, which are listed as cargo. All view: it is hidden for the cargo list. In both views
        // it is also hidden after the turn has ended, for an empty list, or when company index 1
        // is shown.
        if (gl.SelectedModelIndex != -1) {
            buttonRenovationAll.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("renovation_by_model");
            if (gl.PlaneInfo[gl.SelectedModelIndex].classnum == 0 || gl.IsEndTurn || total_item_num == 0 || gl.CompanyIndex == 1) {
                buttonRenovationAll.gameObject.SetActive(false);
            }
        } else {
            buttonRenovationAll.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("renovation_all");
            if (gl.IsEndTurn || total_item_num == 0 || gl.CompanyIndex == 1 || gl.IsCargo == GameConstants.Cargo) {
                buttonRenovationAll.gameObject.SetActive(false);
            }
        }
        isInit = true;
    }

    /// <summary>
    /// Collects the planes to list in gl.Plane order, then restores the sort key and direction
    /// saved by the last GetOrder so the list opens sorted as before.
    /// </summary>
    void InitData()
    {
        total_item_num = 0;
        if (gl.IsAllPlaneDetail)  {   ///< All Plane View
            for (int model_loop = 0; model_loop < gl.PlaneNum[gl.CompanyIndex]; model_loop++) {
                // The passenger list takes models with classnum above 0, the cargo list those with
                // classnum 0. Example: three planes whose models have classnum 2, 0, 3 give
                // planeArray {0, 2} in passenger mode and {1} in cargo mode.
                if ((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, model_loop].model].classnum > 0 && gl.IsCargo == GameConstants.Passenger) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, model_loop].model].classnum == 0 && gl.IsCargo == GameConstants.Cargo)) {
                    planeArray[total_item_num] = model_loop;
                    total_item_num++;
                }
            }
        } else {   ///< Model Plane View
            for (int model_loop = 0; model_loop < gl.PlaneNum[gl.CompanyIndex]; model_loop++) {
                if (gl.Plane[gl.CompanyIndex, model_loop].model == gl.SelectedModelIndex) {
                    planeArray[total_item_num] = model_loop;
                    total_item_num++;
                }
            }
        }
        gl.PlaneListSortBy = gl.SavePlaneListSortBy;
        gl.PlaneListSortUp = gl.SavePlaneListSortUp;
    }

    /// <summary>
    /// Tapping the active tab flips the direction; tapping another tab switches the key and keeps
    /// the current direction. The new ranks go straight to the scroll view and the tabs are
    /// redrawn.
    /// </summary>
    public void SortItem(int tag)
    {
        gl.PlaySound_SortingButton();
        if (gl.PlaneListSortBy == tag) {
            gl.PlaneListSortUp = !gl.PlaneListSortUp;
        }
        gl.PlaneListSortBy = tag;
        scrollView.SetItemOrder(GetOrder(gl.PlaneListSortBy));
        UpdateView();
    }
    
    /// <summary>
    /// Opens the plane detail view for the tapped cell, but only before the turn ends and for
    /// company index 0; otherwise only the sound plays. It first saves the cell index and scroll
    /// offset so a later return with SetView can restore them, then replaces this view.
    /// </summary>
    public void TabList(int unit_idx)
    {
        gl.PlaySound_OpeningPage();
        int tapped_unit_idx = unit_idx;
        if (gl.IsEndTurn == false && gl.CompanyIndex == 0) {
            gl.IsPlaneDetailFromSelectPlanes = false;
            gl.SavePlaneListDetailStartIndex = tapped_unit_idx;
            gl.SavePlaneListDetailScrollOffSet = scrollView.rectTrScrollLayer.localPosition;
            // unit_idx is a list position, so it is mapped through planeArray to the plane index.
            gl.SelectedPlaneIndex = planeArray[tapped_unit_idx];

            Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC"));
            g.plane_list_detail_vc = null;
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Sets gl.SelectedPlaneIndex to the first plane in gl.Plane that passes the all-view
    /// passenger/cargo filter (in all view) or has the selected model; if none matches it is left
    /// unchanged.
    /// </summary>
    void GetPlaneIndex()
    {
        for (int model_loop = 0; model_loop < gl.PlaneNum[gl.CompanyIndex]; model_loop++) {
            if ((gl.IsAllPlaneDetail && ((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, model_loop].model].classnum > 0 && gl.IsCargo == GameConstants.Passenger) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, model_loop].model].classnum == 0 && gl.IsCargo == GameConstants.Cargo))) || gl.Plane[gl.CompanyIndex, model_loop].model == gl.SelectedModelIndex) {
                gl.SelectedPlaneIndex = model_loop;
                break;
            }
        }
    }

    /// <summary>
    /// Returns one rank per list position, rank 0 being the first row, and leaves the same ranks in
    /// gl.ItemOrder. Most keys rank by pairwise counting: for every pair i &lt; j the item that
    /// should come later gets +1, so each rank is the number of items placed before it. A tie adds
    /// to the later item, so equal values keep list order.
    /// </summary>
    int[] GetOrder(int sort_by)
    {
        for (int model_loop = 0; model_loop < total_item_num; model_loop++) {
            gl.ItemOrder[model_loop] = 0;
        }

        // Key 0 keeps gl.Plane order.
        if (sort_by == 0) {
            for (int unit_no = 0; unit_no < total_item_num; unit_no++) {
                gl.ItemOrder[unit_no] = unit_no;
            }
        } else if (sort_by == 1) {
            // Key 1 sorts by model name; in model view every name is the same, so index order is
            // used.
            if (gl.IsAllPlaneDetail == false) {
                for (int unit_no = 0; unit_no < total_item_num; unit_no++) {
                    gl.ItemOrder[unit_no] = unit_no;
                }
            } else {
                for (int unit_no = 0; unit_no < total_item_num - 1; unit_no++) {
                    for (int next_unit_no = unit_no + 1; next_unit_no < total_item_num; next_unit_no++) {
                        int plane_model1_idx = gl.Plane[gl.CompanyIndex, planeArray[unit_no]].model;
                        int plane_model2_idx = gl.Plane[gl.CompanyIndex, planeArray[next_unit_no]].model;
                        if ((gl.PlaneInfo[plane_model1_idx].classnum > 0 && gl.PlaneInfo[plane_model2_idx].classnum > 0 && gl.IsCargo == GameConstants.Passenger) || (gl.PlaneInfo[plane_model1_idx].classnum == 0 && gl.PlaneInfo[plane_model2_idx].classnum == 0 && gl.IsCargo == GameConstants.Cargo)) {
                            // The name that compares smaller ordinally comes first. Example: names
                            // B, A, C give ranks 1, 0, 2.
                            if (string.CompareOrdinal(gl.PlaneInfo[plane_model1_idx].name, gl.PlaneInfo[plane_model2_idx].name) > 0) {
                                gl.ItemOrder[unit_no]++;
                            } else {
                                gl.ItemOrder[next_unit_no]++;
                            }
                        }
                    }
                }
            }
        } else if (sort_by == 2) {
            // Key 2 groups planes: first ordered ones, then ones for sale, then unassigned ones,
            // each group numbered in list order. Planes with a route then all start at the next
            // free number and are ranked among themselves below.
            int order_value = 0;
            for (int unit_no = 0; unit_no < total_item_num; unit_no++) {
                if (gl.Plane[gl.CompanyIndex, planeArray[unit_no]].order_status > 0) {
                    gl.ItemOrder[unit_no] = order_value;
                    order_value++;
                }
            }
            for (int unit_no = 0; unit_no < total_item_num; unit_no++) {
                if (gl.Plane[gl.CompanyIndex, planeArray[unit_no]].order_status < 0) {
                    gl.ItemOrder[unit_no] = order_value;
                    order_value++;
                }
            }
            for (int unit_no = 0; unit_no < total_item_num; unit_no++) {
                if (gl.Plane[gl.CompanyIndex, planeArray[unit_no]].route_idx == -1 && gl.Plane[gl.CompanyIndex, planeArray[unit_no]].order_status == 0) {
                    gl.ItemOrder[unit_no] = order_value;
                    order_value++;
                }
            }
            for (int unit_no = 0; unit_no < total_item_num; unit_no++) {
                if (gl.Plane[gl.CompanyIndex, planeArray[unit_no]].route_idx > 0) {
                    gl.ItemOrder[unit_no] = order_value;
                }
            }
            // Route array indexes of later planes are looked up once, during the first outer pass
            // that starts from a plane with a route, and reused by every later pass, which only
            // visits higher positions.
            int[] each_route_array_idx = new int[6000];
            int route_cached = 0;
            for (int unit_no = 0; unit_no < total_item_num - 1; unit_no++) {
                int route_arr_idx = gl.getRouteArrayIndex(gl.Plane[gl.CompanyIndex, planeArray[unit_no]].route_idx);
                int start_city = gl.Route[gl.CompanyIndex, route_arr_idx].city[0];
                int end_city = gl.Route[gl.CompanyIndex, route_arr_idx].city[1];
                if (gl.Plane[gl.CompanyIndex, planeArray[unit_no]].route_idx > 0) {
                    for (int next_unit_no = unit_no + 1; next_unit_no < total_item_num; next_unit_no++) {
                        if (gl.Plane[gl.CompanyIndex, planeArray[next_unit_no]].route_idx > 0) {
                            if (route_cached == 0) {
                                each_route_array_idx[next_unit_no] = gl.getRouteArrayIndex(gl.Plane[gl.CompanyIndex, planeArray[next_unit_no]].route_idx);
                            }
                            int next_start_city = gl.Route[gl.CompanyIndex, each_route_array_idx[next_unit_no]].city[0];
                            int next_end_city = gl.Route[gl.CompanyIndex, each_route_array_idx[next_unit_no]].city[1];
                            // Routes are compared by start city name, then by end city name; a tie
                            // on both adds to the later plane.
                            if (string.CompareOrdinal(gl.City[start_city].name, gl.City[next_start_city].name) > 0) {
                                gl.ItemOrder[unit_no] += 1;
                            } else if (string.CompareOrdinal(gl.City[start_city].name, gl.City[next_start_city].name) < 0) {
                                gl.ItemOrder[next_unit_no] += 1;
                            } else if (string.CompareOrdinal(gl.City[end_city].name, gl.City[next_end_city].name) > 0) {
                                gl.ItemOrder[unit_no] += 1;
                            } else {
                                gl.ItemOrder[next_unit_no] += 1;
                            }
                        }
                    }
                    route_cached = 1;
                }
            }
        } else if (sort_by == 3) {
            // Key 3: larger flight range first. Example: ranges 500, 800, 300 give ranks 1, 0, 2.
            for (int unit_no = 0; unit_no < total_item_num - 1; unit_no++) {
                for (int next_unit_no = unit_no + 1; next_unit_no < total_item_num; next_unit_no++) {
                    if (gl.Plane[gl.CompanyIndex, planeArray[unit_no]].flight_range < gl.Plane[gl.CompanyIndex, planeArray[next_unit_no]].flight_range) {
                        gl.ItemOrder[unit_no]++;
                    } else {
                        gl.ItemOrder[next_unit_no]++;
                    }
                }
            }
        } else if (sort_by == 4) {
            // Key 4: most lifetime_left first.
            for (int unit_no = 0; unit_no < total_item_num - 1; unit_no++) {
                for (int next_unit_no = unit_no + 1; next_unit_no < total_item_num; next_unit_no++) {
                    if (gl.Plane[gl.CompanyIndex, planeArray[unit_no]].lifetime_left < gl.Plane[gl.CompanyIndex, planeArray[next_unit_no]].lifetime_left) {
                        gl.ItemOrder[unit_no]++;
                    } else {
                        gl.ItemOrder[next_unit_no]++;
                    }
                }
            }
        } else if (sort_by == 5) {
            // Key 5: highest value first.
            for (int unit_no = 0; unit_no < total_item_num - 1; unit_no++) {
                for (int next_unit_no = unit_no + 1; next_unit_no < total_item_num; next_unit_no++) {
                    if (gl.Plane[gl.CompanyIndex, planeArray[unit_no]].value < gl.Plane[gl.CompanyIndex, planeArray[next_unit_no]].value) {
                        gl.ItemOrder[unit_no]++;
                    } else {
                        gl.ItemOrder[next_unit_no]++;
                    }
                }
            }
        } else if (sort_by == 6) {
            // Key 6: highest satisfaction first.
            for (int unit_no = 0; unit_no < total_item_num - 1; unit_no++) {
                for (int next_unit_no = unit_no + 1; next_unit_no < total_item_num; next_unit_no++) {
                    if (gl.Plane[gl.CompanyIndex, planeArray[unit_no]].satisfaction < gl.Plane[gl.CompanyIndex, planeArray[next_unit_no]].satisfaction) {
                        gl.ItemOrder[unit_no]++;
                    } else {
                        gl.ItemOrder[next_unit_no]++;
                    }
                }
            }
        }
     
        // The ascending flag reverses the ranks: rank r becomes n - r - 1, so ranks 1, 0, 2 become
        // 1, 2, 0.
        if (gl.PlaneListSortUp) {
            for (int unit_no = 0; unit_no < total_item_num; unit_no++) {
                gl.ItemOrder[unit_no] = total_item_num - gl.ItemOrder[unit_no] - 1;
            }
        }
        // A new array of exactly total_item_num entries is returned, so later writes to
        // gl.ItemOrder do not change what the scroll view received.
        int[] retVal = new int[total_item_num];
        for (int unit_no = 0; unit_no < total_item_num; unit_no++) {
            retVal[unit_no] = gl.ItemOrder[unit_no];
        }
        // Saved so InitData can restore this key and direction the next time the view opens.
        gl.SavePlaneListSortBy = gl.PlaneListSortBy;
        gl.SavePlaneListSortUp = gl.PlaneListSortUp;

        return retVal;
    }

    /// <summary>
    /// Computes, for one plane of the current company, the renovation cost and the satisfaction
    /// value it is given once renovation is confirmed. Both come from its seats, pitch, seat kind
    /// and add-ons, its model and its remaining lifetime. The results go into renovation_cost and
    /// plane_satisfaction rather than a return value.
    /// </summary>
    void CalcPlanePriceSatisfaction(int plane_idx)
    {
        int plane_price = 0, refurbishment = 0;
        float satisfaction_pitch = 0, satisfaction_detail = 0, satisfaction_preference = 0;
        int[] per_class_seat_num = new int[Global.MAX_CLASS];
        int[] per_class_seat_pitch = new int[Global.MAX_CLASS];
        int[] per_class_seat_kind = new int[Global.MAX_CLASS];
        int[,] per_class_seat_add_on = new int[Global.MAX_CLASS, Global.MAX_SEAT_ADD_ON];
        float[] pitch_ratio = new float[Global.MAX_CLASS];
        // Per-seat add-on prices, one row per class and one column per add-on slot.
        float[,] add_on_price = new float[Global.MAX_CLASS, Global.MAX_SEAT_ADD_ON] { { 1.0f, 0.3f, 1.6f, 2.4f }, { 1.4f, 0.3f, 2.4f, 2.4f }, { 1.8f, 0.3f, 3.6f, 2.4f } };

        for (int class_loop = 0; class_loop < Global.MAX_CLASS; class_loop++) {
            per_class_seat_num[class_loop] = gl.Plane[gl.CompanyIndex, plane_idx].seat_num[class_loop];
            per_class_seat_pitch[class_loop] = gl.Plane[gl.CompanyIndex, plane_idx].seat_pitch[class_loop];
        }

        for (int class_loop = 0; class_loop < Global.MAX_CLASS; class_loop++) {
            // seat_classify packs the seat kind into its lowest three bits and the add-on flags
            // above them: 8 sets add-on 0, 16 add-on 1, 32 add-on 2, and 64 or more add-on 3.
            // Example: 45 = 32 + 8 + 5 gives kind 5 with add-ons 0 and 2.
            per_class_seat_kind[class_loop] = gl.Plane[gl.CompanyIndex, plane_idx].seat_classify[class_loop] % 8;
            per_class_seat_add_on[class_loop, 3] = gl.Plane[gl.CompanyIndex, plane_idx].seat_classify[class_loop] / 64;
            per_class_seat_add_on[class_loop, 2] = (gl.Plane[gl.CompanyIndex, plane_idx].seat_classify[class_loop] % 64) / 32;
            per_class_seat_add_on[class_loop, 1] = ((gl.Plane[gl.CompanyIndex, plane_idx].seat_classify[class_loop] % 64) % 32) / 16;
            per_class_seat_add_on[class_loop, 0] = (((gl.Plane[gl.CompanyIndex, plane_idx].seat_classify[class_loop] % 64) % 32) % 16) / 8;
        }

        for (int class_loop = 0; class_loop < Global.MAX_CLASS; class_loop++) {
            // Share of the payload taken by each class, scaled by SeatRatio and by how far its
            // pitch exceeds the minimum; it weights the pitch satisfaction below.
            pitch_ratio[class_loop] = (float)per_class_seat_num[class_loop] * gl.SeatRatio[class_loop] * ((float)per_class_seat_pitch[class_loop] / (float)gl.MinSeatPitch[class_loop]) / (float)gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].max_payload;
        }
        // Single-class models give the whole weight to class 0, and two-class models drop class 2.
        if (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].classnum == 1) {
            pitch_ratio[0] = 1.0f;
            pitch_ratio[1] = pitch_ratio[2] = 0.0f;
        } else if (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].classnum == 2) {
            pitch_ratio[2] = 0.0f;
        }

        // Base refurbishment is a tenth of the model price minus its max payload. Both
        // refurbishment and plane_price then add each class's seat cost, raised 40 % per seat kind
        // step, and the add-on prices. Example: 100 seats at seat price 10 with kind 2 add 100 ×
        // 10 × 1.8 = 1800.
        refurbishment = (int)((float)gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].price * 0.1f) - gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].max_payload;
        for (int class_loop = 0; class_loop < Global.MAX_CLASS; class_loop++) {
            refurbishment += (int)((float)per_class_seat_num[class_loop] * (float)gl.SeatPrice[class_loop] * ((float)per_class_seat_kind[class_loop] * 0.4f + 1.0f));
            plane_price += (int)((float)per_class_seat_num[class_loop] * (float)gl.SeatPrice[class_loop] * ((float)per_class_seat_kind[class_loop] * 0.4f + 1.0f));
        }
        for (int class_loop = 0; class_loop < Global.MAX_CLASS; class_loop++) {
            for (int opt_loop = 0; opt_loop < Global.MAX_SEAT_ADD_ON; opt_loop++) {
                refurbishment += (int)((float)gl.Plane[gl.CompanyIndex, plane_idx].seat_num[class_loop] * (float)per_class_seat_add_on[class_loop, opt_loop] * add_on_price[class_loop, opt_loop]);
                plane_price += (int)((float)gl.Plane[gl.CompanyIndex, plane_idx].seat_num[class_loop] * (float)per_class_seat_add_on[class_loop, opt_loop] * add_on_price[class_loop, opt_loop]);
            }
        }

        // The preference score shrinks as turns pass: at turn 0 it is preference × 25, at turn 120
        // preference × 20.
        satisfaction_preference = (float)gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].preference * 1000.0f / ((float)gl.TurnNum / 12.0f + 40.0f);

        // Each class adds 1000 × weight × (pitch / min pitch - 1.2), so a class at 1.2 times
        // minimum pitch adds nothing and one below that lowers the score; the trailing 1 is added
        // once.
        satisfaction_pitch = ((float)per_class_seat_pitch[0] / (float)gl.MinSeatPitch[0] - 1.2f) * 1000.0f * pitch_ratio[0] + ((float)per_class_seat_pitch[1] / (float)gl.MinSeatPitch[1] - 1.2f) * 1000.0f * pitch_ratio[1] + ((float)per_class_seat_pitch[2] / (float)gl.MinSeatPitch[2] - 1.2f) * 1000.0f * pitch_ratio[2] + 1f;
        // Seat and add-on spending relative to the model price: spending 10 % of the price adds
        // 500.
        satisfaction_detail = (float)plane_price / (float)gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].price * 5000.0f;

        // The lifetime factor is clamped to 0.85..1.0: lifetime_left 2160 or more gives 1.0, 1800
        // or less gives 0.85, and 1920 gives 0.9.
        float lifetime_factor= ((float)gl.Plane[0, plane_idx].lifetime_left + 240.0f) / 2400.0f;

        if (lifetime_factor > 1.0f) {
            lifetime_factor = 1.0f;
        } else if (lifetime_factor < 0.85f) {
            lifetime_factor = 0.85f;
        }
        plane_satisfaction = (satisfaction_preference + satisfaction_pitch + satisfaction_detail) * lifetime_factor;

        // Planes with more lifetime left than RenovationLatelyPlaneLifeTime pay 40 % of the cost.
        if (gl.Plane[0, plane_idx].lifetime_left > GameConstants.RenovationLatelyPlaneLifeTime) {
            refurbishment = (int)(refurbishment * 0.4f);
        }
        renovation_cost = refurbishment;
    }

    /// <summary>
    /// Asks for confirmation first; a yes arrives in closeMessageYes with index 119.
    /// </summary>
    public void RenovationAll()
    {
        showMessageBox(3, 119);
    }

    /// <summary>
    /// Returns to the plane list, restores that list's scroll position and removes this view.
    /// </summary>
    public void Back()
    {
        gl.PlaySound_BackButton();
        GameObject prefab = Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneListVC"));
        PlaneList vc = prefab.GetComponent<PlaneList>();
        vc.SetScrollViewPos();
        g.plane_list_detail_vc = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// Toggles the sort tooltips and pushes each label right until it starts at least 20 units past
    /// the end of the one before it. Example: a label at x 100 with text width 80 puts the next one
    /// at x 200 or further. Labels only ever move right, so once spaced they stay put on later
    /// toggles.
    /// </summary>
    public void Help()
    {
        gl.PlaySound_HelpButton();
        tooltip = tooltip ? false : true;
        groupTooltip.SetActive(tooltip);
        for (int loop = 1; loop < 7; loop++) {
            if (imageTooltip[loop].GetComponent<RectTransform>().localPosition.x < (imageTooltip[loop - 1].GetComponent<RectTransform>().localPosition.x + imageTooltip[loop - 1].GetComponent<Text>().preferredWidth + 20f)) {
                imageTooltip[loop].GetComponent<RectTransform>().localPosition = new Vector3(imageTooltip[loop - 1].GetComponent<RectTransform>().localPosition.x + imageTooltip[loop - 1].GetComponent<Text>().preferredWidth + 20f, imageTooltip[loop].GetComponent<RectTransform>().localPosition.y, imageTooltip[loop].GetComponent<RectTransform>().localPosition.z);
            }
        }
    }

    /// <summary>
    /// Closes the view without opening another, and clears the alarm flag so a later open shows the
    /// back button again.
    /// </summary>
    public void Close()
    {
        gl.PlaySound_ClosingPage();
        gl.IsPlaneListDetailFromAlarm = false;
        g.plane_list_detail_vc = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// Runs after the renovation settings are confirmed. A plane qualifies when its order_status is
    /// 0 (neither ordered nor for sale), it passes gl.checkRenovationPlane and, in model view, it
    /// has the selected model. If none qualifies, message 120 is shown. In all view the summed cost
    /// is shown for confirmation (index 121); in model view the seat configuration screen opens
    /// instead, seeded with the first plane of that model.
    /// </summary>
    public void OKFromSetRenovation()
    {
        bool need_renovation = false;
        total_renovation_price = 0;
        // This first pass only checks that at least one qualifying plane exists.
        for (int loop = 0; loop < gl.PlaneNum[0]; loop++) {
            if (gl.SelectedModelIndex == -1) {
                if (gl.Plane[gl.CompanyIndex, loop].order_status == 0 && gl.checkRenovationPlane(loop)) {
                    need_renovation = true;
                    break;
                }
            } else {
                if (gl.Plane[gl.CompanyIndex, loop].model == gl.SelectedModelIndex && gl.Plane[gl.CompanyIndex, loop].order_status == 0 && gl.checkRenovationPlane(loop)) {
                    need_renovation = true;
                    break;
                }
            }
        }

        if (need_renovation) {
            for (int loop = 0; loop < gl.PlaneNum[0]; loop++) {
                if (gl.SelectedModelIndex == -1) {
                    if (gl.Plane[gl.CompanyIndex, loop].order_status == 0 && gl.checkRenovationPlane(loop)) {
                        CalcPlanePriceSatisfaction(loop);
                        total_renovation_price += renovation_cost;
                    }
                } else {
                    if (gl.Plane[gl.CompanyIndex, loop].model == gl.SelectedModelIndex && gl.Plane[gl.CompanyIndex, loop].order_status == 0 && gl.checkRenovationPlane(loop)) {
                        CalcPlanePriceSatisfaction(loop);
                        total_renovation_price += renovation_cost;
                    }
                }
            }
            if (gl.SelectedModelIndex == -1) {
                string message_text = "Total Cost: $" + Currency.currency(total_renovation_price);
                showMessageBox(3, 121, message_text, false);
            } else {
                // The seat configuration screen receives the listed plane count, the renovation
                // mode and the chosen plane's seat layout through gl.
                gl.OrderMaxNum = total_item_num;
                GetPlaneIndex();
                gl.IsRenovation = true;
                gl.IsSelectSeatFromPlaneDetail = false;
                gl.BuyPlaneIdx = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model;
                for (int i = 0; i < Global.MAX_CLASS; i++) {
                    gl.BuyPlaneSeatNum[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_num[i];
                    gl.BuyPlanePitch[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_pitch[i];
                    gl.BuyPlaneSeat[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_classify[i];
                }

                // Same bit layout as in CalcPlanePriceSatisfaction, unpacked into the seat type
                // and four on/off add-on flags.
                for (int class_loop = 0; class_loop < Global.MAX_CLASS; class_loop++) {
                    gl.BuyPlaneSeatType[class_loop] = gl.BuyPlaneSeat[class_loop] % 8;
                    gl.BuyPlaneSeatOption[class_loop, 3] = gl.BuyPlaneSeat[class_loop] / 64 == 0 ? false : true;
                    gl.BuyPlaneSeatOption[class_loop, 2] = (gl.BuyPlaneSeat[class_loop] % 64) / 32 == 0 ? false : true;
                    gl.BuyPlaneSeatOption[class_loop, 1] = ((gl.BuyPlaneSeat[class_loop] % 64) % 32) / 16 == 0 ? false : true;
                    gl.BuyPlaneSeatOption[class_loop, 0] = (((gl.BuyPlaneSeat[class_loop] % 64) % 32) % 16) / 8 == 0 ? false : true;
                }

                gl.PlaySound_OpeningPage();
                Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/SeatConfigurationVC"));
                g.plane_list_detail_vc = null;
                Destroy(gameObject);
            }
        } else {
            showMessageBox(1, 120);
        }
    }

    /// <summary>
    /// Must be called before Init's wait ends for the saved scroll position to be restored.
    /// </summary>
    public void SetView()
    {
        is_set_view = true;
    }

    /// <summary>
    /// Puts the scroll layer back at the offset TabList saved, with z set to 0.
    /// </summary>
    void SetScrollViewPos()
    {
        scrollView.rectTrScrollLayer.localPosition = new Vector3(gl.SavePlaneListDetailScrollOffSet.x, gl.SavePlaneListDetailScrollOffSet.y, 0);
        touched_idx = gl.SavePlaneListDetailStartIndex;
    }

    /// <summary>
    /// Resets all six tabs, then highlights the active one and picks the payload icon by the cargo
    /// flag.
    /// </summary>
    public void UpdateView()
    {
        for (int loop = 0; loop < 6; loop++) {
            buttonSort[loop].image.sprite = spriteTab[0];
        }
        if (gl.PlaneListSortBy > 0) {
            buttonSort[gl.PlaneListSortBy - 1].image.sprite = spriteTab[1];
        }
        buttonPayload.transform.Find("Image").GetComponent<Image>().sprite = spritePayload[gl.IsCargo];
    }

    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);
        // 119: the user agreed to bulk renovation; renovation mode is set and the settings view
        // opens, receiving this object through SetView.
        if (message_index == 119) {
            gl.IsRenovation = true;
            GameObject prefab = Instantiate(Resources.Load<GameObject>("SubView/PlaneList/SetRenovationVC"));
            GameObject vc = prefab.transform.Find("SetRenovation").gameObject;
            vc.SendMessage("SetView", gameObject, SendMessageOptions.DontRequireReceiver);
        } else if (message_index == 121) {
            string param = string.Format("{0}` {1}` {2}` {3}` {4}` {5}` {6}` {7}` {8}", Global.GetRequestID(), gl.SelectedModelIndex, gl.SetRenovationMinSatisfaction * 10, gl.SetRenovationMaxSatisfaction * 10, gl.SetRenovationMinLifetime, gl.SetRenovationMaxLifetime, total_renovation_price,  gl.UserID, gl.Passwd);
            RequestToServer("plane/renovate_plane_multi_1.php", param, (int)REQUEST.RENOVATE_PLANE_MULTI, 1);
        }
    }

    /// <summary>
    /// Only the bulk renovation reply is handled here. On success the same qualifying planes are
    /// recomputed and updated locally: new satisfaction, half the cost added to value, and the
    /// current turn as renovated_turn. Cash then drops by the total computed before the request,
    /// and the list is redrawn.
    /// </summary>
    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.RENOVATE_PLANE_MULTI) {
            if (content.Equals("renovate_multi_ok")) {
                if (gl.SelectedModelIndex == -1) {
                    for (int loop = 0; loop < gl.PlaneNum[0]; loop++) {
                        if (gl.Plane[0, loop].order_status == 0 && gl.checkRenovationPlane(loop)) {
                            CalcPlanePriceSatisfaction(loop);
                            Debug.Log("plane_satisfaction = " + plane_satisfaction);
                            gl.Plane[0, loop].satisfaction = (int)plane_satisfaction;
                            gl.Plane[0, loop].value += renovation_cost / 2;
                            gl.Plane[0, loop].renovated_turn = gl.TurnNum;
                        }
                    }
                } else {
                    for (int loop = 0; loop < gl.PlaneNum[0]; loop++) {
                        if (gl.Plane[0, loop].model == gl.SelectedModelIndex && gl.Plane[0, loop].order_status == 0 && gl.checkRenovationPlane(loop)) {
                            CalcPlanePriceSatisfaction(loop);
                            gl.Plane[0, loop].satisfaction = (int)plane_satisfaction;
                            gl.Plane[0, loop].value += renovation_cost / 2;
                            gl.Plane[0, loop].renovated_turn = gl.TurnNum;
                        }
                    }
                }

                gl.CompanyCash -= total_renovation_price;
                showDelayMessageBox(1, 163);

                UpdateView();
                scrollView.UpdateScrollView();

                UpdateMoneyView();
            } else {
                // Any reply other than the success text is shown as a network error.
                showNetworkErrorMessage(content);
            }
        }
    }
}
