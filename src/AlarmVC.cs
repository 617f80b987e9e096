/*
 * Shows the player's alarms and announcements in two tabs, each backed by a ScrollViewController.
 * Start sets the localized labels, then DelayInit builds alarm_list and notice_list from gl
 * through InitData, initializes both scroll views and picks the starting tab. GetOrder sorts the
 * active tab's list in place, newest first, and returns an identity order, so a row's position is
 * also its index into that list; goAlarm and deleteAlarm depend on this. A deletion is sent to the
 * server and changes the local lists only in ResponseFromServer, which also keeps each alarm's src
 * pointing into gl.Alarm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Etc.Classes.Date;
using UnityEngine;
using UnityEngine.UI;

public class AlarmVC : NetworkObject {

    /// <summary>
    /// Request ids passed to RequestToServer and matched in ResponseFromServer; removeAll passes
    /// the literal 0, which equals REMOVE_ALARM.
    /// </summary>
    private enum REQUEST {
        REMOVE_ALARM=0
    }

    // LangMgr
    private Etc.Classes.Lang.Lang lang_mgr;
    // UI
    public RectTransform frame;
    public Text alarmvcTitle;
    public Text alarmvcAlarmTab;
    public Text alarmvcNoticeTab;
    public Text alarmvcNoAlarm;

    /// <summary>
    /// Built by InitData and sorted in place by GetOrder; row positions reported by scrollViewAlarm
    /// index this list directly.
    /// </summary>
    public List<alarm_unit> alarm_list;
    public List<notice_unit> notice_list;
    
    public GameObject frameAlarm;
    public GameObject frameNotice;
    public Button[] tabBtn;
    public Image[] tabNewMark;
    public Text[] noMsg;
    public ScrollViewController scrollViewAlarm;
    public ScrollViewController scrollViewNotice;
    
    /// <summary>
    /// -1 means no tab, 0 the alarm tab and 1 the notice tab. GetOrder reads it to choose which
    /// list to sort, so DelayInit sets it briefly before each scroll view Init.
    /// </summary>
    private int now_tab = -1;
    /// <summary>
    /// Set at the end of DelayInit so that the first SelectTab call plays no click sound.
    /// </summary>
    private bool is_init = false;

    /// <summary>
    /// Index into alarm_list of the alarm being deleted, or -1 when every alarm is being removed;
    /// ResponseFromServer reads it back.
    /// </summary>
    private int selected_alarm;
    private Vector2 on_tab_size;
    private Vector2 off_tab_size;
    private Color off_icon_color = new Color(0.6f, 0.6f, 0.6f, 1f);
    private Color half_color = new Color(1f, 1f, 1f, 0.5f);
    private Color full_color = new Color(1f, 1f, 1f, 1f);

    private int alarm_item_num;
    private int notice_item_num;

    private Coroutine co_focus;
    private float delta_x;


    /// <summary>
    /// One displayed alarm. idx holds the message kind (the gl.Alarm msg_index), not an id; msg is
    /// the formatted text.
    /// </summary>
    public class alarm_unit {
        public int idx;
        // Position of this alarm in gl.Alarm.
        public int src;
        public string msg;
        /// <summary>
        /// Year times 100 plus month, built from the alarm's turn; GetOrder sorts by it, and alarms
        /// from the same month compare equal.
        /// </summary>
        public int date;
    }


    /// <summary>
    /// time is compared as a number by GetOrder and decoded into a date by NoticeItem.
    /// </summary>
    public class notice_unit {
        public long time;
        public string title;
        public string msg;
    }


    /// <summary>
    /// Button handler: plays the click sound, then opens the screen for the alarm at list position
    /// idx.
    /// </summary>
    public void OnGoAlarm(int idx) {
        gl.PlaySound_ClickButton();

        goAlarm(idx);
    }
    

    /// <summary>
    /// Switches on the message kind of the displayed alarm. The arguments are read from gl.Alarm
    /// at the position stored in that alarm.
    /// </summary>
    public void goAlarm(int idx) {

        // Kinds 2, 7, 8, 10 and 12 open a related screen; any other kind only writes a log line.
        switch (alarm_list[idx].idx) {
            case 2:
                // 기종 (실시간 운행)
                gl.SelectedModelIndex = gl.Alarm[alarm_list[idx].src].arg[0];
                gl.SavePlaneListSortBy = 4;
                gl.SavePlaneListSortUp = true;
                gl.IsPlaneListDetailFromAlarm = true;
                gl.IsPlaneDetailFromSelectPlanes = false;
                gl.IsAllPlaneDetail = false;
                Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneListDetailVC"));
                break;
            case 7:
                // 공항 (부족한 카운터 등록)
                Debug.Log("인덱스 " + idx + "번, 공항 카운터 부족");
                g.game_main_vc.updateInstantButton();

                // arg[0] is a city index and arg[1] an airport within that city, the same pair
                // InitData uses to name the airport for kinds 7 and 8.
                gl.SelectedCityforAirport = gl.Alarm[alarm_list[idx].src].arg[0];
                gl.SelectedAirportforAirport = gl.Alarm[alarm_list[idx].src].arg[1];
                gl.IsAirportView = true;

                // Hands this view to the main scene before LoadAirportScene switches to the
                // airport scene with that airport's background.
                SceneLoader.GameMainScene.SetGameMainObject(gameObject);

                SceneLoader.LoadAirportScene(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].background_img, SubviewType.Alarm);
                break;
            case 8:
                // 공항 (부족한 사무실 등록)
                Debug.Log("인덱스 " + idx + "번, 공항 오피스 부족");
                g.game_main_vc.updateInstantButton();

                gl.SelectedCityforAirport = gl.Alarm[alarm_list[idx].src].arg[0];
                gl.SelectedAirportforAirport = gl.Alarm[alarm_list[idx].src].arg[1];
                gl.IsAirportView = true;

                SceneLoader.GameMainScene.SetGameMainObject(gameObject);

                SceneLoader.LoadAirportScene(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].background_img, SubviewType.Alarm);
                break;
            case 10:
                // 인력 (직원 급여 불만족)
                Debug.Log("인덱스 " + idx + "번, 급여 불만족");
                Instantiate(Resources.Load<GameObject>("SubView/Investment/CompanyManagementVC"));
                break;
            case 12:
                // 유류 모두 소진
                Debug.Log("인덱스 " + idx + "번, 유류 모두 소진");
                Instantiate(Resources.Load<GameObject>("SubView/Investment/FuelTradeVC"));
                break;
            default:
                Debug.Log("미적용");
                break;
        }

    }


    /// <summary>
    /// Button handler: plays the click sound, then asks the server to remove the alarm at list
    /// position idx.
    /// </summary>
    public void OnDeleteAlarm(int idx) {
        gl.PlaySound_ClickButton();

        deleteAlarm(idx);
    }
    

    /// <summary>
    /// Sends the removal request only; alarm_list and gl.Alarm change after the server answers with
    /// remove_alarm_ok.
    /// </summary>
    public void deleteAlarm(int idx) {
        
        Debug.Log("Alarm Delete " + idx);

        selected_alarm = idx;
        // Fields are separated by a backtick and a space. The first field is the picked alarm's id
        // taken from gl.Alarm, not a list position.
        string sendMsg = gl.Alarm[alarm_list[selected_alarm].src].idx.ToString() + "` " + gl.UserID + "` " + gl.Passwd;
        RequestToServer("info/remove_alarm.php", sendMsg, (int)REQUEST.REMOVE_ALARM, 1);

    }


    /// <summary>
    /// Asks for confirmation with message box 53; closeMessageYes calls removeAll when the player
    /// agrees.
    /// </summary>
    public void OnRemoveAll() {
        showMessageBox(3, 53);
    }


    public void removeAll() {

        // -1 tells ResponseFromServer to clear every alarm, and the same -1 is sent as the id
        // field.
        selected_alarm = -1;
        string sendMsg = "-1` " + gl.UserID + "` " + gl.Passwd;
        RequestToServer("info/remove_alarm.php", sendMsg, 0, 1);

    }


    protected override void closeMessageYes(int message_index) {
        base.closeMessageYes(message_index);

        if (message_index == 53) {
            removeAll();
        }
    }


    /// <summary>
    /// Rebuilds both lists from gl; when gl is null nothing changes.
    /// </summary>
    public void InitData() {
        if (gl == null) { return; }

        // Make data.
        notice_list = new List<notice_unit>();
        // The announcement arrays in gl are parallel: entry i of the title, content and time
        // arrays forms one notice.
        notice_item_num = gl.AnnounceNum;

        int i;
        for (i = 0; i < notice_item_num; i++) {
            notice_unit notice = new notice_unit();
            notice.title = gl.AnnounceContentTitle[i];
            notice.msg = gl.AnnounceContent[i];
            notice.time = gl.AnnounceTime[i];
            notice_list.Add(notice);
        }

        // 턴 종료 중에는 운행 정보 메시지를 제거한다.
        alarm_list = new List<alarm_unit>();
        // Returning here leaves alarm_list empty and alarm_item_num unchanged, which is 0 when the
        // view is first built.
        if ( gl.IsEndTurn ) {
            return;
        }
        alarm_item_num = gl.AlarmNum;

        for (i = 0; i < alarm_item_num; i++) {
            alarm_unit alarm = new alarm_unit();
            alarm.idx = gl.Alarm[i].msg_index;
            // Records the position in gl.Alarm before any sorting, so the alarm stays linked to
            // its entry after GetOrder reorders alarm_list.
            alarm.src = i;
            // turn counts months from January 1960: turn 25 gives (1960 + 25 / 12) * 100 + (25 %
            // 12 + 1) = 1962 * 100 + 2 = 196202.
            alarm.date = (1960 + (gl.Alarm[i].turn / 12)) * 100 + (gl.Alarm[i].turn % 12 + 1);
            // Each branch fills the format string for one message kind from arg; kinds 9, 11 and
            // 18 or more match no branch and leave msg null.
            if (gl.Alarm[i].msg_index == 0 || gl.Alarm[i].msg_index == 1 || gl.Alarm[i].msg_index == 2 || gl.Alarm[i].msg_index == 3 || gl.Alarm[i].msg_index == 4
                || gl.Alarm[i].msg_index == 5 || gl.Alarm[i].msg_index == 6) {
                // Kinds 0 to 6 take one argument, the name of plane model arg[0].
                alarm.msg = string.Format(gl.AlarmContent[gl.Alarm[i].msg_index]
                                         , gl.PlaneInfo[gl.Alarm[i].arg[0]].name);
            }
            else if (gl.Alarm[i].msg_index == 7 || gl.Alarm[i].msg_index == 8) {
                // Kinds 7 and 8 take the airport, city and country names; the country comes from
                // the city's country index.
                alarm.msg = string.Format(gl.AlarmContent[gl.Alarm[i].msg_index]
                                         , gl.AirportInfo[gl.Alarm[i].arg[0], gl.Alarm[i].arg[1]].name
                                         , gl.City[gl.Alarm[i].arg[0]].name, gl.CountryName[gl.City[gl.Alarm[i].arg[0]].country]);
            }
            else if (gl.Alarm[i].msg_index == 10 || gl.Alarm[i].msg_index == 12) {
                alarm.msg = string.Format(gl.AlarmContent[gl.Alarm[i].msg_index]);
            }
            else if (gl.Alarm[i].msg_index == 13) {
                // arg[0] packs two city indices as first * 1000 + second, e.g. 12034 gives city 12
                // and city 34; arg[1] is a plane model.
                alarm.msg = string.Format(gl.AlarmContent[gl.Alarm[i].msg_index]
                                         , gl.City[gl.Alarm[i].arg[0] / 1000].name
                                         , gl.City[gl.Alarm[i].arg[0] % 1000].name
                                         , gl.PlaneInfo[gl.Alarm[i].arg[1]].name);
            }
            else if (gl.Alarm[i].msg_index == 14) {
                // Same as kind 13, plus arg[2] shown as a dollar amount formatted by
                // Currency.currencyL.
                alarm.msg = string.Format(gl.AlarmContent[gl.Alarm[i].msg_index]
                                         , gl.City[gl.Alarm[i].arg[0] / 1000].name
                                         , gl.City[gl.Alarm[i].arg[0] % 1000].name
                                         , gl.PlaneInfo[gl.Alarm[i].arg[1]].name
                                         , "$ " + Currency.currencyL(gl.Alarm[i].arg[2]));
            }
            else if (gl.Alarm[i].msg_index == 15 || gl.Alarm[i].msg_index == 16) {
                alarm.msg = string.Format(gl.AlarmContent[gl.Alarm[i].msg_index]
                                         , gl.City[gl.Alarm[i].arg[0]].name
                                         , gl.AirportInfo[gl.Alarm[i].arg[0], gl.Alarm[i].arg[1]].name);
            }
            else if (gl.Alarm[i].msg_index == 17) {

                // Searches row 0 of gl.Route for the route whose idx equals arg[0]; route_idx
                // stays -1 when none matches.
                int route_idx = -1;
                for ( int m = 0; m < gl.RouteNum[0]; m++ ) {
                    if ( gl.Route[0, m].idx == gl.Alarm[i].arg[0] ) {
                        route_idx = m;
                        break;
                    }
                }

                if (route_idx >= 0) {
                    string route_str;
                    // A route with no stop-over shows two cities; otherwise the third city is
                    // city[1] of the entry at route_idx + 1.
                    if (gl.Route[0, route_idx].stop_over == 0) {
                        route_str = string.Format("{0} - {1}"
                            , gl.City[gl.Route[0, route_idx].city[0]].name
                            , gl.City[gl.Route[0, route_idx].city[1]].name);
                    } else {
                        route_str = string.Format("{0} - {1} - {2}"
                            , gl.City[gl.Route[0, route_idx].city[0]].name
                            , gl.City[gl.Route[0, route_idx].city[1]].name
                            , gl.City[gl.Route[0, route_idx + 1].city[1]].name);
                    }

                    alarm.msg = string.Format(gl.AlarmContent[gl.Alarm[i].msg_index]
                        , gl.PlaneInfo[gl.Alarm[i].arg[1]].name
                        , gl.PlaneInfo[gl.Alarm[i].arg[2]].name
                        , route_str);
                } else {
                    // When no route matches, the alarm is still listed, with empty text.
                    alarm.msg = string.Empty;
                }
            }

            alarm_list.Add(alarm);
        }


    }


    /// <summary>
    /// Registers itself as g.alarm_vc and loads the language table for gl.Language before any data
    /// is built.
    /// </summary>
    void Start() {
        g.alarm_vc = this;

        lang_mgr = new Etc.Classes.Lang.Lang("language", "alarmvc_" + gl.Language);

        alarmvcTitle.text = lang_mgr.getString("title");
        alarmvcAlarmTab.text = lang_mgr.getString("tabalarm");
        alarmvcNoticeTab.text = lang_mgr.getString("tabnotice");
        alarmvcNoAlarm.text = lang_mgr.getString("noalarm");

        // The rest of setup runs in DelayInit, which resumes on a later frame after a 0.01 second
        // wait.
        StartCoroutine(DelayInit());
    }
    
    
    private IEnumerator DelayInit() {
        yield return new WaitForSeconds(0.01f);

        frame.anchoredPosition = new Vector2(0, -26);

        InitData();

        now_tab = 0;
        // now_tab is 0 here so GetOrder sorts alarm_list before the scroll view receives the
        // order.
        scrollViewAlarm.Init((gameObject.GetComponent<Canvas>()), (this), 12, alarm_list.Count, GetOrder());
        if (alarm_item_num == 0) { noMsg[0].gameObject.SetActive(true); }
        if (alarm_item_num == 0) {
            noMsg[0].gameObject.SetActive(true);
            tabNewMark[0].enabled = false;
        }
        else if (alarm_item_num > 0) {
            // An alarm counts as new when it was raised in the previous turn, turn == TurnNum - 1.
            bool is_new = false;
            for (int i = 0; i < alarm_item_num; i++) {
                if (gl.Alarm[i].turn == (gl.TurnNum - 1)) {
                    is_new = true;;
                }
            }
            tabNewMark[0].enabled = is_new;
        }

        now_tab = 1;
        // now_tab is 1 here so GetOrder sorts notice_list instead.
        scrollViewNotice.Init((gameObject.GetComponent<Canvas>()), (this), 12, notice_list.Count, GetOrder());

        // Reset to -1 so that SelectTab below does not return early because start_tab equals the
        // last value.
        now_tab = -1;
        // A new announcement wins over a new alarm; with neither, the notice tab opens only when
        // there are no alarms. End turn always opens notices, since SelectTab refuses tab 0 then.
        int start_tab = 0;
        if (gl.IsNewAlarm && gl.IsNewAnnounce) {
            start_tab = 1;
        } else if (gl.IsNewAlarm && !gl.IsNewAnnounce) {
            start_tab = 0;
        } else if (!gl.IsNewAlarm && gl.IsNewAnnounce) {
            start_tab = 1;
        } else if (alarm_item_num == 0) {
            start_tab = 1;
        }
        
        if (gl.IsEndTurn) {
            start_tab = 1;
        }

        SelectTab(start_tab);
        is_init = true;
    }


    void OnEnable() {
        // Registers this view's instance id with the main view while it is enabled; OnDisable
        // removes the same id.
        g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), 1);
    }


    void OnDisable() {
        g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
    }
    

    /// <summary>
    /// Sorts the current tab's list in place, newest first, and returns 0..Count-1 so the scroll
    /// view shows the list in its sorted order. A now_tab of -1 falls into the notice branch.
    /// </summary>
    int[] GetOrder() {

        int[] order;
        if(now_tab == 0) { // alarm
            //시간이 최근인 순으로 정렬
            order = new int[alarm_list.Count];
            alarm_list.Sort(delegate (alarm_unit x, alarm_unit y) {
                if (x.date > y.date) return -1;
                else if (x.date < y.date) return 1;
                else return 0;
            });
            for(int i= 0; i < order.Length; i++) {
                order[i] = i;
            }
        }else { // notice
            //시간이 최근인 순으로 정렬
            order = new int[notice_list.Count];
            notice_list.Sort(delegate (notice_unit x, notice_unit y) {
                if (x.time > y.time) return -1;
                else if (x.time < y.time) return 1;
                else return 0;
            });
            for (int i = 0; i < order.Length; i++) {
                order[i] = i;
            }
        }

        return order;
    }


    public void SelectTab(int tab_num) {

        // Does nothing when the tab is already shown, and never opens the alarm tab during end
        // turn.
        if (now_tab == tab_num) { return; }
        if (tab_num == 0 && gl.IsEndTurn) { return; }
        
        if (is_init) {
            gl.PlaySound_ClickButton();
        }

        now_tab = tab_num;

        if (now_tab == 0) { // alarm
            alarmvcTitle.text = lang_mgr.getString("tabalarm");
            frameAlarm.SetActive(true);
            frameNotice.SetActive(false);
            tabBtn[0].GetComponent<LeftSideButton>().select();
            tabBtn[1].GetComponent<LeftSideButton>().deselect();
            tabBtn[0].interactable = false;
            tabBtn[1].interactable = true;
            // Opening a tab clears its new flag in gl and re-sorts its list through GetOrder.
            gl.IsNewAlarm = false;
            scrollViewAlarm.SetItemOrder(GetOrder());
        }
        else if (now_tab == 1) { // notice
            alarmvcTitle.text = lang_mgr.getString("tabnotice");
            frameAlarm.SetActive(false);
            frameNotice.SetActive(true);
            tabBtn[0].GetComponent<LeftSideButton>().deselect();
            tabBtn[1].GetComponent<LeftSideButton>().select();
            tabBtn[0].interactable = true;
            tabBtn[1].interactable = false;
            // Stores the time of the first announcement as last seen.
            PlayerPrefs.SetString("ANNOUNCE_TIME", gl.AnnounceTime[0] + "");
            gl.IsNewAnnounce = false;
            scrollViewNotice.SetItemOrder(GetOrder());
        }
    }


    void InitView() {
        if (gl == null) { return; }

        if (notice_item_num == 0) { noMsg[1].gameObject.SetActive(true); }

        tabNewMark[0].enabled = gl.IsNewAlarm;
        tabNewMark[1].enabled = gl.IsNewAnnounce;
    }


    public void OnTips() {
        // Appends a language suffix from gl.Language: 1, 4, 5 and 6 each select their own page,
        // and every other value the English page.
        string url = "http://tips.example:8081/Tips/ato_manual_";
        if (gl.Language == 1) { url += "ko"; }
        else if (gl.Language == 4) { url += "cht"; }
        else if (gl.Language == 5) { url += "jp"; }
        else if (gl.Language == 6) { url += "chs"; }
        else { url += "en"; }
        url += ".html";

        GameObject GameManagerTag = GameObject.FindWithTag("GameManager");
        // SendMessage with DontRequireReceiver raises no error when the object has no openURL
        // method; nothing is sent when no object carries the GameManager tag.
        if (GameManagerTag != null) { GameManagerTag.SendMessage("openURL", url, SendMessageOptions.DontRequireReceiver); }
    }


    /// <summary>
    /// Refreshes the main view's instant button before this view is destroyed.
    /// </summary>
    public void OnTouchClose() {
        gl.PlaySound_ClosingPage();
        g.game_main_vc.updateInstantButton();

        Destroy(gameObject);
    }

    /// <summary>
    /// Only REMOVE_ALARM replies are handled; any reply other than remove_alarm_ok is shown as a
    /// network error and leaves the lists unchanged.
    /// </summary>
    protected override void ResponseFromServer(string content, int request_idx) {
        if (request_idx == (int)REQUEST.REMOVE_ALARM) {
            if (content.Equals("remove_alarm_ok")) {
                // -1 means every alarm was removed. Otherwise the selected alarm is removed from
                // both alarm_list and gl.Alarm.
                if(selected_alarm == -1) {
                    alarm_list.Clear();
                    alarm_item_num = 0;
                    gl.Alarm.Clear();
                    gl.AlarmNum = 0;
                } else {
                    int src = alarm_list[selected_alarm].src;
                    alarm_list.RemoveAt(selected_alarm);
                    alarm_item_num--;
                    gl.Alarm.RemoveAt(src);
                    gl.AlarmNum--;
                    // Entries after src in gl.Alarm moved down by one, so larger src values drop
                    // by one as well; e.g. removing src 3 turns src 5 into 4.
                    foreach (alarm_unit a in alarm_list) { if (a.src > src) { a.src--; } }
                }
                // Re-sorts and hands the scroll view the shorter order.
                scrollViewAlarm.SetItemOrder(GetOrder());
            } else {
                showNetworkErrorMessage(content, false);
            }
        } 
    }
}
