/*
 * Dialog that sets satisfaction and lifetime ranges for a renovation and previews how many planes
 * they cover and the total price. The ranges live in the gl.SetRenovation* fields. The two
 * double-handle sliders and eight plus/minus buttons both edit them and move each other to match,
 * and every change calls updateView to refresh the labels, the button states and the totals.
 * Lifetime is stored at ten times the slider's scale. OK hands control to
 * g.plane_list_detail_vc.OKFromSetRenovation and closes; Cancel only closes.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class SetRenovation : NetworkObject
{
    private Lang lang_mgr;

    public RectTransform frame;
    public Text textTitle;
    public Text TextSetSatisfactionText;
    public DoubleHandlesSlider doubleHandlesSliderSatisfaction;
    public Text TextSetLifeTimeText;
    public DoubleHandlesSlider doubleHandlesSliderLifetime;
    /// <summary>
    /// Labels for min satisfaction, max satisfaction, min lifetime and max lifetime, in that order.
    /// </summary>
    public Text[] textMinMax = new Text[4];
    public Text textMessageBottom;
    public Text textTotalPlaneText;
    public Text textTotalPlane;
    public Text textTotalCostText;
    public Text textTotalCost;
    /// <summary>
    /// Minus/plus pairs as used in OnPlusMinusRepeat: min satisfaction 0 and 1, max satisfaction 2
    /// and 3, min lifetime 4 and 5, max lifetime 6 and 7.
    /// </summary>
    public Button[] buttonPlusMinus = new Button[8];
    public Button buttonCancel;
    public Button buttonOK;

    private int font_size;

    private const int ASCII_FONT_SIZE = 30;
    private const int UNICODE_FONT_SIZE = 25;
    private const int MIN_SATISFATION = 0;
    private const int MAX_SATISFATION = 80;
    /// <summary>
    /// Also used as the lifetime step and as the divisor between stored lifetime and slider units.
    /// </summary>
    private const int MIN_LIFETIME = 10;
    private const int MAX_LIFETIME = 2200;


    void Start()
	{
		lang_mgr = new Lang("language", "planelist_" + gl.Language.ToString());

        // Languages 0, 2 and 3 get size 30; every other language gets 25.
        font_size = UNICODE_FONT_SIZE;
        if (gl.Language == 0 || gl.Language == 2 || gl.Language == 3)
        {
            font_size = ASCII_FONT_SIZE;
        }

        textTitle.text = lang_mgr.getString("set_renovation");

        TextSetSatisfactionText.text = lang_mgr.getString("set_standard_satisfaction");
        TextSetSatisfactionText.fontSize = font_size;
        TextSetLifeTimeText.text = string.Format("{0} ({1})", lang_mgr.getString("set_standard_life"), lang_mgr.getString("month"));
        TextSetLifeTimeText.fontSize = font_size;
        textMessageBottom.text = lang_mgr.getString("renovation_will_be_started");
        textMessageBottom.fontSize = font_size;
        textTotalPlaneText.text = lang_mgr.getString("plane_num");
        textTotalCostText.text = lang_mgr.getString("total_price");

		buttonCancel.transform.Find("Text").GetComponent< Text > ().text = lang_mgr.getString("cancel");
		buttonOK.transform.Find("Text").GetComponent< Text > ().text = lang_mgr.getString("ok");

        // Each opening resets the ranges to their full bounds, dropping any earlier choice.
        gl.SetRenovationMinSatisfaction = MIN_SATISFATION;
        gl.SetRenovationMaxSatisfaction = MAX_SATISFATION;
        gl.SetRenovationMinLifetime = MIN_LIFETIME;
        gl.SetRenovationMaxLifetime = MAX_LIFETIME;

        doubleHandlesSliderSatisfaction.MinValue = gl.SetRenovationMinSatisfaction;
        doubleHandlesSliderSatisfaction.MaxValue = gl.SetRenovationMaxSatisfaction;
        // The slider shows stored lifetime divided by 10, so the range 10 to 2200 becomes 1 to
        // 220.
        doubleHandlesSliderLifetime.MinValue = gl.SetRenovationMinLifetime / MIN_LIFETIME;
        doubleHandlesSliderLifetime.MaxValue = gl.SetRenovationMaxLifetime / MIN_LIFETIME;

        updateView();
	}


    /// <summary>
    /// Refreshes the range labels, the enabled state of each plus/minus pair, and the plane count
    /// and total price from the current gl values.
    /// </summary>
    private void updateView()
    {
        // min Satisfatcion
        if (gl.SetRenovationMinSatisfaction == MIN_SATISFATION)
        {
            // The pair is disabled at either limit of min satisfaction, which keeps it at least
            // one below max; the else branch re-enables both buttons.
            SetGui.SetButtonDisable(buttonPlusMinus[0]);
        }
        else if (gl.SetRenovationMinSatisfaction == gl.SetRenovationMaxSatisfaction - 1)
        {
            SetGui.SetButtonDisable(buttonPlusMinus[1]);
        }
        else
        {
            SetGui.SetButtonEnable(buttonPlusMinus[0]);
            SetGui.SetButtonEnable(buttonPlusMinus[1]);
        }
        textMinMax[0].text = gl.SetRenovationMinSatisfaction + "%";
        

        // max Satisfatcion
        if (gl.SetRenovationMaxSatisfaction <= gl.SetRenovationMinSatisfaction + 1)
        {
            // Mirrors the min case: minus stops when max is within one of min, and plus stops at
            // MAX_SATISFATION.
            SetGui.SetButtonDisable(buttonPlusMinus[2]);
        }
        else if (gl.SetRenovationMaxSatisfaction >= MAX_SATISFATION)
        {
            SetGui.SetButtonDisable(buttonPlusMinus[3]);
        }
        else
        {
            SetGui.SetButtonEnable(buttonPlusMinus[2]);
            SetGui.SetButtonEnable(buttonPlusMinus[3]);
        }
        textMinMax[1].text = gl.SetRenovationMaxSatisfaction + "%";


        // min Lifetime
        if (gl.SetRenovationMinLifetime == MIN_LIFETIME)
        {
            SetGui.SetButtonDisable(buttonPlusMinus[4]);
        }
        else if (gl.SetRenovationMinLifetime == gl.SetRenovationMaxLifetime - MIN_LIFETIME)
        {
            SetGui.SetButtonDisable(buttonPlusMinus[5]);
        }
        else
        {
            SetGui.SetButtonEnable(buttonPlusMinus[4]);
            SetGui.SetButtonEnable(buttonPlusMinus[5]);
        }
        // Shown in slider units, so a stored 120 appears as 12.
        textMinMax[2].text = string.Format("{0}", gl.SetRenovationMinLifetime / MIN_LIFETIME);


        // max Lifetime
        if (gl.SetRenovationMaxLifetime <= gl.SetRenovationMinLifetime + MIN_LIFETIME)
        {
            SetGui.SetButtonDisable(buttonPlusMinus[6]);
        }
        else if (gl.SetRenovationMaxLifetime >= MAX_LIFETIME)
        {
            SetGui.SetButtonDisable(buttonPlusMinus[7]);
        }
        else
        {
            SetGui.SetButtonEnable(buttonPlusMinus[6]);
            SetGui.SetButtonEnable(buttonPlusMinus[7]);
        }
        textMinMax[3].text = string.Format("{0}", gl.SetRenovationMaxLifetime / MIN_LIFETIME);

        // update price info
        int plane_num = 0;
        int total_price = 0;

        // Counts planes of gl.CompanyIndex with order_status 0 that gl.checkRenovationPlane
        // accepts. A SelectedModelIndex of -1 takes every model; any other value takes only that
        // model.
        for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++)
        {
            if (gl.SelectedModelIndex == -1)
            {
				if(gl.Plane[gl.CompanyIndex, i].order_status == 0 && gl.checkRenovationPlane(i))
                {
                    plane_num++;
                    total_price += CalcPlanePriceSatisfaction(i);
                }
            }
            else
            {
                if (gl.Plane[gl.CompanyIndex, i].model == gl.SelectedModelIndex 
                    && gl.Plane[gl.CompanyIndex, i].order_status == 0
					&& gl.checkRenovationPlane(i))
                {
                    plane_num++;
                    total_price += CalcPlanePriceSatisfaction(i);
                }
            }
        }

        textTotalPlane.text = string.Format("{0}", plane_num);
        textTotalCost.text = string.Format("${0} K", Currency.currency(total_price));
    }


    /// <summary>
    /// Renovation price for one plane: a base of 10% of the model price minus its max_payload, plus
    /// a seat charge per class, plus satisfaction steps per seat, cut to 40% when lifetime_left is
    /// above GameConstants.RenovationLatelyPlaneLifeTime.
    /// </summary>
    private int CalcPlanePriceSatisfaction(int plane_idx)
    {
        int value = 0;

        // 항공기 기본가격
        value = (int)((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].price)*0.1f) - gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].max_payload;

        int[] seatNum = new int[3];				// 클래스 좌석 수
        int[] seatPitch = new int[3];			// 클래스 좌석 간격
        int[,] classify = new int[3, 4];		// 클래스의 만족도에 따른 분류    
        int[] comp = new int[3];				// 클래스의 만족도에 따른 분류    
        // Rows are the three seat classes; columns are the multipliers for the four parts decoded
        // into classify.
        float[,] satisfationIndex = new float[,] {{1,0.3f,1.6f,2.4f},{1.4f,0.3f,2.4f,2.4f},{1.8f,0.3f,3.6f,2.4f} };	// 각 클래스의 만족도 지수

        // 변수 초기화
        for (int i = 0; i < 3; i++)
        {
            seatNum[i] = gl.Plane[gl.CompanyIndex, plane_idx].seat_num[i];
            seatPitch[i] = gl.Plane[gl.CompanyIndex, plane_idx].seat_pitch[i];
        }
        for (int i = 0; i < 3; i++)
        {
            // 클래스 컴포텐트 1차 산출.
            comp[i] = gl.Plane[gl.CompanyIndex, plane_idx].seat_classify[i] % 8;
            // 여기서부터는 클래스 컴포넌트 2차 산출
            classify[i, 3] = gl.Plane[gl.CompanyIndex, plane_idx].seat_classify[i] / 64;
            // Bit 5 here, and bits 4 and 3 below. classify[i,3] takes everything from 64 up, so it
            // goes above 1 for values of 128 or more. For seat_classify 109, comp is 5 and columns
            // 0 to 3 are 1, 0, 1, 1.
            classify[i, 2] = (gl.Plane[gl.CompanyIndex, plane_idx].seat_classify[i] % 64) / 32;
            classify[i, 1] = (gl.Plane[gl.CompanyIndex, plane_idx].seat_classify[i] % 64 % 32) / 16;
            classify[i, 0] = (gl.Plane[gl.CompanyIndex, plane_idx].seat_classify[i] % 64 % 32 % 16) / 8;
        }


        float[] ratio = new float[3];

        for (int i = 0; i < 3; i++)
        {
            // 각 좌석이 가격에서 차지하는 비율 계산
            ratio[i] = seatNum[i] * gl.SeatRatio[i] * ((float)seatPitch[i] / (float)gl.MinSeatPitch[i]) / gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].max_payload;
        }
        if (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].classnum == 1)
        {
            ratio[0] = 1.0f;
            ratio[1] = ratio[2] = 0;
        }
        if (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].classnum == 2)
        {
            ratio[2] = 0;
        }

        for (int i = 0; i < 3; i++)
        {
            // The seat charge grows 40% per comp level: comp 5 gives a factor of 3.0, so 100 seats
            // at SeatPrice 10 add 3000.
            value += (int)((float)(seatNum[i]) * (float)gl.SeatPrice[i] * ((float)comp[i] * 0.4f + 1.0f));
        }
        for (int i = 0; i < 3; i++)
        {
            // Each part adds seat count times its multiplier, truncated per term: 100 seats in
            // class 1 with classify[1,2] set add 240.
            for (int j = 0; j < 4; j++)
            {
                // 각 단계별 가격 산출.
                value += (int)((float)gl.Plane[gl.CompanyIndex, plane_idx].seat_num[i] * (float)classify[i, j] * satisfationIndex[i, j]);
            }
        }



        // A value of 5000 becomes 2000 here.
        if (gl.Plane[gl.CompanyIndex, plane_idx].lifetime_left > GameConstants.RenovationLatelyPlaneLifeTime)
        {
            value = (int)(value * 0.4f);
        }

        return value;
    }


	/// <summary>
	/// Slider callback: index 0 reads the satisfaction slider and any other index reads the
	/// lifetime slider; both ends are written to gl before updateView runs.
	/// </summary>
	public void updateDoubleHandlesSlider(int slider_idx )
	{
        if (slider_idx == 0)
        {
            gl.SetRenovationMinSatisfaction = (int)doubleHandlesSliderSatisfaction.MinValue;
            gl.SetRenovationMaxSatisfaction = (int)doubleHandlesSliderSatisfaction.MaxValue;

            textMinMax[0].text = gl.SetRenovationMinSatisfaction + "%";
            textMinMax[1].text = gl.SetRenovationMaxSatisfaction + "%";
        }
        else
        {
            // Slider values are truncated and scaled back by 10, so stored lifetime stays a
            // multiple of MIN_LIFETIME.
            gl.SetRenovationMinLifetime = (int)doubleHandlesSliderLifetime.MinValue * MIN_LIFETIME;
            gl.SetRenovationMaxLifetime = (int)doubleHandlesSliderLifetime.MaxValue * MIN_LIFETIME;

            textMinMax[2].text = (gl.SetRenovationMinLifetime / MIN_LIFETIME).ToString();
            textMinMax[3].text = (gl.SetRenovationMaxLifetime / MIN_LIFETIME).ToString();
        }

        updateView();
	}

    /// <summary>
    /// Each case checks the same limit that updateView uses to disable its button, so a repeated
    /// press past the limit changes nothing; the slider handle is moved to the new value.
    /// </summary>
    public void OnPlusMinusRepeat(int btn_idx)
    {
		gl.PlaySound_PlusMinus ();
        switch (btn_idx)
        {
            case 0:   // min Satisfaction -
                if (gl.SetRenovationMinSatisfaction > MIN_SATISFATION)
                {
                    gl.SetRenovationMinSatisfaction--;
                    doubleHandlesSliderSatisfaction.MinValue = gl.SetRenovationMinSatisfaction;
                }
                break;
            case 1:   // min Satisfaction +
                // Keeps at least one point between min and max satisfaction.
                if (gl.SetRenovationMinSatisfaction < gl.SetRenovationMaxSatisfaction - 1)
                {
                    gl.SetRenovationMinSatisfaction++;
                    doubleHandlesSliderSatisfaction.MinValue = gl.SetRenovationMinSatisfaction;
                }
                break;
            case 2:   // max Satisfaction -
                if (gl.SetRenovationMaxSatisfaction > gl.SetRenovationMinSatisfaction + 1)
                {
                    gl.SetRenovationMaxSatisfaction--;
                    doubleHandlesSliderSatisfaction.MaxValue = gl.SetRenovationMaxSatisfaction;
                }
                break;
            case 3:   // max Satisfaction +
                if (gl.SetRenovationMaxSatisfaction < MAX_SATISFATION)
                {
                    gl.SetRenovationMaxSatisfaction++;
                    doubleHandlesSliderSatisfaction.MaxValue = gl.SetRenovationMaxSatisfaction;
                }
                break;
            case 4:   // min Lifetime -
                if(gl.SetRenovationMinLifetime > MIN_LIFETIME)
                {
                    gl.SetRenovationMinLifetime -= MIN_LIFETIME;
                    doubleHandlesSliderLifetime.MinValue = gl.SetRenovationMinLifetime / MIN_LIFETIME;
                }
                break;
            case 5:   // min Lifetime +
                // Keeps min lifetime at least one step of 10 below max.
                if (gl.SetRenovationMinLifetime < gl.SetRenovationMaxLifetime - MIN_LIFETIME)
                {
                    gl.SetRenovationMinLifetime += MIN_LIFETIME;
                    doubleHandlesSliderLifetime.MinValue = gl.SetRenovationMinLifetime / MIN_LIFETIME;
                }
                break;
            case 6:   // max Lifetime -
                if (gl.SetRenovationMaxLifetime > gl.SetRenovationMinLifetime + MIN_LIFETIME)
                {
                    gl.SetRenovationMaxLifetime -= MIN_LIFETIME;
                    doubleHandlesSliderLifetime.MaxValue = gl.SetRenovationMaxLifetime / MIN_LIFETIME;
                }
                break;
            case 7:   // max Lifetime +
                if (gl.SetRenovationMaxLifetime < MAX_LIFETIME)
                {
                    gl.SetRenovationMaxLifetime += MIN_LIFETIME;
                    doubleHandlesSliderLifetime.MaxValue = gl.SetRenovationMaxLifetime / MIN_LIFETIME;
                }
                break;
            default:
                break;
        }

        updateView();
    }

    public void Cancel()
    {
        gl.PlaySound_ClickButton();
        Destroy(this.gameObject);
    }

    public void OK()
    {
        // With no g.plane_list_detail_vc the press does nothing and the dialog stays open.
        if(g.plane_list_detail_vc != null)
        {
            g.plane_list_detail_vc.OKFromSetRenovation();
            Destroy(this.gameObject);
        }
	}
}
