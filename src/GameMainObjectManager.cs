/*
 * Keeps one game-main object alive across scene loads. Awake destroys later copies while the
 * static count is nonzero. A Title load destroys the survivor, and a game-main load reactivates
 * it, destroys subviews queued by the SetGameMainObject overloads, opens a queued subview and
 * finishes airport-scene actions. Start opens the turn-over, news or tutorial view and a random
 * music track only after Title or CompanyLogo.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GameMainObjectManager : BaseObject
{
    /// <summary>
    /// Nonzero while a kept instance exists; it is reset to 0 wherever that instance is destroyed,
    /// so the next one survives Awake.
    /// </summary>
    private static int awake_count = 0;

    private bool redraw_route_holder;

    public bool RedrawRouteHolder
    {
        get { return redraw_route_holder; }
        set { redraw_route_holder = value; }
    }

    protected override void Awake()
    {
        base.Awake();

        // Returning here keeps a duplicate from subscribing to sceneLoaded.
        if (awake_count > 0)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
        ++awake_count;

        // 로드 시 함수가 불릴 대리자 등록
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void Start()
    {
        // Registers itself before the global check, so SceneLoader points at this instance even
        // without gl.
        SceneLoader.GameMainScene = this;

        if(gl == null)
        {
            return;
        }
        
        // Title에서 넘어오지 않았다면 subview를 추가하지 않음
        /*
         * Subview는 turn over, turn over &  news, tutorial 3가지 중 하나임
         * 그 중 turn over & news는 title에서 넘어왔는지(gl.PrevSceneName이 Title임)
         * 전역의 NEWS_TURN(처리한 news의 턴)과 현재 턴이 같은지 & 새로운 뉴스가 있음을 표시하는 뉴스카운트가 0 초과인지 체크
         */
        if (!gl.PrevSceneName.Equals("Title") && !gl.PrevSceneName.Equals("CompanyLogo"))
        {
            // Coming from any other scene, no subview is opened and PrevSceneName and the music
            // are left unchanged.
            return;
        }

        if (!gl.TutorialOn)
        {
            Instantiate(Resources.Load<GameObject>("SubView/Misc/TurnOverVC"));

            // News opens only when the saved NEWS_TURN (0 if never saved) differs from the current
            // turn and there is unread news.
            if (PlayerPrefs.GetInt("NEWS_TURN", 0) != gl.TurnNum && gl.NewNewsCount > 0)
            {
                Instantiate(Resources.Load<GameObject>("SubView/NewsVC"));
            }

            g.game_mgr.checkBuyBonusCredit();
        }
        else
        {
            Instantiate(Resources.Load<GameObject>("SubView/TutorialVC"));
        }

        gl.PrevSceneName = SceneManager.GetActiveScene().name;
        gl.Speaker_Music.clip = null;
        // The int overload excludes the upper bound, so the track index is 1 to 9.
        gl.BgmIdx = UnityEngine.Random.Range(1, 10);
        gl.PlayMusic();
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// 게임 화면을 나갈 때(타이틀로 나갈 때) 유닛에서 OnDestroy를 호출해줌
    /// </summary>
    public void DestroyGameMainObject()
    {
        awake_count = 0;
        Destroy(gameObject);
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name.Equals("Title"))
        {
            awake_count = 0;
            Destroy(gameObject);
        }
        else if (scene.name.Equals(gl.GameMainSceneName))
        {
            if(SceneLoader.MoneyVCmgr != null)
            {
                SceneLoader.MoneyVCmgr.showCompanyInfo(true);
            }
            
            // gl.IsDestroySubview decides whether the queued subviews are destroyed on return.
            SetGameMainObject(true, gl.IsDestroySubview);
            LoadSubview();
            DoActionFromAirportScene();
        }
    }

    public void SetGameMainObject(bool state, bool clean_up_subview)
    {
        gameObject.SetActive(state);

        if (SceneLoader.MoneyVCmgr != null)
        {
            SceneLoader.MoneyVCmgr.money_vc2.gameObject.SetActive(state);
        }

        if (state)
        {
            if (clean_up_subview && SceneLoader.WillRemoveSubView != null)
            {
                Destroy(SceneLoader.WillRemoveSubView);                             // 확인 눌렀을 때 없애줘야 함, 지우는 것은 바로 해주면 됨
            }

            if (clean_up_subview && SceneLoader.WillRemoveSubView2 != null)
            {
                Destroy(SceneLoader.WillRemoveSubView2);                            // Confirm에서 노선을 혼잡하게 한 canvas을 지워줌
            }

            // Both references are cleared even when they were not destroyed, so a later activation
            // never destroys them.
            SceneLoader.WillRemoveSubView = null;
            SceneLoader.WillRemoveSubView2 = null;

            // Set by others; it redraws the route lines once on reactivation, then clears.
            if (redraw_route_holder)                                                // make route에 갔다 먼저 나온 경우 리드로우 해줌
            {
                SceneLoader.Mmgr.ReDrawLine();
                redraw_route_holder = false;
            }
        }
        else
        {
            if(SceneLoader.Cmgr != null)
            {
                SceneLoader.Cmgr.SetIsMoving(false);
            }
            
            gl.UnloadAssets();
        }
    }

    /// <summary>
    /// Only queues the object; it is destroyed on the next SetGameMainObject(true, true).
    /// </summary>
    public void SetGameMainObject(GameObject will_remove_object)
    {
        SceneLoader.WillRemoveSubView = will_remove_object;
    }

    public void SetGameMainObject(GameObject will_remove_object1, GameObject will_remove_object2)
    {
        SceneLoader.WillRemoveSubView2 = will_remove_object2;
        SetGameMainObject(will_remove_object1);
    }

    private void LoadSubview()
    {
        if (gl.WillLoadSubivewType == SubviewType.RouteList)
        {
            Instantiate(Resources.Load<GameObject>("SubView/RouteList/RouteListVC"));
        }

        // Reset so the next load does not open the same subview again.
        gl.WillLoadSubivewType = SubviewType.None;
    }

    private void DoActionFromAirportScene()
    {
        if (gl.FromSubviewType == SubviewType.AirportUI)
        {
            // At tutorial step 21, returning from the airport advances the tutorial.
            if (gl.TutorialOn && gl.TutorialIdx == 21)                          // 튜토리얼 중에 공항 들어간 것은 체크했는데, 나왔는지 체크는 안해줌
            {
                SceneLoader.tutorialMgr.Next();
            }

            if (gl.IsAirportFromMakeRoute)                                      // 노선 개설에서 간 거라면 돌아온 후 다시 노선 그려줌
            {
                // Cleared before reopening, so the route view opens once per trip.
                gl.IsAirportFromMakeRoute = false;

                Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/MakeRouteVC"));
            }
        }
        else if (gl.FromSubviewType == SubviewType.CompanyList)
        {
            g.game_main_vc.requestOtherCompanyData();
        }

        gl.FromSubviewType = SubviewType.None;
    }
}
