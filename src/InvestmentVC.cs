/*
 * Drives the investment screen. It fills the localized labels once. Each time the view is enabled
 * or the service level changes, it recomputes city-investment totals, the monthly customer-service
 * cost, cabin-service summaries and fuel-storage figures from the shared gl state. The plus and
 * minus buttons edit gl.InvestService in place within 0 to 7, and requestServiceInvestChange sends
 * that value to the server. A failed or rejected reply restores the level captured in OnEnable.
 * Sub-views for advertising, city investment, cabin service and fuel trade are created from
 * Resources prefabs, and two of them receive this object through SetParentVC.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Etc.Classes.Lang;

public class InvestmentVC : NetworkObject
{
	private enum REQUEST
	{
		CHANGE_SERVICE_INVEST = 0
	}

	private Lang lang_mgr;

	public RectTransform frame;

	public Text inveTitle;
	public Text textCityInvestText;
	public Text[] textSettingText = new Text[6];
	public Text[] textSettingMemo = new Text[6];
	public Text[] textFood = new Text[6];
	public Text[] textServiceList = new Text[6];
	public Text textCityNumText;
	public Text textCityNum;
	public Text textCityInvestCostText;
	public Text textCityInvestCost;
	public Text textButtonInvest;
	public Text textServiceText;
	public Text textCusomerServiceText;
	public Text textServiceValueText;
	public Text textServiceValue;
	public Text textServiceLevelText;
	public Text textServiceLevel;
	public Text textServiceCostText;
	public Text textServiceCost;
	public Text textPlaneServiceText;
	public Text textButtonSetService;
	public Text inveFuel;
	public Text textFuelTankText;
	public Text textCapacityText;
	public Text inveFuelTrade;
	public Text inveNoTank;
	public Text inveCurrentWholesalePrice;
	public Text serviceLevel;
	public Text customserviceLevel;
	public Text customserviceCurrent;
	public Button serviceMinusButton;
	public Button servicePlusButton;
	public Text customserviceCost;
	public GameObject haveStorage;
	public GameObject haveNotStorage;
	public Button fuelTradeButton;
	public Text fuelTradeButtonText;
	public Text totalFuel;
	public Slider fuelCapacity;
	public Text fuelCapacityText;
	public Image fuelCapacityFill;
	public Text holdingCapacity;
	public Text fuelStorageCapacity;
	public Text fuelAveragePrice;
	public Text currentWholesalePrice;

	/// <summary>
	/// Tank count summed in InitView. UpdateView uses it to size storage at 80 Mℓ per tank and to
	/// choose which fuel panel is shown.
	/// </summary>
	private int total_oil_storage;
	private int[] invest_adv_exp_basic;
	private int invest_svc_exp_basic;
	/// <summary>
	/// Service level captured when the view is enabled. It is restored when the server reports an
	/// error or rejects a change.
	/// </summary>
	private int pre_service_invest;
	/// <summary>
	/// Multiplier applied to the latest fuel price for the displayed wholesale price, so 2.0 is
	/// shown as 1.5.
	/// </summary>
	private float discountRate = 0.75f;

	private Color full_color = new Color(1, 1, 1, 1);
	private Color half_color = new Color(1, 1, 1, 0.5f);

	protected override void Awake()
	{
		base.Awake();
		// Registers this instance globally before InitView runs, so other code going through g can
		// reach it.
		g.investment_vc = this;
		InitView();
	}

	private void OnEnable()
	{
		// Captured before any plus or minus edit, so it always holds the level the screen opened
		// with.
		pre_service_invest = gl.InvestService;
		UpdateView();
	}

	private void InitView()
	{
		if (gl == null)
			return;

		// Labels come from a per-language table chosen by gl.Language. InitView is only called
		// from Awake, so the text reflects the language at that time.
		lang_mgr = new Lang("language", "investment_" + gl.Language.ToString());

		inveTitle.text = lang_mgr.getString("title");
		textCityInvestText.text = lang_mgr.getString("city_invest");
		textCityNumText.text = lang_mgr.getString("city_num");
		textCityInvestCostText.text = lang_mgr.getString("expense");
		textButtonInvest.text = lang_mgr.getString("invest_detail");
		textServiceText.text = lang_mgr.getString("service_list");
		textCusomerServiceText.text = lang_mgr.getString("customerservice");
		textServiceValueText.text = lang_mgr.getString("service_value");
		textServiceLevelText.text = lang_mgr.getString("servicelevel");
		textServiceCostText.text = lang_mgr.getString("expense");
		textPlaneServiceText.text = lang_mgr.getString("set_plane_service");
		textButtonSetService.text = lang_mgr.getString("set_service");
		inveFuel.text = lang_mgr.getString("fuel");
		textFuelTankText.text = lang_mgr.getString("tank_num");
		textCapacityText.text = lang_mgr.getString("tank_capacity");
		inveFuelTrade.text = lang_mgr.getString("fueltrade");
		inveNoTank.text = lang_mgr.getString("notank");
		inveCurrentWholesalePrice.text = lang_mgr.getString("currentwholesaleprice") + " : ";

		customserviceLevel.text = Currency.currency(gl.InvestService);
		customserviceCurrent.text = "( " + lang_mgr.getString("current") + " : " + Currency.currency(gl.InvestService) + " )";

		invest_adv_exp_basic = new int[6];

		// 자신이 가진 유류저장탱크 갯수 sum
		total_oil_storage = 0;
		// Sums fuel_tank over every entry of the 487-by-3 UserAirport grid. The total is not
		// recomputed by UpdateView.
		for (int i = 0; i < 487; i++)
			for (int j = 0; j < 3; j++)
				total_oil_storage += gl.UserAirport[i, j].fuel_tank;
	}

	public void UpdateView()
	{
		if (gl == null)
			return;

		int invest_city_num = 0;
		int invest_city_expense = 0;

		// Counts the current company's cities with invest_level above zero and totals their
		// invest_cost, which is shown as $…K.
		for (int i = 0; i < 487; i++)
		{
			if (gl.UserCity[gl.CompanyIndex, i].invest_level > 0)
			{
				invest_city_num++;
				invest_city_expense += g.gl.UserCity[gl.CompanyIndex, i].invest_cost;
			}
		}

		this.textCityNum.text = invest_city_num.ToString();
		this.textCityInvestCost.text = "$" + Currency.currency(invest_city_expense) + "K";

		// 광고비 기준값
		for (int i = 0; i < invest_adv_exp_basic.Length; i++)
			invest_adv_exp_basic[i] = 0;

		// 서비스 비용 기준값
		invest_svc_exp_basic = 0;

		// 노선의 운영대수
		for (int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++)
			for (int j = 0; j < 5; j++)
				if (gl.Route[gl.CompanyIndex, i].plane_idx[j] != -1)
				{
					// Each route has five plane_idx slots, with -1 meaning empty. The ID is mapped
					// to an index in gl.Plane, and a negative result is skipped.
					int Idx2 = gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, i].plane_idx[j]);

					if (Idx2 < 0)
						continue;

					// Each plane adds its model's max_payload divided by 15 using integer
					// division, so 300 adds 20 and 14 adds 0. After this, every owned airport
					// entry adds (level + 1) × 20, so a level-2 airport adds 60.
					invest_svc_exp_basic += gl.PlaneInfo[gl.Plane[gl.CompanyIndex, Idx2].model].max_payload / 15;
				}

		// 공항 infra
		for (int i = 0; i < 487; i++)
			for (int j = 0; j < 3; j++)
				if (gl.AirportInfo[i, j].own == gl.UserIDNum[gl.CompanyIndex])
					invest_svc_exp_basic += (gl.AirportInfo[i, j].level + 1) * 20;

		// 서비스 비용 계산
		float amount = invest_svc_exp_basic * Mathf.Pow(gl.InvestService, 1.7f) * 1f;
		// Cost grows as the level to the power 1.7. With a base of 100 at level 2, 100 × 2^1.7 ≈
		// 324.9, which is truncated to 324 per month; level 0 always gives 0.
		customserviceCost.text = Currency.currencyL((long)amount) + "/" + lang_mgr.getString("month");

		// 서비스감소/서비스증대 Btn 제어
		if (gl.InvestService <= 0)
		{
			// Button states mirror the 0 to 7 bounds that OnTouchMinusButton and OnTouchPlusButton
			// also enforce.
			SetGui.SetButtonDisable(serviceMinusButton);
			SetGui.SetButtonEnable(servicePlusButton);
		}
		else if (gl.InvestService >= 7)
		{
			SetGui.SetButtonEnable(serviceMinusButton);
			SetGui.SetButtonDisable(servicePlusButton);
		}
		else
		{
			SetGui.SetButtonEnable(serviceMinusButton);
			SetGui.SetButtonEnable(servicePlusButton);
		}

		serviceLevel.text = CustomCurrency("", gl.ServiceLevel[gl.CompanyIndex], "");
		// Replaces the Currency-formatted text set in InitView with the plain level number.
		customserviceLevel.text = gl.InvestService.ToString();

		for (int i = 0; i < 6; i++)
		{
			// Cabin service slots 1 to 6 fill rows 0 to 5, and slot 0 is not displayed.
			if (g.gl.UserCabinService[i + 1].description != null)
				textSettingMemo[i].text = g.gl.UserCabinService[i + 1].description;
			else
				textSettingMemo[i].text = string.Empty;

			if (g.gl.UserCabinService[i + 1].meal_count > 0)
				textFood[i].text = string.Format("{0} / {1}{2}", lang_mgr.getString("meal_type_" + g.gl.UserCabinService[i + 1].meal_level), g.gl.UserCabinService[i + 1].meal_count, lang_mgr.getString("meal_count"));
			else
				textFood[i].text = "-";
			int service_count = 0;
			// Counts how many of the first 11 supply_goods entries are positive. Only that count
			// is shown, not the quantities.
			for (int k = 0; k < 11; k++)
			{
				if (g.gl.UserCabinService[i + 1].supply_goods[k] > 0)
					service_count++;
			}
			if (service_count > 0)
				textServiceList[i].text = string.Format("{0} {1}", service_count, lang_mgr.getString("service_count"));
			else
				textServiceList[i].text = "-";
		}

		if (total_oil_storage > 0)
		{
			haveStorage.SetActive(true);
			haveNotStorage.SetActive(false);
			SetGui.SetButtonEnable(fuelTradeButton);

			// Fill ratio is held fuel divided by 80 × tanks, so 120 Mℓ in 3 tanks gives 120/240 =
			// 0.5, shown as 50.0%. Unity's Slider clamps the value to its range.
			fuelCapacity.value = gl.HoldingFuel / (80 * total_oil_storage);

			holdingCapacity.text = Currency.currency((int)gl.HoldingFuel) + " Mℓ";
			fuelCapacityText.text = string.Format("{0:f1}%", fuelCapacity.value * 100f);
			fuelStorageCapacity.text = Currency.currency(80 * total_oil_storage) + " Mℓ";
			totalFuel.text = total_oil_storage.ToString();
			fuelAveragePrice.text = "( " + lang_mgr.getString("averagepurchaseprice") + " : $ " + Currency.currencyL(gl.AveFuelPrice) + "/Mℓ )";
			// The {0:#.0} pattern shows the discounted FuelPriceHistory[0] with one decimal place.
			currentWholesalePrice.text = "$ " + string.Format("{0:#.0}", gl.FuelPriceHistory[0] * discountRate) + "K/Mℓ";
		}
		else
		{
			haveStorage.SetActive(false);
			haveNotStorage.SetActive(true);

			totalFuel.text = "0";
			SetGui.SetButtonDisable(fuelTradeButton);
		}
	}

	public void OnFuelValueChanged()
	{
		if (gl == null)
			return;

		// Redraws only the percent label from the slider's current value, leaving every other
		// figure untouched.
		fuelCapacityText.text = string.Format("{0:f1}%", fuelCapacity.value * 100f);
	}

	public void requestServiceInvestChange()
	{
		// Sends the level, user ID and password, separated by backtick-space.
		string str = String.Format("{0}` {1}` {2}", gl.InvestService, gl.UserID, gl.Passwd);
		// The reply comes back through ResponseFromServer or ResponseErrorFromServer, tagged with
		// CHANGE_SERVICE_INVEST.
		RequestToServer("invest/change_service_invest.php", str, (int)REQUEST.CHANGE_SERVICE_INVEST, 1);
	}

	public void OnTouchMinusButton()
	{
		if (gl.InvestService > 0)
		{
			gl.PlaySound_PlusMinus();
			// Changes the shared level before any server reply and flags the company management
			// view, while pre_service_invest keeps the fallback value.
			gl.InvestService--;
			UpdateView();
			g.company_management_vc.SvcInvestChanged = true;
		}
	}

	public void OnTouchPlusButton()
	{
		if (gl.InvestService < 7)
		{
			gl.PlaySound_PlusMinus();
			gl.InvestService++;
			UpdateView();
			g.company_management_vc.SvcInvestChanged = true;
		}
	}

	public void OnTouchModify()
	{
		gl.PlaySound_OpeningPage();
		// DontRequireReceiver lets SendMessage pass this object to the new view without an error
		// if no component handles SetParentVC.
		GameObject ad_view = (GameObject)Instantiate(Resources.Load("SubView/Investment/AdvertisementVC") as GameObject);
		ad_view.SendMessage("SetParentVC", this.gameObject, SendMessageOptions.DontRequireReceiver);
	}

	public void OnCityInvestment()
	{
		gl.PlaySound_OpeningPage();
		GameObject invest_list_view = (GameObject)Instantiate(Resources.Load("SubView/Investment/CityInvestmentListVC") as GameObject);
	}

	public void OnTouchSetService()
	{
		gl.PlaySound_OpeningPage();

		// Resets the route index and selects service set 1 in shared state before the cabin
		// service view is created.
		gl.MakeRouteIdx = 0;
		gl.SelectServiceSet[0] = 1;
		GameObject invest_list_view = (GameObject)Instantiate(Resources.Load("SubView/Investment/CabinServiceVC") as GameObject);
	}

	public void OnTouchTrade()
	{
		gl.PlaySound_OpeningPage();

		GameObject trade_view = (GameObject)Instantiate(Resources.Load("SubView/Investment/FuelTradeVC") as GameObject);
		trade_view.SendMessage("SetParentVC", this.gameObject, SendMessageOptions.DontRequireReceiver);
	}

	protected override void ResponseErrorFromServer(string error, int request_idx)
	{
		base.ResponseErrorFromServer(error, request_idx);
		if (request_idx == (int)REQUEST.CHANGE_SERVICE_INVEST)
		{
			// Rolls back to the level captured in OnEnable after the base class has handled the
			// error.
			gl.InvestService = pre_service_invest;
			UpdateView();
		}
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		if (request_idx == (int)REQUEST.CHANGE_SERVICE_INVEST)
		{
			if (content.Equals("change_service_invest_ok"))
			{
				// On success the new level stays and the company management view changes tab. Any
				// other reply is shown as an error and rolled back.
				g.company_management_vc.changeTab();
			}
			else
			{
				this.showNetworkErrorMessage(content, false);
				gl.InvestService = pre_service_invest;
				UpdateView();
			}
		}
	}

	/**
	 * 소수점 자른 숫자 형태 표시
	 */
	private string CustomCurrency(string head, float value, string tail)
	{
		// head and tail are inserted into the format string itself, so they act as custom-format
		// text. With empty head and tail, 1234.567f gives "1,234.57".
		return string.Format("{0:" + head + "#,0.00" + tail + "}", value);
	}

	private string CustomCurrency(string head, long value, string tail)
	{
		// Integer overloads drop decimals, so 1234567 gives "1,234,567".
		return string.Format("{0:" + head + "#,0" + tail + "}", value);
	}

	private string CustomCurrency(string head, int value, string tail)
	{
		return string.Format("{0:" + head + "#,0" + tail + "}", value);
	}

	public void OnTouchDebug()
	{
		if (gl == null)
			return;

		Debug.Log("#\tD E B U G\t#");
		Debug.Log(String.Empty);

		// Flips total_oil_storage between 0 and 2 and redraws, which switches the fuel panel. The
		// summed tank count is lost until InitView runs again.
		if (total_oil_storage > 0)
		{
			total_oil_storage = 0;
			UpdateView();
		}
		else
		{
			total_oil_storage = 2;
			UpdateView();
		}

		Debug.Log(string.Empty);
		Debug.Log("################");
	}
}
