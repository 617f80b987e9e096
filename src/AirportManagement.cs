/*
 * Runs the management panel for the airport picked by gl.SelectedCityforAirport and
 * gl.SelectedAirportforAirport in the shared gl.AirportInfo table. Start loads the current
 * next-period costs and name into local copies, draws the income summary and builds the localized
 * labels. Plus and minus buttons edit only the local cost copy, and the setting button enables
 * only while that copy differs from gl. Rename, cost changes and selling go to server scripts as
 * "` "-separated strings. ResponseFromServer writes gl only after the matching "_ok" reply, and
 * the REQUEST values are the request indexes it switches on.
 */
using Etc.Classes.Lang;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class AirportManagement : NetworkObject
{
	private enum REQUEST
	{
		MANAGE_AIRPORT = 0,
		GET_AIRPORT_INFO = 1,
		SELL_AIRPORT = 2,
		RENAME_AIRPORT = 3
	}

	/// <summary>
	/// Found by the "UICanvas" tag in Start and used after successful replies to refresh the
	/// airport overview through updateTotalView.
	/// </summary>
	private AirportUIManager _AirportUIManager;
	public Text textTitle;
	public Button buttonAirportName;
	public Text textAirportName;
	public GameObject _AirportManagementSub;
	public Text textSetAirportNameText;
	public Text textAirportNameText;
	public Text textAirportCodeText;
	public InputField inputAirportName;
	public InputField inputAirportCode;
	public Text textNameChanum;
	public Text textCodeChanum;
	public Button buttonOk;
	public Text textAirportSummaryText;
	public Text textSlotIncomeText;
	public Text textCounterIncomeText;
	public Text textOfficeIncomeText;
	public Text textFuelTankIncomeText;
	public Text textCargoIncomeText;
	public Text textMaintenanceIncomeText;
	public Text textLoungeIncomeText;
	public Text textTaxText;
	public Text textSlotIncome;
	public Text textCounterIncome;
	public Text textOfficeIncome;
	public Text textFuelTankIncome;
	public Text textCargoIncome;
	public Text textMaintenanceIncome;
	public Text textLoungeIncome;
	public Text textTaxIncome;
	public Text textTotalProfitText;
	public Text textTotalProfit;
	public Text textProfitVariation;
	public Text textCurrentSlotText;
	public Text textUsedSlot;
	public Text textTotalSlot;
	public Text textSetCostText;
	public Text textSlotCostText;
	public Text textCounterCostText;
	public Text textOfficeCostText;
	public Text textCargoCostText;
	public Text textLoungeCostText;
	/// <summary>
	/// One label per cost in the order slot, counter, office, warehouse, lounge, matching the
	/// indexes of changeCost and maxCost.
	/// </summary>
	public Text[] textCosts = new Text[5];
	/// <summary>
	/// Two buttons per cost: index j*2 lowers cost j and j*2+1 raises it, so cost 3 uses buttons 6
	/// and 7.
	/// </summary>
	public Button[] buttonsPlusMinus = new Button[10];
	public Button buttonSellAirport;
	public Button buttonSetting;
	/// <summary>
	/// Pending name and code; Ok copies them from the inputs, and the rename reply writes them into
	/// gl.
	/// </summary>
	private string changeAirportName;
	private string changeAirportCode;
	/// <summary>
	/// Upper bound for each cost step, filled by initDate; the plus button disables once changeCost
	/// reaches it.
	/// </summary>
	private int[] maxCost = new int[5];
	/// <summary>
	/// Working copy of the five *_cost_next values; it only reaches gl after a manage_airport_ok
	/// reply.
	/// </summary>
	private int[] changeCost = new int[5];
	/// <summary>
	/// Value read from the get_airport_info reply, kept so the sell reply can credit 90% of it.
	/// </summary>
	private int sell_cost;

	private void Start()
	{
		_AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();
		// initDate must run before updateView, which reads changeCost and maxCost to set the
		// labels and button states.
		initDate();
		updateView();
		updateText();
		// The rename panel starts hidden and opens only through SetAirportName.
		_AirportManagementSub.SetActive(false);
	}

	/// <summary>
	/// Sets the limits and copies the selected airport's stored costs, name and code into the local
	/// fields.
	/// </summary>
	private void initDate()
	{
		int num = 6;
		if (num > 6)
		{
			num = 6;
		}
		// With num at 6, the limits come out as 7, 24, 32, 63 and 96 for slot, counter, office,
		// warehouse and lounge.
		maxCost[0] = (num + 1) * 1;
		maxCost[1] = (num + 2) * 3;
		maxCost[2] = (num + 2) * 4;
		maxCost[3] = (num + 3) * 7;
		maxCost[4] = (num + 10) * 6;
		changeCost[0] = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_cost_next;
		changeCost[1] = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_cost_next;
		changeCost[2] = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_cost_next;
		changeCost[3] = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse_cost_next;
		changeCost[4] = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_cost_next;
		changeAirportName = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name;
		changeAirportCode = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].code;
	}

	private void updateView()
	{
		textAirportName.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name + "(" + gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].code + ")";
		inputAirportName.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name;
		inputAirportCode.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].code;
		textSlotIncome.text = string.Format("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_income));
		textCounterIncome.text = string.Format("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_income));
		textOfficeIncome.text = string.Format("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_income));
		textFuelTankIncome.text = string.Format("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fueltank_income));
		textCargoIncome.text = string.Format("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].storage_income));
		textMaintenanceIncome.text = string.Format("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].maintenance_income));
		textLoungeIncome.text = string.Format("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_income));
		textTaxIncome.text = string.Format("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].tax_income));
		// Sums all eight income figures for the total profit line; for example, 50 + 30 − 100 with
		// the rest zero gives −20, which is drawn in red.
		int num = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_income + gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_income + gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_income + gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fueltank_income + gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].storage_income + gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].maintenance_income + gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_income + gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].tax_income;
		// A zero total shows a black "-" instead of "$0".
		if (num == 0)
		{
			textTotalProfit.color = Color.black;
			textTotalProfit.text = "-";
		}
		else
		{
			if (num > 0)
			{
				textTotalProfit.color = gl.Green;
			}
			else
			{
				textTotalProfit.color = gl.Red;
			}
			textTotalProfit.text = "$" + Currency.currencyL(num);
		}
		textTotalSlot.text = " / " + gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot.ToString();
		textUsedSlot.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot.ToString();
		for (int i = 0; i < 5; i++)
		{
			textCosts[i].text = string.Format("${0}K", changeCost[i]);
		}
		// Minus disables at zero so no cost goes negative, and plus disables at the maximum. Each
		// cost gets the same check in updateTextCost after every change.
		for (int j = 0; j < 5; j++)
		{
			if (changeCost[j] <= 0)
			{
				SetGui.SetButtonDisable(buttonsPlusMinus[j * 2]);
			}
			else
			{
				SetGui.SetButtonEnable(buttonsPlusMinus[j * 2]);
			}
			if (changeCost[j] >= maxCost[j])
			{
				SetGui.SetButtonDisable(buttonsPlusMinus[j * 2 + 1]);
			}
			else
			{
				SetGui.SetButtonEnable(buttonsPlusMinus[j * 2 + 1]);
			}
		}
		// Nothing differs from gl right after loading, so the setting button starts disabled.
		SetGui.SetButtonDisable(buttonSetting);
	}

	public void updateText()
	{
		// Runs only when gl exists. The strings come from the "airportmanagement_" language table
		// for gl.Language.
		if ((bool)gl)
		{
			Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang("language", $"airportmanagement_{gl.Language}");
			textTitle.text = lang.getString("title");
			textAirportSummaryText.text = lang.getString("airportsummary");
			textSlotIncomeText.text = lang.getString("slotincome");
			textCounterIncomeText.text = lang.getString("counterincome");
			textOfficeIncomeText.text = lang.getString("officeincome");
			textFuelTankIncomeText.text = lang.getString("fuelincome");
			textCargoIncomeText.text = lang.getString("cargoincome");
			textMaintenanceIncomeText.text = lang.getString("maintenaceincome");
			textLoungeIncomeText.text = lang.getString("loungeincome");
			textTaxText.text = lang.getString("taxincome");
			textTotalProfitText.text = lang.getString("totalprofit");
			textCurrentSlotText.text = lang.getString("totalslot");
			textSetCostText.text = lang.getString("set_cost");
			textSlotCostText.text = lang.getString("slotcost");
			textCounterCostText.text = lang.getString("countercost");
			textOfficeCostText.text = lang.getString("officecost");
			textCargoCostText.text = lang.getString("cargocost");
			textLoungeCostText.text = lang.getString("loungecost");
			buttonSellAirport.transform.Find("Text").GetComponent<Text>().text = lang.getString("sellairport");
			buttonSetting.transform.Find("Text").GetComponent<Text>().text = lang.getString("setting");
			textSetAirportNameText.text = lang.getString("set_airport_name");
			textAirportNameText.text = lang.getString("airportnametext");
			textAirportCodeText.text = lang.getString("airportcodetext");
			textNameChanum.text = lang.getString("char1");
			textCodeChanum.text = lang.getString("char2");
			buttonOk.transform.Find("Text").GetComponent<Text>().text = lang.getString("ok");
		}
	}

	/// <summary>
	/// Redraws one cost after a plus or minus press. It then enables the setting button only if at
	/// least one of the five costs differs from the stored value, so stepping back to the original
	/// value disables it again.
	/// </summary>
	private void updateTextCost(int idx)
	{
		textCosts[idx].text = string.Format("${0}K", changeCost[idx]);
		if (changeCost[idx] <= 0)
		{
			SetGui.SetButtonDisable(buttonsPlusMinus[idx * 2]);
		}
		else
		{
			SetGui.SetButtonEnable(buttonsPlusMinus[idx * 2]);
		}
		if (changeCost[idx] >= maxCost[idx])
		{
			SetGui.SetButtonDisable(buttonsPlusMinus[idx * 2 + 1]);
		}
		else
		{
			SetGui.SetButtonEnable(buttonsPlusMinus[idx * 2 + 1]);
		}
		if (changeCost[0] != gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_cost_next || changeCost[1] != gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_cost_next || changeCost[2] != gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_cost_next || changeCost[3] != gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse_cost_next || changeCost[4] != gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_cost_next)
		{
			SetGui.SetButtonEnable(buttonSetting);
		}
		else
		{
			SetGui.SetButtonDisable(buttonSetting);
		}
	}

	/// <summary>
	/// Rejects any name that contains a backtick, because the rename request joins its fields with
	/// "` ". An empty string passes.
	/// </summary>
	private bool checkValidName(string str)
	{
		string text = "`";
		foreach (char c in str)
		{
			char[] array = text.ToCharArray();
			for (int i = 0; i < array.Length; i++)
			{
				if (c == array[i])
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Every character must be an uppercase letter A–Z or a digit, so "IC1" passes and "ic1" or
	/// "I-C" fails. The empty string passes here, and the length check is done by the callers.
	/// </summary>
	private bool checkValidCode(string str)
	{
		string text = "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890";
		int length = text.Length;
		int length2 = str.Length;
		int num = 0;
		for (int i = 0; i < length2; i++)
		{
			for (int j = 0; j < length; j++)
			{
				if (str[i] == text[j])
				{
					num++;
				}
			}
			// num counts matches in the alphabet for the current character; zero matches means the
			// character is not allowed.
			if (num == 0)
			{
				return false;
			}
			num = 0;
		}
		return true;
	}

	/// <summary>
	/// Gives early feedback when the name field loses focus. It does not block anything, because Ok
	/// checks everything again.
	/// </summary>
	public void NameFieldEditingDidEnd()
	{
		if (!checkValidName(inputAirportName.text))
		{
			showMessageBox(2, 152);
		}
		else if (inputAirportName.text.Length < 4)
		{
			showMessageBox(2, 201);
		}
	}

	public void CodeFieldEditingDidEnd()
	{
		// Uppercasing first lets lowercase input such as "abc" pass as "ABC".
		inputAirportCode.text = inputAirportCode.text.ToUpper();
		if (!checkValidCode(inputAirportCode.text))
		{
			inputAirportCode.text = string.Empty;
			showMessageBox(2, 106);
		}
		else if (inputAirportCode.text.Length != 3)
		{
			showMessageBox(2, 203);
		}
	}

	/// <summary>
	/// An even btn_idx lowers cost btn_idx/2 and an odd one raises it; for example, btn_idx 5
	/// raises changeCost[2] by 1 unless it is already at maxCost[2].
	/// </summary>
	public void OnMinusPlusCost(int btn_idx)
	{
		if (btn_idx % 2 == 0)
		{
			if (changeCost[btn_idx / 2] > 0)
			{
				gl.PlaySound_PlusMinus();
				changeCost[btn_idx / 2]--;
				updateTextCost(btn_idx / 2);
			}
		}
		else if (changeCost[btn_idx / 2] < maxCost[btn_idx / 2])
		{
			gl.PlaySound_PlusMinus();
			changeCost[btn_idx / 2]++;
			updateTextCost(btn_idx / 2);
		}
	}

	public void SetAirportName()
	{
		gl.PlaySound_ClickButton();
		_AirportManagementSub.SetActive(true);
	}

	/// <summary>
	/// Runs the same checks as the edit-end handlers in order: name characters, name length of at
	/// least 4, code characters, then code length of exactly 3. The first failure shows its message
	/// and stops.
	/// </summary>
	public void Ok()
	{
		gl.PlaySound_ClickButton();
		if (!checkValidName(inputAirportName.text))
		{
			showMessageBox(2, 152);
		}
		else if (inputAirportName.text.Length < 4)
		{
			showMessageBox(2, 201);
		}
		else if (!checkValidCode(inputAirportCode.text))
		{
			inputAirportCode.text = string.Empty;
			showMessageBox(2, 106);
		}
		else if (inputAirportCode.text.Length != 3)
		{
			showMessageBox(2, 203);
		}
		else
		{
			changeAirportName = inputAirportName.text;
			changeAirportCode = inputAirportCode.text;
			_AirportManagementSub.SetActive(false);
			// If neither name nor code changed, the panel just closes and no request is sent.
			if (!changeAirportName.Equals(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name) || !changeAirportCode.Equals(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].code))
			{
				string content = string.Format("{0}` {1}` {2}` {3}` {4}` {5}", gl.SelectedCityforAirport, gl.SelectedAirportforAirport, changeAirportName, changeAirportCode, gl.UserID, gl.Passwd);
				RequestToServer("airport/rename_airport.php", content, 3, 1);
			}
		}
	}

	public void OnCloseSetAirportName()
	{
		gl.PlaySound_ClickButton();
		_AirportManagementSub.SetActive(false);
	}

	/// <summary>
	/// Does not sell yet. It first asks the server for the airport's value, and the sale itself is
	/// sent only after the user confirms message 123.
	/// </summary>
	public void SellAirport()
	{
		gl.PlaySound_ClickButton();
		string content = gl.SelectedCityforAirport + "` " + gl.SelectedAirportforAirport + "` 0` " + gl.UserID + "` " + gl.Passwd;
		RequestToServer("airport/get_airport_info.php", content, 1, 1);
	}

	/// <summary>
	/// Sends all five costs in one request, and only when at least one differs from gl.
	/// </summary>
	public void OnSetting()
	{
		if (changeCost[0] != gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_cost_next || changeCost[1] != gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_cost_next || changeCost[2] != gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_cost_next || changeCost[3] != gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse_cost_next || changeCost[4] != gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_cost_next)
		{
			string content = string.Format("{0}` {1}` {2}` {3}` {4}` {5}` {6}` {7}` {8}", gl.SelectedCityforAirport, gl.SelectedAirportforAirport, changeCost[0], changeCost[1], changeCost[2], changeCost[3], changeCost[4], gl.UserID, gl.Passwd);
			RequestToServer("airport/manage_airport.php", content, 0, 1);
		}
	}

	public void OnClose()
	{
		gl.PlaySound_ClosingPage();
		gl.IsAirportSubView = false;
		Object.Destroy(base.transform.gameObject);
	}

	/// <summary>
	/// Message 123 is the sell confirmation shown from the get_airport_info reply; "yes" sends the
	/// sale with a new request ID.
	/// </summary>
	protected override void closeMessageYes(int message_index)
	{
		base.closeMessageYes(message_index);
		if (message_index == 123)
		{
			string content = Global.GetRequestID().ToString() + "` " + gl.SelectedCityforAirport + "` " + gl.SelectedAirportforAirport + "` " + gl.UserID + "` " + gl.Passwd;
			RequestToServer("airport/sell_airport.php", content, 2, 1);
		}
	}

	/// <summary>
	/// Message 26 is the result box shown after successful replies; closing it closes this view.
	/// </summary>
	protected override void ChangeViewByMessageClose(int message_index)
	{
		base.ChangeViewByMessageClose(message_index);
		if (message_index == 26)
		{
			OnClose();
		}
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		switch (request_idx)
		{
		// Successful cost change: changeCost becomes the stored value. The view closes after
		// either outcome.
		case 0:
			if (content.Equals("manage_airport_ok"))
			{
				showMessageBox(1, 26);
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_cost_next = changeCost[0];
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_cost_next = changeCost[1];
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_cost_next = changeCost[2];
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse_cost_next = changeCost[3];
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_cost_next = changeCost[4];
				_AirportUIManager.updateTotalView();
			}
			else
			{
				showNetworkErrorMessage(content, false);
			}
			OnClose();
			break;
		case 1:
		{
			// The reply is "` "-separated, with the status as the last token and the airport value
			// as the first.
			string[] array4 = Regex.Split(content, "` ");
			if (array4[array4.Length - 1].Equals("get_airport_info_ok"))
			{
				sell_cost = int.Parse(array4[0]);
				// The offer shown is 90% of the value, cut to an int; for example, 1234 gives
				// 1110.
				string content2 = string.Format("$ {0}K", Currency.currency((int)(sell_cost * 0.9)));
				showDelayMessageBox(3, 123, content2, false);
			}
			else
			{
				showNetworkErrorMessage(content, false);
			}
			break;
		}
		case 2:
			if (content.Equals("sell_airport_ok"))
			{
				// Credits the same 90% figure that was shown in the confirmation, then marks the
				// airport as not owned and owned by "National".
				gl.CompanyCash += (int)(sell_cost * 0.9);
				UpdateMoneyView();
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].own = 0;
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owner = "National";
				_AirportUIManager.updateTotalView();
				// Destroys the sub view stored in SceneLoader.WillRemoveSubView, if any, and
				// clears the reference.
				if ((bool)SceneLoader.WillRemoveSubView)
				{
					Object.Destroy(SceneLoader.WillRemoveSubView);
					SceneLoader.WillRemoveSubView = null;
				}
				showDelayMessageBox(1, 26, null, true);
			}
			else
			{
				showNetworkErrorMessage(content, false);
			}
			break;
		case 3:
			// After a successful rename the header, gl and the overview are updated; the input
			// fields already hold the new values.
			if (content.Equals("rename_airport_ok"))
			{
				showMessageBox(1, 26);
				textAirportName.text = changeAirportName + "(" + changeAirportCode + ")";
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name = changeAirportName;
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].code = changeAirportCode;
				_AirportUIManager.updateTotalView();
			}
			else
			{
				showNetworkErrorMessage(content, false);
			}
			break;
		}
	}
}
