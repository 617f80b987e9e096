/*
 * Drives a panel that edits one seat class of a plane being configured: seat style level, seat
 * pitch and up to four extras, all stored straight into gl arrays indexed by gl.SelectedClass.
 * OnEnable snapshots those values and the plane price, hides the options the current era does not
 * allow, then builds the view. Every edit calls updateView, which redraws the seat preview, price
 * and pitch limits, may recompute gl.BuyPlanePrice during renovation, and refreshes the owning
 * SeatConfiguration. Cancel restores the snapshot while Confirm keeps the edits; both close the
 * panel and refresh the parent view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Etc.Classes.Lang;
using UnityEngine.EventSystems;

public class SeatDetail : BaseObject
{
    /// <summary>
    /// Size of the option arrays and of each gl.BuyPlaneSeatOption row used here.
    /// </summary>
    const int Option_Max = 4;
    Lang lang_mgr;
    public SeatConfiguration seat_configuration_vc;
    public Text textClass;
    public Image imageClass;
    public Sprite[] spriteClass;
    public Button[] buttonOptions;
    public Text[] textOptions;
    public Image[] imageOptionChecks;
    public Button buttonPitchMinus;
    public Button buttonPitchPlus;
    public Button buttonSeatStyleLeft;
    public Button buttonSeatStyleRight;
    public Button buttonBackground;
    public Image[] imageSeatStyle;
    public Image imageSeatStyleBg;
    public Text textSeatStyle;
    public Text textSeatLevel;
    public Text textSeatPrice;
    public Text textSeatPriceValue;
    public Text textOptionText;
    public Text textPitch;
    public Text textPitchValue;
    public Text textOk;

    /// <summary>
    /// Count of option buttons left visible; OnEnable hides and clears every option index from this
    /// value up to Option_Max.
    /// </summary>
    int active_option;

    bool btn_repeating;
    float btn_repeat_inteval;
    /// <summary>
    /// 0 when idle, 1 while the minus pitch button repeats, 2 while the plus button repeats.
    /// </summary>
    float btn_repeat_type;

    /// <summary>
    /// Number of seat styles the arrows cycle through; ChangeSeatStyle keeps the type index within
    /// 0 to max_seat_style - 1.
    /// </summary>
    int max_seat_style;

    /// <summary>
    /// The two seat preview images; updateView positions the second relative to the first to show
    /// pitch.
    /// </summary>
    Transform[] trSeatStyle;

    /// <summary>
    /// Preview spacing at the minimum pitch, 40 percent of the seat image width, so a width of 100
    /// gives 40.
    /// </summary>
    float seat_image_pitch;

    /// <summary>
    /// Captured in OnEnable so that Cancel can put them back.
    /// </summary>
    int pre_seat_type;
    bool[] pre_seat_option = new bool[Option_Max];
    int pre_seat_pitch;
    /// <summary>
    /// Plane price captured when the panel opens; renovation pricing in updateView always starts
    /// from it, so repeated calls do not shrink the price again and again.
    /// </summary>
    int base_plane_price;

    protected override void Awake()
    {
        base.Awake();

        lang_mgr = new Lang("language", "seat_configuration_" + gl.Language);

        textSeatStyle.text = lang_mgr.getString("seat_style");
        textOptionText.text = lang_mgr.getString("option");
        textSeatPrice.text = lang_mgr.getString("seat_price");
        textPitch.text = lang_mgr.getString("pitch");
        textOk.text = lang_mgr.getString("ok");
        for (int i = 0; i < textOptions.Length; i++)
        {
            textOptions[i].text = lang_mgr.getString("option_" + i);
        }

        trSeatStyle = new Transform[2];

        // 1st
        if (1960 + gl.TurnNum / 12 < 1970)
        {
            active_option = 0;

            max_seat_style = 1;

            // Only one seat style exists before 1970, so both style arrows are disabled.
            SetGui.SetButtonDisable(buttonSeatStyleLeft);
            SetGui.SetButtonDisable(buttonSeatStyleRight);
        }
        // 2nd
        else if (1970 <= 1960 + gl.TurnNum / 12 && 1960 + gl.TurnNum / 12 < 1980)
        {
            active_option = 1;

            max_seat_style = 2;
        }
        // 3rd
        else if (1980 <= 1960 + gl.TurnNum / 12 && 1960 + gl.TurnNum / 12 < 1990)
        {
            active_option = 2;

            max_seat_style = 3;
        }
        // 4rd
        else if (1990 <= 1960 + gl.TurnNum / 12)
        {
            // From 1990 all four options stay visible; seat styles grow to five from 2000.
            active_option = 4;

            if (1960 + gl.TurnNum / 12 < 2000)
            {
                max_seat_style = 4;
            }
            else
            {
                max_seat_style = 5;
            }
        }
        else
        {
            active_option = 0;
        }

        trSeatStyle[0] = imageSeatStyle[0].transform;
        trSeatStyle[1] = imageSeatStyle[1].transform;

        seat_image_pitch = imageSeatStyle[0].GetComponent<RectTransform>().sizeDelta.x * 0.4f;
    }

    void OnEnable()
    {
        // Options beyond the era's limit are hidden and also cleared in gl, so no hidden option
        // stays switched on.
        for (int i = active_option; i < Option_Max; i++)
        {
            buttonOptions[i].gameObject.SetActive(false);

            gl.BuyPlaneSeatOption[gl.SelectedClass, i] = false;
        }
        
        // The snapshot is taken after hidden options are cleared, so Cancel restores the cleared
        // state.
        pre_seat_pitch = gl.BuyPlanePitch[gl.SelectedClass];
        base_plane_price = gl.BuyPlanePrice;
        pre_seat_type = gl.BuyPlaneSeatType[gl.SelectedClass];
        for (int i = 0; i < Option_Max; i++)
        {
            pre_seat_option[i] = gl.BuyPlaneSeatOption[gl.SelectedClass, i];
        }

        initView();
        updateView();

		buttonBackground.gameObject.SetActive(true);
	}

    void OnDisable()
    {
        repeatOff();

		buttonBackground.gameObject.SetActive(false);
	}

	void Update()
    {
        touchBegan();
        touchEnded();
    }

    void touchBegan()
    {
        // Only a single touch starts a repeat; with two or more fingers nothing begins.
        if (Input.touchCount != 1)
            return;

        if (Input.GetTouch(0).phase != TouchPhase.Began)
            return;

        // The pressed pitch button is found through the EventSystem's selected object, not through
        // the button's own click event.
        if (buttonPitchMinus.gameObject == EventSystem.current.currentSelectedGameObject)
        {
            btn_repeat_type = 1;
            StartCoroutine("RepeatButton");
        }
        else if (buttonPitchPlus.gameObject == EventSystem.current.currentSelectedGameObject)
        {
            btn_repeat_type = 2;
            StartCoroutine("RepeatButton");
        }
    }

    void touchEnded()
    {
        // With one or more touches, the repeat ends when the first touch ends.
        if (Input.touchCount < 1)
            return;

        if (Input.GetTouch(0).phase != TouchPhase.Ended)
            return;

        repeatOff();
    }

    /// <summary>
    /// Applies one step at once, waits 0.5 s before the second step and 0.05 s between later steps,
    /// until repeatOff clears btn_repeating or stops the coroutine.
    /// </summary>
    IEnumerator RepeatButton()
    {
        btn_repeating = true;
        btn_repeat_inteval = 0.5f;
        while (btn_repeating)
        {
            repeatMinusPlus();
            yield return new WaitForSeconds(btn_repeat_inteval);

            btn_repeat_inteval = 0.05f;
        }
    }

    void repeatOff()
    {
        // Stopped by name to match the string-based StartCoroutine calls.
        StopCoroutine("RepeatButton");

        btn_repeating = false;
        btn_repeat_type = 0;
    }

    void repeatMinusPlus()
    {
        if (btn_repeat_type == 1)
        {
            if (gl.BuyPlanePitch[gl.SelectedClass] > gl.MinSeatPitch[gl.SelectedClass])
            {
                gl.PlaySound_PlusMinus();

                gl.BuyPlanePitch[gl.SelectedClass]--;
            }
        }
        else if (btn_repeat_type == 2)
        {
            // The upper limit is 140 percent of the minimum pitch, rounded to nearest: a minimum
            // of 31 gives (int)(43.4 + 0.5) = 43.
            if (gl.BuyPlanePitch[gl.SelectedClass] < (int)(gl.MinSeatPitch[gl.SelectedClass] * 1.4f + 0.5f))
            {
                gl.PlaySound_PlusMinus();

                gl.BuyPlanePitch[gl.SelectedClass]++;
            }
        }

        updateView();
    }

    public void ChangeSeatStyle(int right)
    {
        gl.PlaySound_NextButton();

        if (right == 0)
        {
            // Left steps down and wraps to the last style, right steps up and wraps to 0; with
            // three styles, left from 0 gives 2.
            gl.BuyPlaneSeatType[gl.SelectedClass]--;

            if (gl.BuyPlaneSeatType[gl.SelectedClass] < 0)
                gl.BuyPlaneSeatType[gl.SelectedClass] = max_seat_style - 1;
        }
        else
        {
            gl.BuyPlaneSeatType[gl.SelectedClass]++;

            if (gl.BuyPlaneSeatType[gl.SelectedClass] >= max_seat_style)
                gl.BuyPlaneSeatType[gl.SelectedClass] = 0;
        }

        updateView();
    }

    public void SelectOption(int option)
    {
        gl.PlaySound_ClickButton();

        // updateView redraws check marks only for indices below active_option.
        gl.BuyPlaneSeatOption[gl.SelectedClass, option] = !gl.BuyPlaneSeatOption[gl.SelectedClass, option];

        updateView();
    }

    void initView()
    {
        textClass.text = lang_mgr.getString("class_" + gl.SelectedClass);
        imageClass.sprite = spriteClass[gl.SelectedClass];

        // The background sprite file numbers classes from 1.
        imageSeatStyleBg.sprite = Resources.Load<Sprite>(string.Format("Sprite/Buy_plane/seat/B_st_bg{0}", gl.SelectedClass + 1));
    }

    void updateView()
    {
        // Places the second seat along a 26 degree line from the first, at a distance scaled by
        // pitch over minimum pitch: with spacing 40 the offset is 40 at minimum pitch and 56 at
        // 140 percent.
        float pos_x = (trSeatStyle[0].localPosition.x + seat_image_pitch * Mathf.Cos(Mathf.Deg2Rad * 26.0f) * gl.BuyPlanePitch[gl.SelectedClass] / gl.MinSeatPitch[gl.SelectedClass]);
        float pos_y = (trSeatStyle[0].localPosition.y + seat_image_pitch * Mathf.Sin(Mathf.Deg2Rad * 26.0f) * gl.BuyPlanePitch[gl.SelectedClass] / gl.MinSeatPitch[gl.SelectedClass]);
        trSeatStyle[1].localPosition = new Vector3(pos_x, pos_y, 0);

        // The sprite path combines the 1-based class and the 0-based seat type, and both preview
        // seats share it.
        Sprite seat_image = Resources.Load<Sprite>(string.Format("Sprite/Buy_plane/seat/B_st{0}_{1}", gl.SelectedClass + 1, gl.BuyPlaneSeatType[gl.SelectedClass]));
        for (int i = 0; i < 2; i++)
        {
            imageSeatStyle[i].sprite = seat_image;
        }

        textSeatLevel.text = string.Format("Lv. {0}", gl.BuyPlaneSeatType[gl.SelectedClass] + 1);

        // Each style level adds 40 percent to the class's base seat price: base 100 with type 2
        // gives 100 * 1.8 = 180, shown as "$ 180.0K /seat".
        float buy_plane_seat_price = gl.SeatPrice[gl.SelectedClass] * (gl.BuyPlaneSeatType[gl.SelectedClass]*0.4f + 1);
        textSeatPriceValue.text = string.Format("$ {0:0.0}K /seat", buy_plane_seat_price);

        // This recomputes gl.BuyPlanePrice from the price captured when the panel opened on every
        // updateView call, including every pitch and option change.
        if (gl.IsRenovation)
        {
            if (gl.IsSelectSeatFromPlaneDetail)
            {
                // Coming from plane detail, the single plane costs 40 percent of the base when it
                // has more than 30 * 60 lifetime left; otherwise gl.BuyPlanePrice is left as it
                // is.
                if (gl.Plane[0, gl.SelectedPlaneIndex].lifetime_left > 30 * 60)
                    gl.BuyPlanePrice = (int)(base_plane_price * 0.4f);
            }
            else
            {
                // Otherwise the price is summed over planes in row 0 of gl.Plane of the selected
                // model with order_status 0 that pass checkRenovationPlane: with base 1000, planes
                // with 2000 and 100 left give 400 + 1000 = 1400.
                int buy_plane_price = 0;
                for (int i = 0; i < gl.PlaneNum[0]; i++)
                {
                    if (gl.Plane[0, i].model == gl.SelectedModelIndex && gl.Plane[0, i].order_status == 0 && gl.checkRenovationPlane(i))
                    {
                        if (gl.Plane[0, i].lifetime_left > 30 * 60)
                            buy_plane_price += (int)(base_plane_price * 0.4f);
                        else
                            buy_plane_price += base_plane_price;
                    }
                }

                gl.BuyPlanePrice = buy_plane_price;
            }
        }

        // Check marks are refreshed only when the class has seats.
        if (gl.BuyPlaneSeatNum[gl.SelectedClass] > 0)
        {
            for (int i = 0; i < active_option; i++)
            {
                imageOptionChecks[i].enabled = gl.BuyPlaneSeatOption[gl.SelectedClass, i];
            }
        }

        // Minus is disabled at or below the minimum and plus at or above the 140 percent cap,
        // matching the limits in repeatMinusPlus.
        if (gl.BuyPlanePitch[gl.SelectedClass] <= gl.MinSeatPitch[gl.SelectedClass])
        {
            SetGui.SetButtonDisable(buttonPitchMinus);
            SetGui.SetButtonEnable(buttonPitchPlus);
        }
        else if (gl.BuyPlanePitch[gl.SelectedClass] >= (int)(gl.MinSeatPitch[gl.SelectedClass] * 1.4f + 0.5f))
        {
            SetGui.SetButtonEnable(buttonPitchMinus);
            SetGui.SetButtonDisable(buttonPitchPlus);
        }
        else
        {
            SetGui.SetButtonEnable(buttonPitchMinus);
            SetGui.SetButtonEnable(buttonPitchPlus);
        }

        textPitchValue.text = gl.BuyPlanePitch[gl.SelectedClass].ToString() + " " + lang_mgr.getString("inches");

        seat_configuration_vc.updateView();
    }

    public void Cancel()
    {
        gl.PlaySound_ClickButton();
        
        // Puts back the pitch, seat type and options captured in OnEnable before closing.
        gl.BuyPlanePitch[gl.SelectedClass] = pre_seat_pitch;
        gl.BuyPlaneSeatType[gl.SelectedClass] = pre_seat_type;
        for (int i = 0; i < Option_Max; i++)
        {
            gl.BuyPlaneSeatOption[gl.SelectedClass, i] = pre_seat_option[i];
        }

        gameObject.SetActive(false);

        seat_configuration_vc.setImageSeatPosition();
        seat_configuration_vc.updateView();
    }

    public void Confirm()
    {
        gl.PlaySound_ClosingPage();

        // The edited gl values stay in place; the panel only closes and refreshes the parent.
        gameObject.SetActive(false);

        seat_configuration_vc.setImageSeatPosition();
        seat_configuration_vc.updateView();
    }
}
