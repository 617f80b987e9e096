/*
 * Shows one plane's details in one of three modes picked by global flags: a new plane being
 * ordered (gl.IsOrdering), a used plane on the market (gl.IsUsedPlaneDetail), or a plane owned by
 * company gl.CompanyIndex. Start picks the model and calls updateView, which hides every optional
 * element and then fills in only the ones for the active mode. Navigation buttons open other views
 * by instantiating prefabs from Resources and then destroy this one. Sell, return, withdraw and
 * buy go to the server through RequestToServer. The request index passed there selects the case in
 * ResponseFromServer, and message box indices tie closeMessageYes and ChangeViewByMessageClose to
 * the questions and results shown.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class PlaneDetail : NetworkObject
{
	Etc.Classes.Lang.Lang lang_mgr;
	
	public GameObject objUpgrade_Element;
	public GameObject objDottedLine_Element;
	public GameObject objHorizontalLine1_Element;
	public GameObject objMonthlyCostOrRenovationTurn_Element;
	public GameObject objPlaneValue_Element;
	public GameObject objLifeSpan_Element;
	public GameObject objPlanePriceOrDownPayment_Element;

	public RectTransform rectTrSeatNumElement;
	public RectTransform rectTrSeatNumBg;
	public RectTransform rectTrRouteOrPlaneStatusBg;

	public Text textTitle;
	public Text textPlaneInfo;
	public Text textPlaneName;
	public Text textTotalSeatNum;
	public Text textMaxPayload;
	public Text textSatisfaction;
	public Text textFuelEfficiency;
	public Text textFlightRange;
	public Text textSpeed;
	public Text textScheduleChange;
	public Text textMonthlyCostOrRenovationTurnText;
	public Text textMonthlyCostOrRenovationTurn;
	public Text textPlaneValue;
	public Text textPriceOrDownPaymentText;
	public Text textPriceOrDownPayment;
	public Text textLifespan;
	public Text textLengthText;
	public Text textHeightText;
	public Text textWingSpanText;
	public Text textLength;
	public Text textHeight;
	public Text textWingSpan;

	public Text textRouteOrPlaneStatus;
	public Text[] textSeatNum;
	
	public Image imageMaxPayload;
	public Image imagePayload;
	public Image imageSatisfaction;
	public Image imageMonthlyCostOrRenovationTurnIcon;
	public Image[] imageSeat;
	public Image[] imageUpgrade;
	
	
	public Button buttonClose;
	public Button buttonBgClose;
	public Button buttonBack;
	public Button buttonNextOrSell;
	public Button buttonUpgrade;
	public Button buttonRenovation;
	public Button buttonRouteManagement;
	
	public Sprite spriteMontlyCost;
	public Sprite spriteRenovationTurn;
	public Sprite[] spritePayload;
	public Sprite[] spriteEngineUpgrade;
	public Sprite[] spriteCoatingUpgrade;
	
	public PlaneModel plane_model;
	
	int font_size;
	int model_idx;
	
	const int ASCII_FONT_SIZE = 28;
	const int UNICODE_FONT_SIZE = 25;

	enum REQUEST
	{
		RETURN_LEASE,
		WITHDRAW_USED_PLANE,
		BUY_USED_PLANE
	};

	REQUEST request_idx;
	
	void Start()
	{
		// Registers this instance globally so other views can reach the open detail panel.
		g.plane_detail_vc = this;

		// Strings come from the language table whose key is "planelist_" followed by the numeric
		// language setting.
		lang_mgr = new Etc.Classes.Lang.Lang("language", "planelist_" + gl.Language);

		font_size = UNICODE_FONT_SIZE;
		
		// Languages 0, 2 and 3 get the larger size (28); every other language keeps 25.
		if (gl.Language == 0 || gl.Language == 2 || gl.Language == 3) {
			font_size = ASCII_FONT_SIZE;
		}
		
		

		textTitle.text = lang_mgr.getString("airplane_detail");
		textLengthText.text = lang_mgr.getString("length");
		textHeightText.text = lang_mgr.getString("height");
		textWingSpanText.text = lang_mgr.getString("wingspan");

		// The flags are checked in the same order as in updateView and Back, so ordering wins over
		// used-plane detail and owned planes are the fallback. Only the owned plane loads its
		// model with true as the second argument.
		if (gl.IsOrdering)
		{
			model_idx = gl.BuyPlaneIdx;

			plane_model.loadModel(gl.BuyPlaneIdx, false);
		}
		else if (gl.IsUsedPlaneDetail)
		{
			model_idx = gl.SelectedUsedPlane.model;

			plane_model.loadModel(gl.SelectedUsedPlane.model, false);
		}
		else
		{
			model_idx = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model;

			plane_model.loadModel(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model, true);
		}
		
		// The view has to be filled before the tutorial lock below, because updateView reactivates
		// buttonBack.
		updateView();
		
		if(gl.TutorialOn) {
			SetGui.SetButtonDisable(buttonBack);
			SetGui.SetButtonDisable(buttonClose);
		}
	}
	
	void OnEnable()
	{
		// Tells the main game view this sub-view is open, keyed by the GameObject's instance ID;
		// OnDisable removes the same key.
		g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), 1);
	}

	void OnDisable()
	{
		g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
	}
	
	void updateView()
	{
		// Everything optional is hidden and cleared first, so nothing from an earlier state
		// remains when this is called again, as it is after a withdraw response.
		objUpgrade_Element.SetActive(false);
		objDottedLine_Element.SetActive(false);
		objHorizontalLine1_Element.SetActive(false);
		objMonthlyCostOrRenovationTurn_Element.SetActive(false);
		
		objPlaneValue_Element.SetActive(false);
		objLifeSpan_Element.SetActive(false);
		objPlanePriceOrDownPayment_Element.SetActive(false);
		
		imageMaxPayload.enabled = false;
		textMaxPayload.text = string.Empty;
		
		// Assumes imageSeat and textSeatNum each hold at least Global.MAX_CLASS entries.
		for(int i=0;i<Global.MAX_CLASS;i++)
		{
			this.imageSeat[i].enabled = false;
			this.textSeatNum[i].text = string.Empty;
		}

		this.textPriceOrDownPaymentText.text = string.Empty;
		this.textPriceOrDownPayment.text = string.Empty;
		this.textMonthlyCostOrRenovationTurnText.text = string.Empty;
		this.textMonthlyCostOrRenovationTurn.text = string.Empty;
		this.textPlaneValue.text = string.Empty;
		this.textLifespan.text = string.Empty;
		this.textRouteOrPlaneStatus.text = string.Empty;

		rectTrRouteOrPlaneStatusBg.gameObject.SetActive(false);


		buttonBack.gameObject.SetActive(false);
		buttonNextOrSell.gameObject.SetActive(false);
		buttonRenovation.gameObject.SetActive(false);
		buttonUpgrade.gameObject.SetActive(false);
		buttonRouteManagement.gameObject.SetActive(false);
		
		if(gl.IsOrdering)
		{
			textPlaneName.text = gl.PlaneInfo[gl.BuyPlaneIdx].name;
			// A class count of zero is shown as payload: the first seat entry appears with a "t"
			// suffix and the second payload sprite. Otherwise the max payload line is enabled,
			// which later also switches the seat box to its taller layout.
			if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 0)
			{
				imagePayload.sprite = spritePayload[1];
				textTotalSeatNum.text = string.Format("{0}t", gl.BuyPlaneSeatNum[0]);
			}
			else
			{
				imageMaxPayload.enabled = true;
				textMaxPayload.text = gl.PlaneInfo[gl.BuyPlaneIdx].max_payload.ToString();
				imagePayload.sprite = spritePayload[0];
				// The total always adds the first three entries, but only the first classnum slots
				// are shown. For example, seats {12, 30, 150} with classnum 2 show a total of 192,
				// slots 0 and 1 read 12 and 30, and slot 2 stays blank.
				int totalSeatNum = gl.BuyPlaneSeatNum[2] + gl.BuyPlaneSeatNum[1] + gl.BuyPlaneSeatNum[0];
				textTotalSeatNum.text = totalSeatNum.ToString();
				for(int i=0;i<Global.MAX_CLASS;i++)
				{
					if (i < gl.PlaneInfo[gl.BuyPlaneIdx].classnum)
					{
						this.imageSeat[i].enabled = true;
						this.textSeatNum[i].text = gl.BuyPlaneSeatNum[i].ToString();
					}
					else break;
				}
			}

			// Satisfaction is kept in tenths of a percent, so 853 is shown as "85.3%".
			textSatisfaction.text = string.Format("{0:0.0}%", gl.BuyPlaneSatisfaction / 10.0f);
			textFuelEfficiency.text = string.Format("{0:0.0}", gl.PlaneInfo[gl.BuyPlaneIdx].fuel_efficiency);
			textSpeed.text = string.Format("{0:0.00} mach", gl.PlaneInfo[gl.BuyPlaneIdx].speed);
			// The schedule change figure is always shown as "+0%".
			textScheduleChange.text = string.Format("+{0}%", 0);
			
			// Distance unit 0 shows kilometres; any other value converts with gl.Kilometers2Miles
			// and shows miles.
			if (gl.DistanceUnits == 0)
				textFlightRange.text = string.Format("{0}km", Currency.currency(gl.PlaneInfo[gl.BuyPlaneIdx].flight_range));
			else
				textFlightRange.text = string.Format("{0}mi", Currency.currency(gl.Kilometers2Miles(gl.PlaneInfo[gl.BuyPlaneIdx].flight_range)));

			if(gl.IsBuying)
			{
				imageUpgrade[0].sprite = spriteEngineUpgrade[gl.BuyPlaneEngine];
				imageUpgrade[1].sprite = spriteCoatingUpgrade[gl.BuyPlaneCoating];
			}
			
			objDottedLine_Element.SetActive(true);
			
			// Buying shows the full list price. Leasing shows a monthly cost of 1.5% of the price
			// and a down payment of 20%, each truncated to an int. A price of 12345 gives 185 per
			// month and 2469 down.
			if(gl.IsBuying)
			{
				objPlanePriceOrDownPayment_Element.gameObject.SetActive(true);
				textPriceOrDownPayment.text = Currency.currencyDollorK(gl.PlaneInfo[gl.BuyPlaneIdx].price);
			}
			else
			{

				objMonthlyCostOrRenovationTurn_Element.SetActive(true);
				objPlanePriceOrDownPayment_Element.SetActive(true);
				imageMonthlyCostOrRenovationTurnIcon.sprite = spriteMontlyCost;
				textMonthlyCostOrRenovationTurn.text = Currency.currencyDollorK((int)(gl.PlaneInfo[gl.BuyPlaneIdx].price * 0.015f)) + "/" + lang_mgr.getString("month");
				textMonthlyCostOrRenovationTurn.color = ImageColor._SkyBlue;
				textPriceOrDownPayment.text = Currency.currencyDollorK((int)(gl.PlaneInfo[gl.BuyPlaneIdx].price * 0.2f));
			}
			
			
			textLength.text = string.Format("{0:0.0}m", gl.PlaneInfo[gl.BuyPlaneIdx].length);
			textHeight.text = string.Format("{0:0.0}m", gl.PlaneInfo[gl.BuyPlaneIdx].height);
			textWingSpan.text = string.Format("{0:0.0}m", gl.PlaneInfo[gl.BuyPlaneIdx].wing_span);
			
			buttonBack.gameObject.SetActive(true);
			buttonBack.GetComponentInChildren<Text>().text = lang_mgr.getString("back");
			
			buttonNextOrSell.gameObject.SetActive(true);
			buttonNextOrSell.GetComponentInChildren<Text>().text = lang_mgr.getString("next");
		}
		else if(gl.IsUsedPlaneDetail)
		{
			textPlaneName.text = gl.PlaneInfo[gl.SelectedUsedPlane.model].name;
			if (gl.PlaneInfo[gl.SelectedUsedPlane.model].classnum == 0)
			{
				imagePayload.sprite = spritePayload[1];
				textTotalSeatNum.text = string.Format("{0}t", gl.SelectedUsedPlane.seat_num[0]);
			}
			else
			{
				imageMaxPayload.enabled = true;
				textMaxPayload.text = gl.PlaneInfo[gl.SelectedUsedPlane.model].max_payload.ToString();
				imagePayload.sprite = spritePayload[0];
				int totalSeatNum = gl.SelectedUsedPlane.seat_num[2] + gl.SelectedUsedPlane.seat_num[1] + gl.SelectedUsedPlane.seat_num[0];
				textTotalSeatNum.text = totalSeatNum.ToString();
				for(int i=0;i<Global.MAX_CLASS;i++)
				{
					if (i < gl.PlaneInfo[gl.SelectedUsedPlane.model].classnum)
					{
						this.imageSeat[i].enabled = true;
						this.textSeatNum[i].text = gl.SelectedUsedPlane.seat_num[i].ToString();
					}
					else break;
				}
			}
			
			textSatisfaction.text = string.Format("{0:0.0}%", gl.SelectedUsedPlane.satisfaction/10);
			textFuelEfficiency.text = string.Format("{0:0.0}", gl.SelectedUsedPlane.fuel_efficiency);
			textSpeed.text = string.Format("{0:0.00} mach", gl.SelectedUsedPlane.speed);
			textScheduleChange.text = string.Format("+{0}%", 0);
			
			if (gl.DistanceUnits == 0)
				textFlightRange.text = Currency.currency(gl.SelectedUsedPlane.flight_range) + "km";
			else
				textFlightRange.text = Currency.currency(gl.Kilometers2Miles(gl.SelectedUsedPlane.flight_range)) + "mi";
			
			imageUpgrade[0].sprite = spriteEngineUpgrade[gl.SelectedUsedPlane.engine];
			imageUpgrade[1].sprite = spriteCoatingUpgrade[gl.SelectedUsedPlane.coating];
			
			// A used plane always shows its upgrade icons, market value and remaining lifespan.
			objHorizontalLine1_Element.SetActive(true);
			objPlaneValue_Element.gameObject.SetActive(true);
			textPlaneValue.text = Currency.currencyDollorK(gl.SelectedUsedPlane.value);
			objLifeSpan_Element.gameObject.SetActive(true);
			if (gl.SelectedUsedPlane.lifetime_left <= 0)
				textLifespan.color = gl.Red;
			else
				textLifespan.color = Color.white;
				
			int lifetime_left_ordered;
			int lifetime_left_year_ordered;
			int lifetime_left_month_ordered;
			
			// Lifespan counts 10 units per month and 120 per year. -275 becomes 275, which is 2
			// years and (27 % 12) = 3 months, shown as "-" plus 2 years and 3 months in red. The
			// year part is left out when it is zero, so 95 shows 9 months only.
			lifetime_left_ordered = Mathf.Abs(gl.SelectedUsedPlane.lifetime_left);
			
			lifetime_left_year_ordered = lifetime_left_ordered/120;
			lifetime_left_month_ordered = (lifetime_left_ordered/10)%12;

			string lifetime_left_string;
			lifetime_left_string = "";
			if(gl.SelectedUsedPlane.lifetime_left < 0)
				lifetime_left_string += "-";
			if(lifetime_left_year_ordered > 0)
				lifetime_left_string += lifetime_left_year_ordered + lang_mgr.getString("year");
			lifetime_left_string += lifetime_left_month_ordered + lang_mgr.getString("month");

			textLifespan.text = lifetime_left_string;
			
			textLength.text = string.Format("{0:0.0}m", gl.PlaneInfo[gl.SelectedUsedPlane.model].length);
			textHeight.text = string.Format("{0:0.0}m", gl.PlaneInfo[gl.SelectedUsedPlane.model].height);
			textWingSpan.text = string.Format("{0:0.0}m", gl.PlaneInfo[gl.SelectedUsedPlane.model].wing_span);
			
			buttonBack.gameObject.SetActive(true);
			buttonBack.GetComponentInChildren<Text>().text = lang_mgr.getString("back");
			
			buttonNextOrSell.gameObject.SetActive(true);
			buttonNextOrSell.GetComponentInChildren<Text>().text = lang_mgr.getString("buy");

			// The player cannot buy back his own plane
			if(gl.CompanyName[(int)COMPANY.USER].Equals(gl.SelectedUsedPlane.company))
			{
				SetGui.SetButtonDisable(buttonNextOrSell);
			}
			else
				SetGui.SetButtonEnable(buttonNextOrSell);

		}
		else
		{
			textPlaneName.text = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].name;
			if (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].classnum == 0)
			{
				imagePayload.sprite = spritePayload[1];
				textTotalSeatNum.text = string.Format("{0}t", gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_num[0]);
			}
			else
			{
				imageMaxPayload.enabled = true;
				textMaxPayload.text = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].max_payload.ToString();
				imagePayload.sprite = spritePayload[0];
				int totalSeatNum = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_num[2] + gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_num[1] + gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_num[0];
				textTotalSeatNum.text = totalSeatNum.ToString();
				for(int i=0;i<Global.MAX_CLASS;i++)
				{
					if (i < gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].classnum)
					{
						this.imageSeat[i].enabled = true;
						this.textSeatNum[i].text = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_num[i].ToString();
					}
					else break;
				}
			}
			
			textSatisfaction.text = string.Format("{0:0.0}%", gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].satisfaction/10);
			textSpeed.text = string.Format("{0:0.00} mach", gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].speed);
			textFuelEfficiency.text = string.Format("{0:0.0}", gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].fuel_efficiency);
			textScheduleChange.text = string.Format("+{0}%", 0);


			if (gl.DistanceUnits == 0)
				textFlightRange.text = Currency.currency(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].flight_range) + "km";
			else
				textFlightRange.text = Currency.currency(gl.Kilometers2Miles(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].flight_range)) + "mi";
			

			// A value of zero marks a leased plane, which shows no upgrade icons.
			if(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].value > 0)
			{
				objUpgrade_Element.SetActive(true);
				imageUpgrade[0].sprite = spriteEngineUpgrade[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].engine];
				imageUpgrade[1].sprite = spriteCoatingUpgrade[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].coating];
			}
			
			objHorizontalLine1_Element.SetActive(true);

			// The info row has three cases. A leased plane shows its monthly lease cost
			// (sell_price) per month. A plane that is not ordered and was renovated in an earlier
			// turn shows the months since renovation. Any other plane shows nothing there.
			if(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].value == 0)
			{
				objMonthlyCostOrRenovationTurn_Element.SetActive(true);
				imageMonthlyCostOrRenovationTurnIcon.sprite = spriteMontlyCost;
				textMonthlyCostOrRenovationTurn.text = Currency.currencyDollorK(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].sell_price) + "/mo";
				textMonthlyCostOrRenovationTurn.color = ImageColor._Gray;


				buttonRouteManagement.gameObject.SetActive(true);
				// Route management is shown in every case but can only be used by the user's own
				// company and only when the plane flies a route (route_idx of 0 or more).
				if (gl.CompanyIndex == (int)COMPANY.USER && gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].route_idx >= 0)
				{
					SetGui.SetButtonEnable(buttonRouteManagement);
				}
				else
				{
					SetGui.SetButtonDisable(buttonRouteManagement);
				}

			}
			else if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status <= 0
				&& gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].renovated_turn > 0
				&& (gl.TurnNum - gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].renovated_turn) > 0)
			{
				objMonthlyCostOrRenovationTurn_Element.SetActive(true);
				imageMonthlyCostOrRenovationTurnIcon.sprite = spriteRenovationTurn;
				textMonthlyCostOrRenovationTurn.text = (gl.TurnNum - gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].renovated_turn) + " mo";
				textMonthlyCostOrRenovationTurn.color = ImageColor._Gray;

				buttonRouteManagement.gameObject.SetActive(true);
				if (gl.CompanyIndex == (int)COMPANY.USER && gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].route_idx >= 0)
				{
					SetGui.SetButtonEnable(buttonRouteManagement);
				}
				else
				{
					SetGui.SetButtonDisable(buttonRouteManagement);
				}
			}
			else {

				buttonRouteManagement.gameObject.SetActive(true);
				if (gl.CompanyIndex == (int)COMPANY.USER && gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].route_idx >= 0) {
					SetGui.SetButtonEnable(buttonRouteManagement);
				} else {
					SetGui.SetButtonDisable(buttonRouteManagement);
				}
			}

			
			objPlaneValue_Element.gameObject.SetActive(true);
			if(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].value == 0)
				textPlaneValue.text = lang_mgr.getString("leased");
			else
				textPlaneValue.text = Currency.currencyDollorK(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].value);
			objLifeSpan_Element.SetActive(true);
			// Uses the same lifespan encoding as the used-plane branch: 10 units per month and 120
			// per year.
			if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].lifetime_left <= 0)
				textLifespan.color = gl.Red;
			else
				textLifespan.color = Color.white;
				
			int lifetime_left;
			int lifetime_left_year;
			int lifetime_left_month;
			
			lifetime_left = Mathf.Abs(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].lifetime_left);
			
			lifetime_left_year = lifetime_left/120;
			lifetime_left_month = (lifetime_left/10)%12;

			string lifetime_left_string;
			lifetime_left_string = "";
			if(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].lifetime_left < 0)
				lifetime_left_string += "-";
			if(lifetime_left_year > 0)
				lifetime_left_string += lifetime_left_year + lang_mgr.getString("year");

			lifetime_left_string += lifetime_left_month + lang_mgr.getString("month");

			textLifespan.text = lifetime_left_string;
			
			textLength.text = string.Format("{0:0.0}m", gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].length);
			textHeight.text = string.Format("{0:0.0}m", gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].height);
			textWingSpan.text = string.Format("{0:0.0}m", gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].wing_span);
			
			buttonBack.gameObject.SetActive(true);
			buttonBack.GetComponentInChildren<Text>().text = lang_mgr.getString("back");

			// Renovation needs a plane that is neither ordered nor listed (order_status 0), has
			// seat classes, is owned rather than leased, and has lifespan left.
			if(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status == 0 && gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].classnum > 0 && gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].value > 0
				&& gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].lifetime_left > 0)
			{
				buttonRenovation.gameObject.SetActive(true);
				buttonRenovation.GetComponentInChildren<Text>().text = lang_mgr.getString("renovation");
			}
			
			if(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status == 0 && gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].value > 0
				&& gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].lifetime_left > 0) {

				// The upgrade button appears under the same ownership and status rules, but only
				// while something can still be upgraded: engine below 3 or no coating yet.
				if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].engine < 3
					|| gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].coating == 0) {
					buttonUpgrade.gameObject.SetActive(true);
					buttonUpgrade.GetComponentInChildren<Text>().text = lang_mgr.getString("upgrade");
				}
			}

			if(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].value == 0) // Lease
				buttonNextOrSell.GetComponentInChildren<Text>().text = lang_mgr.getString("return_this_plane");
			else if(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status < 0) // Withdraw
				buttonNextOrSell.GetComponentInChildren<Text>().text = lang_mgr.getString("withdraw");
			else
				buttonNextOrSell.GetComponentInChildren<Text>().text = lang_mgr.getString("sell_this_plane");

			// The sell, return or withdraw button is only shown outside the new-route flow, when
			// the plane is not on order (order_status of 0 or less) and has no route (-1).
			if(gl.IsNewRoute == false && gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status <= 0 && gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].route_idx == -1)
			{
				buttonNextOrSell.gameObject.SetActive(true);
			}

			rectTrRouteOrPlaneStatusBg.gameObject.SetActive(true);
			// A positive order_status means ordered, a negative one means listed on the market,
			// and 0 falls through to the route check.
			if(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status > 0)
			{
				textRouteOrPlaneStatus.color = gl.Cyan;
				textRouteOrPlaneStatus.text = lang_mgr.getString("ordered");
			}
			else if(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status < 0)
			{
				textRouteOrPlaneStatus.color = gl.Cyan;
				textRouteOrPlaneStatus.text = lang_mgr.getString("selling_on_market");
			}
			else if(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].route_idx == -1)
			{
				textRouteOrPlaneStatus.color = gl.Red;
				textRouteOrPlaneStatus.text = lang_mgr.getString("unused");
			}
			else
			{
				int route_idx = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].route_idx;
				textRouteOrPlaneStatus.color = ImageColor._White;
				// route_idx is an identifier, not a slot, so gl.getRouteArrayIndex maps it to the
				// route array entry whose two cities form the label.
				textRouteOrPlaneStatus.text = gl.City[gl.Route[gl.CompanyIndex, gl.getRouteArrayIndex(route_idx)].city[0]].name + " - " + gl.City[gl.Route[gl.CompanyIndex, gl.getRouteArrayIndex(route_idx)].city[1]].name;
			}
		}
		
		// The enabled state of imageMaxPayload set above selects the layout: 96/92 heights with
		// the satisfaction icon at x 15.2 for seated planes, 60/58 with it at -109.8 otherwise.
		if(imageMaxPayload.enabled)
		{
			rectTrSeatNumElement.sizeDelta = new Vector2(rectTrSeatNumElement.sizeDelta.x, 96);
			rectTrSeatNumBg.sizeDelta = new Vector2(rectTrSeatNumBg.sizeDelta.x, 92);
			imageSatisfaction.rectTransform.anchoredPosition = new Vector2(15.2f, imageSatisfaction.rectTransform.anchoredPosition.y);
		}
		else
		{
			rectTrSeatNumElement.sizeDelta = new Vector2(rectTrSeatNumElement.sizeDelta.x, 60);
			rectTrSeatNumBg.sizeDelta = new Vector2(rectTrSeatNumBg.sizeDelta.x, 58);
			imageSatisfaction.rectTransform.anchoredPosition = new Vector2(-109.8f, imageSatisfaction.rectTransform.anchoredPosition.y);
		}

		if(rectTrRouteOrPlaneStatusBg.gameObject.activeSelf)
		{
			// The status background is sized to the text's preferred width plus 78 so the label
			// fits its frame.
			rectTrRouteOrPlaneStatusBg.sizeDelta = new Vector2(textRouteOrPlaneStatus.preferredWidth+78, rectTrRouteOrPlaneStatusBg.sizeDelta.y);
		}
	}
	
	void testPlaneModel()
	{
		// Loads and shows the selected plane's current model, then advances its model index by one
		// and wraps to 0 at 165, so repeated calls step through models 0 to 164.
		plane_model.loadModel(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model, true);
		updateView();
		gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model++;
		if(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model >= 165)
			gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model = 0;
	}
	
	public void Back()
	{
		gl.PlaySound_BackButton();

		// Ordering only reactivates the existing order view, which stays alive while hidden. The
		// other modes instantiate their previous view fresh. The plane list detail view also needs
		// SetView called after it is created.
		if (gl.IsOrdering)
		{
			g.order_plane_vc.gameObject.SetActive(true);
		}
		else if (gl.IsUsedPlaneDetail)
		{
			GameObject objTemp = (GameObject)Instantiate(Resources.Load("SubView/BuyPlane/OrderPlaneVC"));
		}
		else if(gl.IsNewRoute || gl.IsPlaneDetailFromSelectPlanes) {
			GameObject objTemp = (GameObject)Instantiate(Resources.Load("SubView/MakeRoute/SelectPlanesVC"));
		}
		else
		{
			var objTemp = (GameObject)Instantiate(Resources.Load("SubView/PlaneList/PlaneListDetailVC"));
			var eT = objTemp.GetComponent<PlaneListDetail>();
			eT.SetView();
		}
		Destroy(gameObject);
	}
	
	public void Uprade()
	{
		gl.PlaySound_OpeningPage();
		// The flags are set before the upgrade view is instantiated, so they are already in place
		// when it starts.
		gl.IsBuying = false;
		gl.IsRenovation = true;
		GameObject objTemp = (GameObject)Instantiate(Resources.Load("SubView/BuyPlane/UpgradePlaneVC"));
		Destroy(gameObject);
	}
	
	public void Renovate()
	{
		gl.IsRenovation = true;
		
		// Copies the plane's model and per-class seat count, pitch and packed seat code into the
		// purchase globals, so the seat configuration view edits this plane.
		gl.BuyPlaneIdx = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model;
		for(int i=0;i<Global.MAX_CLASS;i++)
		{
			gl.BuyPlaneSeatNum[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_num[i];
			gl.BuyPlanePitch[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_pitch[i];
			gl.BuyPlaneSeat[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_classify[i];
		}
		for (int i = 0; i < Global.MAX_CLASS; i++) {
			// The packed code splits as follows: value % 8 is the seat type, bits 8, 16 and 32 set
			// options 0, 1 and 2, and any value of 64 or more sets option 3. For 93: type 5,
			// option 3 on, 93 % 64 = 29, so option 2 is off and options 1 and 0 are on.
			gl.BuyPlaneSeatType[i] = gl.BuyPlaneSeat[i] % 8;
			gl.BuyPlaneSeatOption[i, 3] = (gl.BuyPlaneSeat[i]/64 == 0)? false:true;
			gl.BuyPlaneSeatOption[i, 2] = (gl.BuyPlaneSeat[i]%64/32 == 0)? false:true;
			gl.BuyPlaneSeatOption[i, 1] = (gl.BuyPlaneSeat[i]%64%32/16 == 0)? false:true;
			gl.BuyPlaneSeatOption[i, 0] = (gl.BuyPlaneSeat[i]%64%32%16/8 == 0)? false:true;
		}

		
		gl.IsSelectSeatFromPlaneDetail = true;
		GameObject objTemp = (GameObject)Instantiate(Resources.Load("SubView/BuyPlane/SeatConfigurationVC"));
		Destroy(gameObject);
	}
	
	public void NextOrSellThisPlane()
	{
		if (gl.IsOrdering)
		{
			// Seated planes and leases go on to seat configuration. Buying a plane with no seat
			// classes skips straight to upgrades.
			if ((gl.PlaneInfo[model_idx].classnum > 0) || (gl.IsBuying == false))
			{
				GameObject objTemp = (GameObject)Instantiate(Resources.Load("SubView/BuyPlane/SeatConfigurationVC"));
				
				// Tutorial step 8 waits for this click before advancing.
				if(gl.TutorialOn && gl.TutorialIdx == 8)
				{
					SceneLoader.tutorialMgr.Next ();
				}
			}
			else
			{
				GameObject objTemp = (GameObject)Instantiate(Resources.Load("SubView/BuyPlane/UpgradePlaneVC"));
			}
			Destroy(gameObject);
		}
		else if(gl.IsUsedPlaneDetail)
		{
			// Counts the user's planes with route_idx of 0 or less as unused toward the limit.
			int unused_plane_count = 0;
			for(int i=0;i<gl.PlaneNum[(int)COMPANY.USER];i++)
			{
				if(gl.Plane[(int)COMPANY.USER, i].route_idx <= 0)
					unused_plane_count++;
			}

			int unused_plane_limit;
			// The limit rises with fleet size: 50 below 500 planes, 75 from 500, 100 from 1000.
			// With 600 planes and 80 unused, 80 > 75, so message 192 is shown with "75".
			if(gl.PlaneNum[(int)COMPANY.USER] >= 1000)
				unused_plane_limit = 100;
			else if(gl.PlaneNum[(int)COMPANY.USER] >= 500)
				unused_plane_limit = 75;
			else
				unused_plane_limit = 50;

			// Checks run in order and only the first failure is reported: too many unused planes,
			// then not enough cash, then a fleet of 6000 or more. Only when all pass is the buy
			// question shown.
			if (unused_plane_count > unused_plane_limit)
				showMessageBox(InfoMessageController.TYPE_CORRECT, 192, unused_plane_limit.ToString(), false);
			else if(gl.CompanyCash < gl.SelectedUsedPlane.sell_price)
				showMessageBox(InfoMessageController.TYPE_CORRECT, 44);
			else if(gl.PlaneNum[(int)COMPANY.USER] >= 6000)
				showMessageBox(InfoMessageController.TYPE_CORRECT, 73);
			else
				showMessageBox(InfoMessageController.TYPE_QUESTION, 42);	// buy this plane?
		}
		else
		{
				// The button is disabled while the withdraw request is pending and is re-enabled
				// only on a successful response. Post fields are joined with "` ".
				if(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status < 0)
				{
					SetGui.SetButtonDisable(buttonNextOrSell);
					string postData = gl.Plane[0, gl.SelectedPlaneIndex].idx.ToString()+ "` " + gl.UserID + "` " + gl.Passwd;
					RequestToServer("plane/withdraw_used_plane.php", postData, 1, 1);
				}
				else if(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].value != 0)
				{
					gl.PlaySound_OpeningSubMenu();
					// Selling opens its own view on top and leaves this one open.
					GameObject objTemp = (GameObject)Instantiate(Resources.Load("SubView/PlaneList/SellPlaneVC"));
				}
				else
					showMessageBox(InfoMessageController.TYPE_QUESTION, 64); // return leased plane?
		}
	}
	
	public void GoRoute()
	{
		gl.PlaySound_OpeningPage();
		// The plane's route identifier is turned into an array slot for gl.SelectedRoute, and
		// RouteManagement.FromView records where the route view was opened from.
		gl.SelectedRoute = gl.getRouteArrayIndex(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].route_idx);
		
		RouteManagement.FromView = RouteManagement.FromViewType.PlaneDetail;
		GameObject objTemp = (GameObject)Instantiate(Resources.Load("SubView/MakeRoute/RouteManagementVC"));
		objTemp.transform.SetParent(SceneLoader.GameMainScene.transform);
		objTemp = null;

		Destroy(gameObject);
	}
	
	public void Close()
	{
		gl.PlaySound_ClosingPage();
		// The hidden order view is brought back when closing from an order. IsUsedPlaneDetail is
		// cleared so a later detail view does not open in used-plane mode.
		if(gl.IsOrdering)
		{
			g.order_plane_vc.gameObject.SetActive(true);
		}
		gl.IsUsedPlaneDetail = false;
		Destroy(gameObject);
	}
	
	public void Help()
	{
		gl.PlaySound_HelpButton();
		gl.HelpNum = 1; // Planelist
		GameObject objPlaneListHelp = Resources.Load("SubView/HelpVC") as GameObject;
		Instantiate(objPlaneListHelp);
	}

	protected override void closeMessageYes(int message_index)
	{
		base.closeMessageYes (message_index);
		switch(message_index)
		{
		
		// Request index 2 sends the reply to the buy-used-plane case of ResponseFromServer.
		case 42: // buy this plane

			string postData = Global.GetRequestID() + "` " + gl.SelectedUsedPlane.seller_id.ToString() + "` " + gl.SelectedUsedPlane.idx.ToString() + "` " + gl.UserID + "` " + gl.Passwd;

			RequestToServer("plane/buy_used_plane.php", postData, 2, 1);
		break;
		
		
		case 64: // return leased plane
			// Request index 0 sends the reply to the sell or return case. The third field is sent
			// as 0.
			string postData2 = string.Format("{0}` {1}` {2}` {3}` {4}", Global.GetRequestID(), gl.Plane[(int)COMPANY.USER, gl.SelectedPlaneIndex].idx, 0, gl.UserID, gl.Passwd);
			RequestToServer("plane/sell_plane.php", postData2, 0, 1);
			break;
		}
	}
	
	protected override void ChangeViewByMessageClose(int message_index)
	{
		base.ChangeViewByMessageClose(message_index);

		switch (message_index)
		{
		// After the result messages from ResponseFromServer (41, 65, 198) are dismissed, the view
		// goes back as if Back was pressed.
		case 41: // "buy_used_plane_ok"
			Back();
			break;

		case 65: // "Plane sold"
			Back();
			break;

		case 198: // "sold_already"
			Back();
			break;

		}
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		switch(request_idx)
		{
		
		case 0: //Sell/Return Leased Plane
			if(content.Equals("sell_plane_ok"))
			{
				// On success the sold or returned plane is removed by shifting later planes down
				// one slot. With 5 planes and slot 1 selected, 2, 3 and 4 move to 1, 2 and 3 and
				// the count drops to 4. The index map is then rebuilt.
				showDelayMessageBox(InfoMessageController.TYPE_INFO, 65, null, true);
				for(int i=gl.SelectedPlaneIndex; i<(gl.PlaneNum[(int)COMPANY.USER]-1); i++)
				{
					gl.CopyPlaneData(i, i+1);
				}
				gl.PlaneNum[(int)COMPANY.USER]--;
				gl.ResetPlaneArrayIndex((int)COMPANY.USER);
				g.game_main_vc.updateValueText();
			}
			else
				showNetworkErrorMessage(content, false);
			break;

		case 1: //Withdraw plane from secondary market

			if(content.Equals("withdraw_used_plane_ok"))
			{
				// A successful withdraw clears the market listing and redraws, so the status and
				// buttons reflect the plane as it is now.
				gl.Plane[(int)COMPANY.USER, gl.SelectedPlaneIndex].order_status = 0;

				updateView();
				SetGui.SetButtonEnable(buttonNextOrSell);

			}
			else if(content.Equals("sold_already"))
			{
				// "sold_already" means the plane was bought before the withdraw arrived. It is
				// removed locally the same way as a sale, and closing message 198 leads back.
				for(int i=gl.SelectedPlaneIndex; i<(gl.PlaneNum[(int)COMPANY.USER]-1); i++)
				{
					gl.CopyPlaneData(i, i+1);
				}
				gl.PlaneNum[(int)COMPANY.USER]--;
				gl.ResetPlaneArrayIndex((int)COMPANY.USER);
				showMessageBox(InfoMessageController.TYPE_CORRECT, 198, null, true);
				g.game_main_vc.updateValueText();
			}
			else 
				showNetworkErrorMessage(content, false);

			break;

		case 2: // Buy Used Plane

			if(content.Equals("buy_used_plane_ok"))
			{
				showDelayMessageBox(InfoMessageController.TYPE_INFO, 41, null, true);
				// Cash is deducted locally and the plane is appended at slot PlaneNum with
				// order_status 1, no route, and seat pitch and layout reset to 0.
				gl.CompanyCash -= gl.SelectedUsedPlane.sell_price;
				UpdateMoneyView();
				if (gl.PlaneNum[(int)COMPANY.USER] == 0)
				{
					// The new idx is 1 for an empty fleet, otherwise the last plane's idx plus
					// one. With 3 planes and the last idx 7, the new plane goes in slot 3 with idx
					// 8.
					gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]].idx = 1;
				}
				else
				{
					gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]].idx = gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]-1].idx + 1;
				}
				gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]].order_status = 1;
				gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]].model = gl.SelectedUsedPlane.model;
				gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]].route_idx = -1;
				gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]].satisfaction = gl.SelectedUsedPlane.satisfaction;
				gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]].value = gl.SelectedUsedPlane.value;
				gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]].lifetime_left = gl.SelectedUsedPlane.lifetime_left;
				for(int i=0;i<Global.MAX_CLASS;i++)
				{
					gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]].seat_num[i] = gl.SelectedUsedPlane.seat_num[i];
					gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]].seat_pitch[i] = 0;
					gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]].seat_classify[i] = 0;
				}
				gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]].engine = gl.SelectedUsedPlane.engine;
				gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]].coating = gl.SelectedUsedPlane.coating;
				gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]].flight_range = gl.SelectedUsedPlane.flight_range;
				gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]].fuel_efficiency = gl.SelectedUsedPlane.fuel_efficiency;
				gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]].speed = gl.SelectedUsedPlane.speed;
				
				// The idx-to-slot map has to be written while PlaneNum still equals the new slot,
				// so the count is incremented only after it.
				gl.PlaneArrayIndex[(int)COMPANY.USER][gl.Plane[(int)COMPANY.USER, gl.PlaneNum[(int)COMPANY.USER]].idx] = gl.PlaneNum[(int)COMPANY.USER];

				gl.PlaneNum[(int)COMPANY.USER]++;
				g.game_main_vc.updateValueText();
			}
			else
				showNetworkErrorMessage(content, false);
	
			break;
		
		}
	}
}
