/*
 * Drives a top-of-screen money bar that survives scene changes and shows company cash, company
 * value, credit, date, channel, level and a turn-over countdown. Awake keeps only the first
 * instance alive through a static counter; a copy destroys its parent, and loading the Title scene
 * tears the bar down. Start fills every field at once, and later UpdateMoneyVC starts the update
 * coroutine, which counts the shown numbers toward the new values over about twenty frames.
 * ChangeMoneyVCLayout swaps between the user's own view and another company's view, and SlideUI
 * shifts the bar's children up or down.
 */
using DG.Tweening;
using Etc.Classes.Date;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MoneyVC : BaseObject
{
    public GameObject objCompanyInfoGroup;
    public GameObject[] objUserMode;
    public GameObject[] objOtherCompanyMode;
    public GameObject money_vc2;

    public Image imageCompanyLogo;

    public Text textLevel;
    public Text textCompanyName;
    public Text textCash;
    public Text textCompanyValue;
    public Text textCredit;
    public Text textDate;
    public Text textChannel;
    public Text textTurnOverTime;

    public Text textOtherCompanyRank;
    public Text textOtherCompanyPassenger;
    public Text textOtherCompanyCargo;

    public Button[] money_vc_button;

    /// <summary>
    /// Shared by every instance, so a value above zero means a bar already exists; it is reset to
    /// zero whenever the kept bar is destroyed so the next scene can create a fresh one.
    /// </summary>
    private static int awake_count = 0;
    private bool is_duplicate = false;
    /// <summary>
    /// Number of steps a count-up is spread over: each step moves by the difference divided by this
    /// value, rounded down by integer division.
    /// </summary>
    private long vc_change_frame = 20;
    /// <summary>
    /// The values currently shown, which the update coroutine walks toward the live values.
    /// </summary>
    private long past_cash, past_value;
    private int past_credit;
    private long cash_change_speed, value_change_speed;
    private int credit_change_speed;
    private bool is_cash_change, is_value_change, is_credit_change;

    protected override void Awake()
    {
        base.Awake();
        if(awake_count > 0)
        {
            is_duplicate = true;
            // The whole parent object is destroyed, not just this component, so the duplicate's UI
            // goes away too.
            Destroy(gameObject.transform.parent.gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject.transform.parent.gameObject);
            awake_count++;
            // Unsubscribed in OnDestroy, so a destroyed duplicate or torn-down bar leaves no
            // handler behind.
            SceneManager.sceneLoaded += OnSceneLoaded;
        }
    }
	// Use this for initialization
	void Start ()
    {
        // A copy that is about to be destroyed must not replace the kept bar.
        if (is_duplicate)
        {
            return;
        }
        // Registers this bar with SceneLoader only after the duplicate check, so the surviving
        // instance is the one stored.
        SceneLoader.MoneyVCmgr = this;
        if (gl == null)
        {
            return;
        }

        // Turns count as months from 1960.1: for TurnNum 25, 25/12 = 2 gives 1962 and 25%12+1 = 2,
        // shown as 1962.2.
        textDate.text = string.Format("{0}.{1}", 1960 + gl.TurnNum / 12, gl.TurnNum % 12 + 1);
        
        if (gl != null)
        {
            StartCoroutine(TurnOverTimer());
            if (gl.TutorialOn == true)
            {
                // During the tutorial every bar button is disabled; otherwise, at the end of a
                // turn, only the first button is.
                enableAllButton(false);
            }
            else if (gl.IsEndTurn == true)
            {
                disableButtonForEnding();
            }
        }

        UpdateCompanyInfo();
        // Sets the shown values and the past_ fields to the live ones, so no count-up plays on
        // first display.
        DirectUpdateMoneyVC();
        UpdateUserClass();
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public void DestroyMoneyVCObject()
    {
        // Resetting first lets a bar created later pass the duplicate check in Awake.
        awake_count = 0;
        Destroy(gameObject.transform.parent.gameObject);
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if(scene.name.Equals("Title"))
        {
            awake_count = 0;
            Destroy(gameObject.transform.parent.gameObject);
        }
    }

    IEnumerator TurnOverTimer()
    {
        while(true)
        {
            // The remaining time is clamped at zero below so the countdown never shows a negative
            // value; it refreshes once a second for as long as the bar exists.
            int turn_over = (int)DateFunc.getTimeInterval(gl.CurrentTime, gl.NextTurnOverTime) + 59;
            if (turn_over < 0)
                turn_over = 0;
            textTurnOverTime.text = get_timer.getTurnOverTimer(turn_over);
            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Each frame moves every flagged value one step toward its target, clamping so it never passes
    /// it; a value is unflagged only on the frame it already equals the target. Example: cash from
    /// 1000 to 1450 gives a step of 22, reaching 1440 after 20 frames, clamped to 1450 on the 21st,
    /// and cleared on the 22nd.
    /// </summary>
    IEnumerator update()
    {
        while(true)
        {
            if (gl == null)
                break;

            if (is_cash_change == true)
            {
                if (gl.CompanyCash > past_cash)
                {
                    past_cash += cash_change_speed;
                    if (gl.CompanyCash < past_cash)
                        past_cash = gl.CompanyCash;
                    textCash.text = Currency.currencyL(past_cash);
                }
                else if (gl.CompanyCash < past_cash)
                {
                    past_cash -= cash_change_speed;
                    if (gl.CompanyCash > past_cash)
                        past_cash = gl.CompanyCash;
                    textCash.text = Currency.currencyL(past_cash);
                }
                else
                {
                    textCash.text = Currency.currencyL(past_cash);
                    is_cash_change = false;
                }
            }

            if (is_value_change == true)
            {
                if (gl.CompanyValue[0] > past_value)
                {
                    past_value += value_change_speed;
                    if (gl.CompanyValue[0] < past_value)
                        past_value = gl.CompanyValue[0];
                    textCompanyValue.text = Currency.currencyL(past_value);
                }
                else if (gl.CompanyValue[0] < past_value)
                {
                    past_value -= value_change_speed;
                    if (gl.CompanyValue[0] > past_value)
                        past_value = gl.CompanyValue[0];
                    textCompanyValue.text = Currency.currencyL(past_value);
                }
                else
                {
                    textCompanyValue.text = Currency.currencyL(past_value);
                    is_value_change = false;
                }
            }

            if (is_credit_change == true)
            {
                if (gl.Credit > past_credit)
                {
                    past_credit += credit_change_speed;
                    if (gl.Credit < past_credit)
                        past_credit = gl.Credit;
                    textCredit.text = Currency.currency(past_credit);
                }
                else if (gl.Credit < past_credit)
                {
                    past_credit -= credit_change_speed;
                    if (gl.Credit > past_credit)
                        past_credit = gl.Credit;
                    textCredit.text = Currency.currency(past_credit);
                }
                else
                {
                    textCredit.text = Currency.currency(past_credit);
                    is_credit_change = false;
                }
            }

            // The exit check runs after the yield, so the coroutine ends on the frame after the
            // last flag clears.
            yield return null;

            if (is_cash_change == false && is_value_change == false && is_credit_change == false)
                break;
        }
    }

    void DirectUpdateMoneyVC()
    {
        if (gl == null)
        {
            return;
        }
        // Cash and value use currencyL with long values, credit uses currency with an int.
        textCash.text = Currency.currencyL(gl.CompanyCash);
        textCompanyValue.text = Currency.currencyL(gl.CompanyValue[0]);
        textCredit.text = Currency.currency(gl.Credit);

        past_cash = gl.CompanyCash;
        past_value = gl.CompanyValue[0];
        past_credit = gl.Credit;
    }

    public void UpdateMoneyVC()
    {
        if (gl == null)
        {
            return;
        }

        if (gl.CompanyCash != past_cash)
        {
            is_cash_change = true;
            // A step of zero is raised to 1 below so small differences still finish: a difference
            // of 7 becomes 7/20 = 0, then 1, taking 7 frames.
            cash_change_speed = (long)Mathf.Abs((gl.CompanyCash - past_cash) / vc_change_frame);
            if (cash_change_speed == 0)
                cash_change_speed = 1;
        }

        if(gl.CompanyValue[0] != past_value)
        {
            is_value_change = true;
            value_change_speed = (long)Mathf.Abs((gl.CompanyValue[0] - past_value) / vc_change_frame);
            if (value_change_speed == 0)
                value_change_speed = 1;
        }

        if(gl.Credit != past_credit)
        {
            is_credit_change = true;
            credit_change_speed = (int)Mathf.Abs((gl.Credit - past_credit) / vc_change_frame);
            if (credit_change_speed == 0)
                credit_change_speed = 1;
        }

        // The coroutine is started only when at least one value differs from what is shown.
        if(is_cash_change == true || is_value_change == true || is_credit_change == true)
            StartCoroutine(update());
    }

    //// Globals에서 User 객체 확인 후 Level 정보를 입력
    public void UpdateUserClass() 
    {
        if (gl == null)
        {
            return;
        }

        // CompanyIndex 0 shows the user's own level; any other index shows the other company's.
        if (gl.CompanyIndex == 0)
        {
            textLevel.text = gl.User.level.ToString();
        }
        else
        {
            textLevel.text = gl.OtherUser.level.ToString();
        }
    }

    public void UpdateCompanyInfo()
    {
        if (gl == null)
        {
            return;
        }

        textCompanyName.text = gl.CompanyName[gl.CompanyIndex];
        // The logo sprite is loaded by path from Resources using the logo index of the company in
        // view.
        imageCompanyLogo.sprite = Resources.Load<Sprite>(string.Format("Sprite/Logo/logo_{0}",gl.CompanyLogoIndex[gl.CompanyIndex]));
        textChannel.text = string.Format("Ch.{0}",gl.ChannelNum);
    }

    //show의 값이 false일 경우 회사 정보 그룹 비표시
    public void showCompanyInfo(bool show)
    {
        if (objCompanyInfoGroup != null)
        {
            objCompanyInfoGroup.SetActive(show);
        }
    }

    public void enableAllButton(bool enable)
    {
        for (int i = 0; i < money_vc_button.Length; i++)
        {
            SetGui.SetButton(money_vc_button[i], enable);
        }
    }

    public void disableButtonForEnding()
    {
        // Only the first button is switched off; the others keep their state.
        SetGui.SetButton(money_vc_button[0], false);
    }

    public void ChangeMoneyVCLayout()
    {
        if (gl == null)
        {
            return;
        }

        if (gl.CompanyIndex == 0)
        {
            // Exactly two entries of objUserMode and objOtherCompanyMode are toggled, so both
            // arrays need at least two elements.
            for (int i = 0; i < 2; i++)
            {
                objUserMode[i].SetActive(true);
                objOtherCompanyMode[i].SetActive(false);
            }

            // Returning to the user's view resets the shown values straight to the live ones,
            // replacing whatever the other company's view wrote into textCompanyValue.
            DirectUpdateMoneyVC();
            UpdateCompanyInfo();
        }
        else
        {
            for (int i = 0; i < 2; i++)
            {
                objUserMode[i].SetActive(false);
                objOtherCompanyMode[i].SetActive(true);
            }

            UpdateCompanyInfo();
            textOtherCompanyPassenger.text = Currency.currency(gl.OtherUser.passenger_num);
            textOtherCompanyCargo.text = Currency.currency(gl.OtherUser.cargo_ton);
            if (gl.OtherUser.is_mna_user == false)
            {
                // Another company's value is read from CompanyValue[1], while the user's comes
                // from CompanyValue[0].
                textCompanyValue.text = Currency.currencyL(gl.CompanyValue[1]);
                textOtherCompanyRank.text = gl.OtherUser.rank.ToString();
            }
            else
            {
                // For an M&A user the value and rank fields show fixed placeholder text instead of
                // numbers.
                textCompanyValue.text = "M&A User";
                textOtherCompanyRank.text = "-";
            }
        }

        UpdateUserClass();
    }
    
    public void OnTouchCredit()
    {
        if (gl != null)
        {
            gl.PlaySound_OpeningPage();
        }
        LoadInAppVC();
    }

    public void OnTouchOtherCompanyNotify()
    {
        if (gl == null)
        {
            return;
        }
        
        GameObject messageVC = Instantiate(Resources.Load<GameObject>("SubView/Message/SendMessageVC"));
        // The message view receives a two-item string array through SendMessage, which calls
        // SetMessageInfo by name on its components.
        string[] messageInfo = new string[2] { "admin", 0.ToString() };
        messageVC.GetComponent<SendMessageVC>().IsFromOtherCompany = true;
        messageVC.SendMessage("SetMessageInfo", messageInfo);
    }

    public void startSlideUICoroutine(int direction) //up -1 down 1
    {
        // The coroutine is started by its method name, with direction passed as its single
        // argument.
        StartCoroutine("SlideUI", direction);
    }

    private IEnumerator SlideUI(int direction)
    {
        AsyncOperation sceneloading_cancel = new AsyncOperation();
        yield return sceneloading_cancel;

        int up_count = 0;
        // Twenty frames of 4 units each move every child 80 units in total, up or down by the sign
        // of direction.
        while (up_count < 20)
        {
            yield return null;
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                // Children of this object are assumed to have a RectTransform; children of
                // money_vc2 without one are skipped below.
                RectTransform rect_pos = gameObject.transform.GetChild(i).GetComponent<RectTransform>();
                rect_pos.anchoredPosition = new Vector2(rect_pos.anchoredPosition.x, rect_pos.anchoredPosition.y + direction * 4f);
            }
            for (int i = 0; i < money_vc2.transform.childCount; i++)
            {
                RectTransform rect_pos = money_vc2.transform.GetChild(i).GetComponent<RectTransform>();
                if (rect_pos != null)
                {
                    rect_pos.anchoredPosition = new Vector2(rect_pos.anchoredPosition.x, rect_pos.anchoredPosition.y + direction * 4f);
                }
            }
            up_count++;
        }
    }
}
