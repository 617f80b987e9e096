/*
 * Keeps one persistent game object that loads saved settings, picks a reachable server at startup
 * and then keeps the client clock and timed events in step with the server. Once
 * syncWithServerTime succeeds, DateTimer advances gl.CurrentTime every second. Through
 * doAtEverySecond it counts down plane deliveries and slot requests, polls for mail and asks for
 * the turn number after each turnover time. Each server call goes through RequestToServer with a
 * REQUEST value, and ResponseFromServer or ResponseErrorFromServer route the reply back by that
 * value. Requests send the user ID and password joined by a backtick and space, and replies are
 * split on the same separator with a status word as the last field. Logging out stops the timer,
 * clears game data and returns to the Title scene.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Etc.Classes.Date;
using System.Text.RegularExpressions;

using Android_API;

/// <summary>
/// Uses its NetworkObject base for RequestToServer, showMessageBox, showNetworkErrorMessage and the
/// default error handling that the overrides below fall back on.
/// </summary>
public class GameManager : NetworkObject
{
    /// <summary>
    /// Login component on this same object, fetched in Start and used for version checks and
    /// user-data loading.
    /// </summary>
    private Login login;
    private int index;
    /// <summary>
    /// Seconds after gl.NextTurnOverTime at which DateTimer first asks for the turn number. It is
    /// picked once in Start from 30 to 59, because Unity's integer Random.Range excludes its upper
    /// bound.
    /// </summary>
    private int turn_over_time_offset;
    /// <summary>
    /// Counts 1 to 119 and then 0, advancing once per DateTimer tick, so it repeats every 120
    /// seconds.
    /// </summary>
    private int mail_timer;
    /// <summary>
    /// Value of mail_timer at which mail is polled, 100 to 119, so the poll happens once in each
    /// 120-second cycle.
    /// </summary>
    private int mail_check_time_offset;
    /// <summary>
    /// Keeps a second DateTimer from starting; set when the timer starts and cleared in Exit.
    /// </summary>
    private bool is_running_timer;
    /// <summary>
    /// True from a resume until the resulting turn check finishes. It blocks repeat resume handling
    /// and tells checkTurnNumber to resync the server time.
    /// </summary>
    private bool is_back_to_foreground;

    /// <summary>
    /// Chooses which message, if any, Exit shows after returning to the Title scene.
    /// </summary>
    public enum LOGOUT_TYPE
    {
        EXIT_BUTTON,
        REMOVE_USREINFO,
        SERVER_MAINTENANCE,
        APP_UPDATE,
        DUPLICATE_LOGIN,
        SERVER_CONNECTION_FAILED,
    };

    /// <summary>
    /// Request indices passed to RequestToServer. The same value comes back to ResponseFromServer
    /// or ResponseErrorFromServer to select the handler.
    /// </summary>
    private enum REQUEST
    {
        GET_TURN_NUM,
        GET_VERSION,
        ORDER_PLANE_DONE,
        REQUEST_SLOT_DONE,
        CHECK_NEW_MAIL,
        GET_SERVER_TIME,
        CHECK_PRE_CHANNEL,
        CHECK_SERVER_0,
        CHECK_SERVER_1,
    };

    /// <summary>
    /// Static, so it counts across scene loads and tells later copies of this object that one
    /// already survives.
    /// </summary>
    private static int awake_count = 0;

    protected override void Awake()
    {
        // A copy that arrives with a newly loaded scene destroys itself before DontDestroyOnLoad
        // or the sceneLoaded subscription, so only the first instance persists. The copy's
        // OnDestroy still runs, but it removes only its own delegate and leaves the survivor
        // subscribed.
        if (awake_count > 0)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        awake_count++;

        base.Awake();

        // A saved language choice wins; the system language is the default when none has been
        // stored.
        gl.Language = PlayerPrefs.GetInt("CHECK_LANGUAGE", Global.GetSystemLanguage());

        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void Start()
    {
        // Publishes this instance to other code through g.game_mgr.
        g.game_mgr = this;

        login = GetComponent<Login>();

        Application.targetFrameRate = 30;

        gl.UserID = PlayerPrefs.GetString("CHECK_USER_ID");
        gl.Passwd = PlayerPrefs.GetString("CHECK_USER_PW");

        // The four push settings default to 1 when they were never saved.
        gl.PushSlot = PlayerPrefs.GetInt("PUSH_SLOT", 1);
        gl.PushPlane = PlayerPrefs.GetInt("PUSH_AIRPLANE", 1);
        gl.PushAirport = PlayerPrefs.GetInt("PUSH_AIRPORT", 1);
        gl.PushTurnover = PlayerPrefs.GetInt("PUSH_TURNOVER", 1);

        // systemMemorySize is in megabytes. Devices under 520 MB default to hiding other routes
        // and to cargo route mode 2, and larger devices default to showing them and to mode 0. A
        // saved value overrides either default.
        int show_other_route = 0;
        if (SystemInfo.systemMemorySize < 520)
        {
            show_other_route = PlayerPrefs.GetInt("SHOW_OTHER_ROUTE", 0);
        }
        else
        {
            show_other_route = PlayerPrefs.GetInt("SHOW_OTHER_ROUTE", 1);
        }

        if (show_other_route == 0)
        {
            gl.ShowOtherRoute = false;
        }
        else
        {
            gl.ShowOtherRoute = true;
        }

        if (SystemInfo.systemMemorySize < 520)
        {
            gl.ShowCargoRoute = PlayerPrefs.GetInt("SHOW_CARGO_ROUTE", 2);
        }
        else
        {
            gl.ShowCargoRoute = PlayerPrefs.GetInt("SHOW_CARGO_ROUTE", 0);
        }

        gl.SoundOn = PlayerPrefs.GetInt("SOUND_ON", 1);
        gl.SoundVolume = PlayerPrefs.GetFloat("SOUND_VOLUME", 1.0f);
        gl.MusicOn = PlayerPrefs.GetInt("MUSIC_ON", 1);
        gl.MusicVolume = PlayerPrefs.GetFloat("MUSIC_VOLUME", 1.0f);

        // These read 0 when nothing is saved.
        gl.DistanceUnits = PlayerPrefs.GetInt("DISTANCE_UNITS");
        gl.IncrementRoutes = PlayerPrefs.GetInt("INCREMENT_ROUTES");
        gl.CityLabelSize = PlayerPrefs.GetInt("CITY_LABEL_SIZE", 25);
        gl.ZoomSpeed = PlayerPrefs.GetFloat("ZOOM_SPEED", 0.5f);

        // Clamps the stored zoom speed into 0.2 to 0.8, so a saved 0.95 becomes 0.8 and 0.1
        // becomes 0.2.
        if (gl.ZoomSpeed < 0.2f)
        {
            gl.ZoomSpeed = 0.2f;
        }
        else if (gl.ZoomSpeed > 0.8f)
        {
            gl.ZoomSpeed = 0.8f;
        }

        gl.MapType = PlayerPrefs.GetInt("MAP_TYPE");

        // Map type 0 selects the 3D main scene; any other stored value selects the 2D one.
        if (gl.MapType == 0)
        {
            gl.GameMainSceneName = "GameMain_3D";
        }
        else
        {
            gl.GameMainSceneName = "GameMain_2D";
        }

        // Picked per session, so clients with different offsets send their requests in different
        // seconds.
        turn_over_time_offset = Random.Range(30, 60);
        mail_check_time_offset = Random.Range(100, 120);

        // Added to this persistent object at run time, so it shares the object's lifetime and is
        // among the components reached by SendMessage in updateApp.
        gameObject.AddComponent<AndroidAPIManager>();

        // First step of server selection: probes the version page as CHECK_SERVER_0. Success leads
        // to checkPreChannel, and failure leads to the fallback in ResponseErrorFromServer.
        RequestToServer("login/check_version_1.php", string.Empty, (int)REQUEST.CHECK_SERVER_0, (int)SERVER_NUMBER.SERVER1);
    }

    void OnDestroy()
    {
        // Removes the handler added in Awake so the scene manager keeps no reference to a
        // destroyed object.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnApplicationPause(bool pause)
    {
        // pause is false when the app returns to the foreground. It is handled only while a game
        // is being played, no resume is already in progress and no in-app purchase is running. The
        // flag stays set until checkTurnNumber or processTurnOver clears it, so repeated resumes
        // start only one check.
        if (!pause && gl.IsGamePlaying && !is_back_to_foreground)
        {
            if (!gl.IsInAppPurchase)
            {
                is_back_to_foreground = true;

                // Waits 1.5 seconds, then starts the chain getVersion, getTurnNum, checkTurnNumber
                // and, if no turn was missed, getServerTime.
                StartCoroutine(delayGetVersion());
            }
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SceneLoader.SetPixelDragThreshold();
    }

    /// <summary>
    /// Started only by syncWithServerTime and stopped by name in Exit. Each loop waits about one
    /// second and moves the client clock on by one second, so the clock runs locally between server
    /// updates.
    /// </summary>
    private IEnumerator DateTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);

            gl.CurrentTime = DateFunc.getTimeSince(gl.CurrentTime, 1);

            // getTimeInterval(a, b) is positive when b is later, as its use in
            // searchOrderPlaneRequestSlot shows, so diff_seconds is the offset minus the seconds
            // already past the turnover. It is 0 exactly offset seconds after the turnover and
            // then a negative multiple of 60 each minute after that. With offset 45 and turnover
            // at T, requests go out at T+45, T+105 and so on, until a reply moves
            // gl.NextTurnOverTime forward.
            if (gl.CurrentTime >= gl.NextTurnOverTime)
            {
                long diff_seconds = DateFunc.getTimeInterval(gl.CurrentTime, gl.NextTurnOverTime) + turn_over_time_offset;

                if (diff_seconds == 0 || (diff_seconds < 0 && (-diff_seconds) % 60 == 0))
                {
                    if (gl.IsGamePlaying)
                    {
                        getTurnNum();
                    }
                }
            }

            // Runs on every tick, including ticks where no turn request is sent.
            doAtEverySecond();
        }
    }

    private void doAtEverySecond()
    {
        // The reset happens before the comparison, so mail_timer never equals 120 there and every
        // offset from 100 to 119 is reachable.
        mail_timer++;
        if (mail_timer == 120)
        {
            mail_timer = 0;
        }
        if (mail_timer == mail_check_time_offset)
        {
            checkNewMail();
        }

        // Each countdown that reaches 0 sends a completion request, and each such request targets
        // the first due entry. Several entries expiring in the same second send one request each.
        for (int i = 0; i < gl.PlaneDeliverySecond.Count; i++)
        {
            if (gl.PlaneDeliverySecond[i] > 0)
            {
                gl.PlaneDeliverySecond[i]--;
                if (gl.PlaneDeliverySecond[i] == 0)
                {
                    checkPlaneDeliveryTime();
                }
            }
        }
        // RemainSlotRequestSecond is indexed up to gl.User.request_slot_max, matching
        // SlotRequestTime. A slot that counts down to 0 calls checkRequestSlotTime in the same
        // way.
        for (int i = 0; i < gl.User.request_slot_max; i++)
        {
            if (gl.RemainSlotRequestSecond[i] > 0)
            {
                gl.RemainSlotRequestSecond[i]--;
                if (gl.RemainSlotRequestSecond[i] == 0)
                {
                    checkRequestSlotTime();
                }
            }
        }

        // Checked every second because the maintenance time must match to the exact second.
        checkMaintenanceTime();

        if (g.game_main_vc != null)
        {
            g.game_main_vc.updateRightSideTimeText();
        }
    }

    private void RequestLogin()
    {
        // Ends any resume handling before Login starts a fresh version check.
        is_back_to_foreground = false;

        login.checkVersion();
    }

    // 버전 조회
    void getVersion()
    {
        // The GET_VERSION branch handles the reply and goes on to getTurnNum when the version
        // needs no action.
        RequestToServer("login/check_version_1.php", string.Empty, (int)REQUEST.GET_VERSION, (int)SERVER_NUMBER.SERVER0);
    }

    IEnumerator delayGetVersion()
    {
        yield return new WaitForSeconds(1.5f);

        getVersion();
    }

    // 턴수 조회
    void getTurnNum()
    {
        // ID and password separated by a backtick and space, the format every request here uses;
        // checkTurnNumber parses the reply.
        string request_content = string.Format("{0}` {1}", gl.UserID, gl.Passwd);

        RequestToServer("info/get_turn.php", request_content, (int)REQUEST.GET_TURN_NUM, (int)SERVER_NUMBER.SERVER0);
    }

    // 서버시간 조회
    public void getServerTime()
    {
        string request_content = string.Format("{0}` {1}", gl.UserID, gl.Passwd);

        // syncWithServerTime parses the reply and calls this again on any non-ok reply.
        RequestToServer("login/get_server_time.php", request_content, (int)REQUEST.GET_SERVER_TIME, (int)SERVER_NUMBER.SERVER0);
    }

    private void redownloadAllData()
    {
        // Reloads user data through Login with the flag true, whereas NextFromSelectMainHubVC
        // passes false.
        login.startRequestLoadUserData(true);
    }

    private void checkTurnNumber(string content)
    {
        int i = 0;
        // Expected reply: turn number, then next turnover time, then get_turn_ok as the last
        // field. The next turnover time is stored before the comparison, which stops DateTimer's
        // repeated requests once the server has moved it forward.
        string[] split_data = Regex.Split(content, "` ");

        if (split_data[split_data.Length - 1].Equals("get_turn_ok"))
        {
            int server_turn = int.Parse(split_data[i++]);
            gl.NextTurnOverTime = long.Parse(split_data[i++]);

            // A server turn ahead of the local one means a turnover was missed, so all data is
            // reloaded. is_back_to_foreground stays set in that case until processTurnOver clears
            // it.
            if (server_turn > gl.TurnNum)
            {
                redownloadAllData();
            }
            else
            {
                // Only a check started by a resume goes on to resync the clock; the per-minute
                // checks from DateTimer stop here.
                if (is_back_to_foreground)
                {
                    is_back_to_foreground = false;

                    getServerTime();
                }
            }
        }
        else
        {
            showNetworkErrorMessage(content, false);
        }
    }

    private void syncWithServerTime(string content)
    {
        // Expected reply: server time first and get_time_ok last.
        string[] split_data = Regex.Split(content, "` ");

        if (split_data[split_data.Length - 1].Equals("get_time_ok"))
        {
            // The clock is set before the countdowns are recomputed, so the countdowns are
            // measured from server time.
            gl.CurrentTime = long.Parse(split_data[0]);

            searchOrderPlaneRequestSlot();

            if (g.sun != null)
            {
                g.sun.UpdateRotation();
            }

            // Started by name so that StopCoroutine with the same name in Exit can stop it. The
            // flag keeps a resync after a resume from starting a second loop.
            if (!is_running_timer)
            {
                is_running_timer = true;

                StartCoroutine("DateTimer");
            }
        }
        else
        {
            showNetworkErrorMessage(content, false);

            // Asks again straight away after showing the error.
            getServerTime();
        }
    }

    /// <summary>
    /// Rebuilds every countdown from absolute times after the clock changes. Any entry already due
    /// is then settled locally without a server request.
    /// </summary>
    private void searchOrderPlaneRequestSlot()
    {
        for (int i = 0; i < gl.PlaneDeliveryTime.Count; i++)
        {
            if (gl.PlaneDeliveryTime[i] > gl.CurrentTime)
            {
                // The countdown is one more than the interval. A delivery 10 seconds ahead gets
                // 11, so it reaches 0 on the eleventh DateTimer tick.
                gl.PlaneDeliverySecond[i] = (int)DateFunc.getTimeInterval(gl.CurrentTime, gl.PlaneDeliveryTime[i]) + 1;
            }
            else
            {
                gl.PlaneDeliverySecond[i] = 0;
            }
        }
        for (int i = 0; i < gl.User.request_slot_max; i++)
        {
            // Slots with time 0 hold no request and keep their current counter.
            if (gl.SlotRequestTime[i] != 0)
            {
                if (gl.SlotRequestTime[i] > gl.CurrentTime)
                {
                    gl.RemainSlotRequestSecond[i] = (int)DateFunc.getTimeInterval(gl.CurrentTime, gl.SlotRequestTime[i]) + 1;
                }
                else
                {
                    gl.RemainSlotRequestSecond[i] = 0;
                }
            }
        }

        // Order matters: these read the counters just set and treat a counter of 0 with a non-zero
        // time as due.
        resetDeliveryTime();
        resetSlotRequestTime();

        if (g.game_main_vc != null)
        {
            g.game_main_vc.updateSlotRequestDisplay();
            g.game_main_vc.updatePlaneOrderDisplay();
        }
    }

    private void resetDeliveryTime()
    {
        // Walks backwards because due entries are removed with RemoveAt. PlaneDeliveryTime and
        // PlaneDeliverySecond are parallel lists and must lose the same index together.
        for (int i = gl.PlaneDeliveryTime.Count - 1; i >= 0; i--)
        {
            if (gl.PlaneDeliverySecond[i] == 0 && gl.PlaneDeliveryTime[i] != 0)
            {
                // Every plane in row 0 of gl.Plane, up to gl.PlaneNum[0], whose delivery_time
                // equals the due time is set to HANDLING and cleared. Two planes ordered for the
                // same time are therefore both updated.
                for (int j = 0; j < gl.PlaneNum[0]; j++)
                {
                    if (gl.PlaneDeliveryTime[i] == gl.Plane[0, j].delivery_time)
                    {
                        gl.Plane[0, j].order_status = (int)PLANE_ORDER_STATUS.HANDLING;
                        gl.Plane[0, j].delivery_time = 0;
                    }
                }

                gl.PlaneDeliveryTime.RemoveAt(i);
                gl.PlaneDeliverySecond.RemoveAt(i);
            }
        }
    }

    private void checkPlaneDeliveryTime()
    {
        // Sends one request however many orders are due, stopping at the first. The
        // ORDER_PLANE_DONE handler then settles all due entries through resetDeliveryTime.
        for (int i = 0; i < gl.PlaneDeliveryTime.Count; i++)
        {
            if (gl.PlaneDeliverySecond[i] == 0 && gl.PlaneDeliveryTime[i] != 0)
            {
                string request_content = gl.UserID + "` " + gl.Passwd;
                RequestToServer("plane/order_done.php", request_content, (int)REQUEST.ORDER_PLANE_DONE, (int)SERVER_NUMBER.SERVER2);
                break;
            }
        }
    }

    private void resetSlotRequestTime()
    {
        for (int i = 0; i < gl.User.request_slot_max; i++)
        {
            // Moves pending slots into owned slots: owned 4 with request 2 becomes owned 6 with
            // request 0. SlotRequestAirportIdx[i, 0] also indexes gl.City, as the
            // REQUEST_SLOT_DONE handler shows. Entries are zeroed in place, not removed, so
            // indices stay fixed.
            if (gl.RemainSlotRequestSecond[i] == 0 && gl.SlotRequestTime[i] != 0)
            {
                gl.SlotRequestTime[i] = 0;
                gl.UserAirport[gl.SlotRequestAirportIdx[i, 0], gl.SlotRequestAirportIdx[i, 1]].owned_slot += gl.UserAirport[gl.SlotRequestAirportIdx[i, 0], gl.SlotRequestAirportIdx[i, 1]].request_slot;
                gl.UserAirport[gl.SlotRequestAirportIdx[i, 0], gl.SlotRequestAirportIdx[i, 1]].request_slot = 0;
            }
        }
    }

    private void checkRequestSlotTime()
    {
        for (int i = 0; i < gl.User.request_slot_max; i++)
        {
            // As with planes, one request covers all due slots, and the REQUEST_SLOT_DONE handler
            // settles them through resetSlotRequestTime.
            if (gl.RemainSlotRequestSecond[i] == 0 && gl.SlotRequestTime[i] != 0)
            {
                string request_content = gl.UserID + "` " + gl.Passwd;
                RequestToServer("airport/request_slot_done.php", request_content, (int)REQUEST.REQUEST_SLOT_DONE, (int)SERVER_NUMBER.SERVER2);
                break;
            }
        }
    }

    private void checkNewMail()
    {
        string request_content = gl.UserID + "` " + gl.Passwd;
        // Sent whether or not a game is being played; the CHECK_NEW_MAIL handler updates UI and
        // logs out only while gl.IsGamePlaying.
        RequestToServer("message/check_message.php", request_content, (int)REQUEST.CHECK_NEW_MAIL, (int)SERVER_NUMBER.SERVER0);
    }

    private void checkMaintenanceTime()
    {
        // Uses exact equality, so this fires only in the single second when the clock lands on
        // gl.MaintenanceTime, which the mail poll refreshes.
        if (gl.CurrentTime == gl.MaintenanceTime && gl.IsGamePlaying)
        {
            showMessageBox(2, 140);
        }
    }

    public void logOut(LOGOUT_TYPE type, string message_add = null)
    {
        // Runs as a coroutine on this persistent object, so it keeps running across the Title
        // scene load.
        StartCoroutine(Exit(type, message_add));
    }

    private IEnumerator Exit(LOGOUT_TYPE type, string message_add)
    {
        // Stops the clock first so no tick runs against the data cleared next.
        is_running_timer = false;

        StopCoroutine("DateTimer");

        gl.IsGamePlaying = false;
        gl.DataReInit();

        AsyncOperation sync_oper = SceneManager.LoadSceneAsync("Title");

        // Waits for the Title scene to finish loading, so the reply to checkPreChannel can find
        // TitleVC.
        while (!sync_oper.isDone)
        {
            yield return new WaitForSeconds(0.01f);
        }

        checkPreChannel();

        if (type == LOGOUT_TYPE.APP_UPDATE)
        {
            // message_add carries the server version here. Message 14 is also the one
            // closeMessageYes answers by calling updateApp.
            showMessageBox(3, 14, message_add, false);
        }
        else if (type == LOGOUT_TYPE.SERVER_MAINTENANCE)
        {
            showMessageBox(2, 75);
        }
        else if (type == LOGOUT_TYPE.DUPLICATE_LOGIN)
        {
            showMessageBox(2, 196);
        }
        else if (type == LOGOUT_TYPE.EXIT_BUTTON || type == LOGOUT_TYPE.REMOVE_USREINFO)
        {

        }
        else if (type == LOGOUT_TYPE.SERVER_CONNECTION_FAILED)
        {
            // The exit-button and removed-user-info cases above return to the title with no
            // message. A connection failure shows the bracketed error text passed as message_add.
            showMessageBox(2, 15, message_add, false);
        }
    }

    public void NextFromSelectMainHubVC()
    {
        login.startRequestLoadUserData(false);
    }

    public void checkBuyBonusCredit()
    {
        // Applies only while a bonus end turn is set and not yet passed. The remaining count
        // includes the current turn, so TurnNum 10 with end turn 12 shows 3.
        if (gl.TurnNum <= gl.BonusCreditEndTurn && gl.BonusCreditEndTurn > 0)
        {
            string bonus_credit_remain_turn = (gl.BonusCreditEndTurn - gl.TurnNum + 1).ToString();
            showMessageBox(1, 211, bonus_credit_remain_turn, false);
        }
    }

    private void checkPreChannel()
    {
        // Reads the saved credentials rather than runtime values and sends only when both are
        // exactly 10 characters. Otherwise nothing is asked and gl.IsPreChannel keeps its value.
        if (PlayerPrefs.GetString("CHECK_USER_ID").Length == 10 && PlayerPrefs.GetString("CHECK_USER_PW").Length == 10)
        {
            string request_content = PlayerPrefs.GetString("CHECK_USER_ID") + "` " + PlayerPrefs.GetString("CHECK_USER_PW");

            RequestToServer("login/check_pre_channel.php", request_content, (int)REQUEST.CHECK_PRE_CHANNEL, (int)SERVER_NUMBER.SERVER1);
        }
    }

    public void startGame()
    {
        // Set before the main scene loads, because timers, mail handling and resume checks act
        // only while it is true.
        gl.IsGamePlaying = true;

        SceneLoader.LoadGameMainScene(true);
    }
    public void processTurnOver()
    {
        // A processed turnover makes a pending resume check unnecessary. This also clears the flag
        // that checkTurnNumber leaves set when it reloads data.
        is_back_to_foreground = false;

        // Map symbols and lines are refreshed only for company index 0. If the main scene is
        // inactive, the redraw is deferred through RedrawRouteHolder.
        if (gl.CompanyIndex == 0)
        {
            SceneLoader.Mmgr.UpdateAllCitySymbol();

            if (SceneLoader.GameMainScene.gameObject.activeSelf)
            {
                SceneLoader.Mmgr.ReDrawLine();
            }
            else
            {
                SceneLoader.GameMainScene.RedrawRouteHolder = true;
            }
        }

        g.game_main_vc.showCompanyChange(false);
        g.game_main_vc.updateInstantButton();

        if (gl.TurnNum > 0)
        {
            g.game_main_vc.buttonRank.gameObject.SetActive(true);
        }

        if (SceneLoader.MoneyVCmgr != null)
        {
            SceneLoader.MoneyVCmgr.UpdateMoneyVC();
            // Turns are months from January 1960: TurnNum 25 gives year 1962 and month 2, shown as
            // 1962.2.
            SceneLoader.MoneyVCmgr.textDate.text = string.Format("{0}.{1}", 1960 + gl.TurnNum / 12, gl.TurnNum % 12 + 1);
        }
        if (gl.CityInfoOn && gl.SelectedCity >= 0)
        {
            SceneLoader.Pmgr.UpdateCityInfo(gl.SelectedCity);
        }

        SceneLoader.Cmgr.SetCityLabel();

        if (g.report_vc != null)
        {
            g.report_vc.updateView();
        }

        if (gl.IsAirportView && !gl.IsEndTurn) // 현 공항 업데이트 & 턴오버 했으면 도착리스트, 출발리스트 업데이트 하지 않음
        {
            SceneLoader.AirportScene._AirportUIManager.updateTotalView();
        }

        if (gl.IsEndTurn) // 턴 끝나면 비행기 고르는 창 끄기 & 메뉴 다 접기
        {
            if (gl.CityInfoOn && gl.SelectedCity >= 0)
            {
                SceneLoader.Pmgr.OnTouchRouteInfoClear(0);
            }
            g.game_main_vc.closeSubButtonGroup();
            g.game_main_vc.disableButtonForEnding();
            if (SceneLoader.MoneyVCmgr != null) SceneLoader.MoneyVCmgr.disableButtonForEnding();
        }
        // Turnover and news popups are skipped during the tutorial. An existing popup is destroyed
        // or closed before a new one is made, so only one copy is on screen.
        if (!gl.TutorialOn)
        {
            if (SceneLoader.iTurnOverVC != null)
            {
                SceneLoader.iTurnOverVC.DestroyAction();
            }

            Instantiate(Resources.Load<GameObject>("SubView/Misc/TurnOverVC"));

            // News opens only when the NEWS_TURN pref differs from the current turn and there is
            // new news.
            if (PlayerPrefs.GetInt("NEWS_TURN", 0) != gl.TurnNum && gl.NewNewsCount > 0)
            {
                if (SceneLoader.iNewsVC != null)
                {
                    SceneLoader.iNewsVC.Close();
                }
                Instantiate(Resources.Load<GameObject>("SubView/NewsVC"));
            }

            checkBuyBonusCredit();
        }

        if (g.game_main_vc != null)
        {
            g.game_main_vc.updateInstantButton();
            g.game_main_vc.updateValueText();
            g.game_main_vc.updateAirportBuildDisplay();
        }

        if (g.mna_vc != null)
        {
            g.mna_vc.scrollView.UpdateScrollView();
        }
        if (g.mna_bidding_vc != null)
        {
            g.mna_bidding_vc.updateTimer();
        }
    }

    public void updateApp()
    {
        // SendMessage reaches components on this object, such as the Android API component added
        // in Start. DontRequireReceiver avoids an error when none handles linkPlayStore.
        transform.SendMessage("linkPlayStore", "com.sysatec.ato3", SendMessageOptions.DontRequireReceiver);
    }

    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);
        // 14 matches the message Exit shows for APP_UPDATE, so confirming it calls updateApp.
        if (message_index == 14)
        {
            updateApp();
        }
    }

    protected override void ResponseErrorFromServer(string error, int request_idx)
    {
        // A failed completion request logs out while a game is on; outside a game the failure is
        // dropped.
        if (request_idx == (int)REQUEST.ORDER_PLANE_DONE || request_idx == (int)REQUEST.REQUEST_SLOT_DONE)
        {
            if (gl.IsGamePlaying)
            {
                string message_add = string.Format("[{0}]", error);
                logOut(LOGOUT_TYPE.SERVER_CONNECTION_FAILED, message_add);
            }
        }
        else if (request_idx == (int)REQUEST.CHECK_SERVER_0)
        {
            // Startup fallback: when the GAME_SERVER environment variable is unset, the base
            // address is replaced. The version probe is then repeated as CHECK_SERVER_1.
            if (System.Environment.GetEnvironmentVariable("GAME_SERVER") == null) Global.IP = "http://203.0.113.75:8286/AT_Online3/";
            
            RequestToServer("login/check_version_1.php", string.Empty, (int)REQUEST.CHECK_SERVER_1, (int)SERVER_NUMBER.SERVER1);
        }
        else if (request_idx == (int)REQUEST.CHECK_SERVER_1)
        {
            // On the second failure the address is replaced again and the error goes to the base
            // handler; no further probe is made here.
            if (System.Environment.GetEnvironmentVariable("GAME_SERVER") == null) Global.IP = "http://server2.example:8286/AT_Online3/";
            
            base.ResponseErrorFromServer(error, request_idx);
        }
        else
        {
            base.ResponseErrorFromServer(error, request_idx);
        }
    }

    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.GET_TURN_NUM)
        {
            checkTurnNumber(content);
        }
        else if (request_idx == (int)REQUEST.GET_VERSION)
        {
            // The CHECK_NEW_MAIL branch holds the same app version literal, so both must change
            // together.
            string app_version = "1.0.3";

            string[] split_data = Regex.Split(content, "` ");
            string server_version = split_data[0];

            // Only a five-character reply such as 1.0.4 is treated as a version. A later version
            // forces the update logout and 0.0.0 means maintenance; anything else goes on to
            // getTurnNum if a game is on.
            if (server_version.Length == 5 && string.Compare(app_version, server_version) < 0)
            {
                logOut(LOGOUT_TYPE.APP_UPDATE, server_version);
            }
            else if (server_version.Length == 5 && string.Compare(server_version, "0.0.0") == 0)
            {
                logOut(LOGOUT_TYPE.SERVER_MAINTENANCE);
            }
            else
            {
                if (gl.IsGamePlaying)
                {
                    getTurnNum();
                }
            }
        }
        else if (request_idx == (int)REQUEST.GET_SERVER_TIME)
        {
            syncWithServerTime(content);
        }

        else if (request_idx == (int)REQUEST.ORDER_PLANE_DONE)
        {
            // Finds the first due order and shows its message while playing. resetDeliveryTime
            // then settles every due order at once, and the outer break ends the search after that
            // entry.
            if (content.Equals("order_done_ok"))
            {
                for (int i = 0; i < gl.PlaneDeliveryTime.Count; i++)
                {
                    if (gl.PlaneDeliverySecond[i] == 0 && gl.PlaneDeliveryTime[i] != 0)
                    {
                        for (int j = gl.PlaneNum[0] - 1; j >= 0; j--)
                        {
                            if (gl.Plane[0, j].delivery_time == gl.PlaneDeliveryTime[i])
                            {
                                if (gl.IsGamePlaying)
                                {
                                    showMessageBox(1, 55, gl.PlaneInfo[gl.Plane[0, j].model].name);
                                }
                                resetDeliveryTime();
                                break;
                            }
                        }
                        break;
                    }
                }

                // These UI refreshes run on every ok reply, whether or not a due entry was found.
                if (g.game_main_vc != null)
                {
                    g.game_main_vc.updatePlaneOrderDisplay();
                    g.game_main_vc.updateValueText();
                }

                if (gl.IsGamePlaying && g.make_route_vc != null)
                {
                    g.make_route_vc.GetAvailablePlanes();
                    g.make_route_vc.UpdateView();
                }
            }
            else
            {
                if (gl.IsGamePlaying)
                {
                    string message_add = string.Format("[{0}]", content);
                    logOut(LOGOUT_TYPE.SERVER_CONNECTION_FAILED, message_add);
                }
            }
        }
        else if (request_idx == (int)REQUEST.REQUEST_SLOT_DONE)
        {
            if (content.Equals("request_done_ok"))
            {
                // The message names only the first due slot's airport, city and country.
                // resetSlotRequestTime below then settles all due slots.
                for (int i = 0; i < gl.User.request_slot_max; i++)
                {
                    if (gl.SlotRequestTime[i] != 0 && gl.RemainSlotRequestSecond[i] == 0)
                    {
                        if (gl.IsGamePlaying)
                        {
                            string message_body = string.Format("{0}, {1}({2})", gl.AirportInfo[gl.SlotRequestAirportIdx[i, 0], gl.SlotRequestAirportIdx[i, 1]].name,
                                gl.City[gl.SlotRequestAirportIdx[i, 0]].name, gl.CountryName[gl.City[gl.SlotRequestAirportIdx[i, 0]].country]);
                            showMessageBox(1, 56, message_body);
                        }
                        break;
                    }
                }
                resetSlotRequestTime();

                if (g.game_main_vc != null)
                {
                    g.game_main_vc.updateSlotRequestDisplay();
                }
                if (gl.IsGamePlaying)
                {
                    SceneLoader.Cmgr.SetCityLabel();

                    // Refreshes the airport view only while that scene is active, and also
                    // refreshes its slot list if a RequestSlotsVC clone is open under it.
                    if (SceneLoader.AirportScene != null && SceneLoader.AirportScene.gameObject.activeSelf)
                    {
                        SceneLoader.AirportScene._AirportUIManager.updateTotalView();

                        if (SceneLoader.AirportScene.transform.Find("RequestSlotsVC(Clone)") != null)
                        {
                            GameObject request_slots_vc = SceneLoader.AirportScene.transform.Find("RequestSlotsVC(Clone)").gameObject;
                            request_slots_vc.transform.Find("RequestSlots").GetComponent<SlotManager>().updateTotalView();
                        }
                    }
                    if (g.make_route_vc != null)
                    {
                        g.make_route_vc.UpdateView();
                    }
                }
            }
            else
            {
                if (gl.IsGamePlaying)
                {
                    string message_add = string.Format("[{0}]", content);
                    logOut(LOGOUT_TYPE.SERVER_CONNECTION_FAILED, message_add);
                }
            }
        }

        else if (request_idx == (int)REQUEST.CHECK_NEW_MAIL)
        {
            // Reply fields in order: new mail count, new alliance post count, server time, status
            // text, maintenance time, alliance id, then mail_check_ok last. Any other reply is
            // ignored.
            string[] split_data = Regex.Split(content, "` ");

            if (split_data[split_data.Length - 1].Equals("mail_check_ok"))
            {
                int i = 0;

                int check_mail = int.Parse(split_data[i++]);
                if (check_mail > 0)
                {
                    // This handler sets the flags but never clears them.
                    gl.IsNewMail = true;
                }
                int check_alliance_post = int.Parse(split_data[i++]);
                if (check_alliance_post > 0)
                {
                    gl.IsNewAlliancePost = true;
                }

                // Each poll also resyncs the clock and the maintenance time that
                // checkMaintenanceTime compares every second.
                gl.CurrentTime = long.Parse(split_data[i++]);
                string status_message = split_data[i++];
                gl.MaintenanceTime = long.Parse(split_data[i++]);

                gl.User.alliance_id = int.Parse(split_data[i++]);
                if (gl.IsGamePlaying)
                {
                    if (g.game_main_vc != null)
                    {
                        g.game_main_vc.updateInstantButton();
                        g.game_main_vc.updateNewMark();
                    }
                    if (g.alliance_vc != null && gl.User.alliance_id > 0)
                    {
                        g.alliance_vc.alliance_manage.updateNewMark();
                    }

                    // A five-character status is read as a version, as in the GET_VERSION branch,
                    // but with an ordinal comparison here.
                    if (status_message.Length == 5)
                    {
                        if (string.CompareOrdinal("1.0.3", status_message) < 0)
                        {
                            logOut(LOGOUT_TYPE.APP_UPDATE, status_message);
                        }
                        else if (status_message.Equals("0.0.0"))
                        {
                            logOut(LOGOUT_TYPE.SERVER_MAINTENANCE);
                        }
                    }
                }
            }
        }
        else if (request_idx == (int)REQUEST.CHECK_SERVER_0 || request_idx == (int)REQUEST.CHECK_SERVER_1)
        {
            // Either probe succeeding ends server selection and moves on to checking the saved
            // account.
            checkPreChannel();
        }
        else if (request_idx == (int)REQUEST.CHECK_PRE_CHANNEL)
        {
            // The flag is set even when the title screen is absent; the button follows the flag
            // only if TitleVC exists.
            gl.IsPreChannel = content.Equals("yes_pre_channel");
            GameObject obj = GameObject.Find("TitleVC");
            if (obj != null)
            {
                TitleManager tmgr = obj.GetComponent<TitleManager>();
                if (content.Equals("yes_pre_channel"))
                {
                    tmgr.buttonPreGame.gameObject.SetActive(true);
                }
                else
                {
                    tmgr.buttonPreGame.gameObject.SetActive(false);
                }
            }
        }
    }
}
