/*
 * Shows and edits one city's investment and branch state for the current company, with the city
 * chosen by g.gl.SelectedInvestmentCityIdx and all game data read from the shared g.gl. Start
 * copies the stored invest level into a local working value, then updateText loads the labels and
 * updateView works out route counts, airport ownership and branch eligibility before calling
 * setInvestment to draw the gauge and cost. The plus and minus buttons change only the local
 * level, and OnConfirm sends it to the server. The branch button goes through a message box to
 * closeMessageYes, which sends the request. ResponseFromServer writes the result into g.gl only
 * when the server returns its success string.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class CityInvestmentVC : NetworkObject {

	/// <summary>
	/// Each value, cast to int, is the request_idx given to RequestToServer and matched again in
	/// ResponseFromServer.
	/// </summary>
	private enum REQUEST
	{
		BRANCH_OPEN,
		SET_INVEST_LEVEL,
	}
	
	public Text textTitle;
	public Image imageFlag;
	public Text textCityName;
	public Image imagePromo;
	public Image imageHub;
	public Text textBusinessValueText;
	public Text textBusinessValue;
	public Text textTravelValueText;
	public Text textTravelValue;
	public Text textCityAwarenessText;
	public Text textCityAwareness;
	public Text textBranchText;
	public Text textBranchCostText;
	public Text textBranchCost;
	public Button buttonBranch;
	public Image iconRoutePlane;
	public Text textRouteNum;
	public Text textAwareness;
	public Text textStandardAwareness;
	public GameObject FrameNoneHub;
	public Text textNonHub;
	public Text textInvestmentText;
	public Button buttonMinus;
	public Button buttonPlus;
	public Text textInvestmentCostText;
	public Text textInvestmentCost;
	public Button buttonConfirm;

	/// <summary>
	/// Nine cells match the maximum level of 9. spriteGuage[0] is the empty cell and entries 1 to 9
	/// fill cell i with sprite i+1. spriteButton[0] styles the open button and [1] the close
	/// button.
	/// </summary>
	public Image[] imageGuage = new Image[9];
	public Sprite[] spriteButton = new Sprite[2];
	public Sprite[] spriteGuage  = new Sprite[10];

	/// <summary>
	/// Pending level, kept within 0 to 9 by OnPlus and OnMinus. It can differ from the stored
	/// invest_level until the server confirms the change.
	/// </summary>
	private int investment_level;
	private Lang lang_mgr;
	/// <summary>
	/// These flags are set by updateView and read later by OnBranchOpen and OnConfirm, so
	/// updateView must have run before those buttons act.
	/// </summary>
	private bool enableBranchOpen;
	private bool runningRoute;
	private bool insert_plane;
	private bool _check_owned_airport;

	/// <summary>
	/// Stays -1 unless updateView finds a branch city that has too few routes.
	/// </summary>
	private int not_enough_route_branch_idx = -1;

	void Start () {
		investment_level = g.gl.UserCity[g.gl.CompanyIndex, g.gl.SelectedInvestmentCityIdx].invest_level;
		updateText ();
		updateView ();
	}

	void updateText()
	{
		// lang_mgr is kept in a field because updateView reads the branch button strings from it,
		// so updateText must run first.
		lang_mgr = new Lang ("language", "city_investment_" + g.gl.Language.ToString ());
		textTitle.text = lang_mgr.getString ("city_investment");
		textBusinessValueText.text = lang_mgr.getString ("business_value");
		textTravelValueText.text = lang_mgr.getString ("travel_value");
		textCityAwarenessText.text = lang_mgr.getString ("namevalue");
		textBranchText.text = lang_mgr.getString ("branch");
		textInvestmentText.text = lang_mgr.getString ("set_invest_level");
		textInvestmentCostText.text = lang_mgr.getString ("monthly_invest_cost");
		buttonConfirm.transform.Find ("Text").GetComponent<Text> ().text = lang_mgr.getString ("confirm");
		textNonHub.text = lang_mgr.getString ("non_hub");
	}

	void updateView()
	{
		imageFlag.sprite = g.gl.createNationalFlagSprite (g.gl.SelectedInvestmentCityIdx);
		textCityName.text = g.gl.City [g.gl.SelectedInvestmentCityIdx].name;
		textBusinessValue.text = g.gl.City [g.gl.SelectedInvestmentCityIdx].busi_level.ToString();
		textTravelValue.text = g.gl.City [g.gl.SelectedInvestmentCityIdx].tour_level.ToString();
		textCityAwareness.text = string.Format ("{0:F1}",g.gl.UserCity[g.gl.CompanyIndex, g.gl.SelectedInvestmentCityIdx].name_value);
		// The promotion icon is dimmed when airport slot 0 of the city has no promotion, that is a
		// value of 0 or less.
		if (g.gl.UserAirport[g.gl.SelectedInvestmentCityIdx, 0].promotion <= 0) {
			imagePromo.color = new Color(0f, 0f, 0f, 0.2f);
		} else {
			imagePromo.color = new Color(1f, 1f, 1f, 1f);
		}
		// Scans city indices 0 to 486. For each city where the company has a branch, it counts
		// that company's routes touching the city whose plane_idx[0] is 0 or more. The first city
		// below RouteNumForBranchOpen clears the flag and records its index. Example: with a
		// threshold of 2, a branch city with one operating route blocks any new branch.
		enableBranchOpen = true;
		for (int i = 0; i < 487; i++) {
			if (g.gl.UserCity [g.gl.CompanyIndex, i].branch > 0) {
				int routeNum = 0;
				for (int j = 0; j < g.gl.RouteNum [g.gl.CompanyIndex]; j++) {
					if (g.gl.Route [g.gl.CompanyIndex, j].city [0] == i || g.gl.Route [g.gl.CompanyIndex, j].city [1] == i) {
						if (g.gl.Route [g.gl.CompanyIndex, j].plane_idx [0] >= 0) {
							routeNum++;
						}
					}
				}
				Debug.Log(string.Empty + g.gl.City[i].name + " : Route - "+routeNum);
				if (routeNum < g.gl.RouteNumForBranchOpen) {
					enableBranchOpen = false;
					not_enough_route_branch_idx = i;
					break;
				}
			}
		}
		// Counts the selected city's routes that have a plane in slot 0. NonBranchCityLink is set
		// when the other end of any such route has no branch.
		int routeNumInCity = 0;
		bool NonBranchCityLink = false;
		insert_plane = false;
		for (int i = 0; i < g.gl.RouteNum[g.gl.CompanyIndex]; i++)
		{
			if (g.gl.Route[g.gl.CompanyIndex, i].city[0] == g.gl.SelectedInvestmentCityIdx ||
			    g.gl.Route[g.gl.CompanyIndex, i].city[1] == g.gl.SelectedInvestmentCityIdx)
			{
				if (g.gl.Route[g.gl.CompanyIndex, i].plane_idx[0] >= 0)
				{
					routeNumInCity++;
					if (g.gl.Route[g.gl.CompanyIndex, i].plane_idx[0] >= 0)
					{
						insert_plane = true;
					}
					if ((g.gl.Route[g.gl.CompanyIndex, i].city[0] == g.gl.SelectedInvestmentCityIdx
						&& g.gl.UserCity[g.gl.CompanyIndex, g.gl.Route[g.gl.CompanyIndex, i].city[1]].branch <= 0) ||
					    (g.gl.Route[g.gl.CompanyIndex, i].city[1] == g.gl.SelectedInvestmentCityIdx
						&& g.gl.UserCity[g.gl.CompanyIndex, g.gl.Route[g.gl.CompanyIndex, i].city[0]].branch <= 0))
					{
						NonBranchCityLink = true;
						Debug.Log("linked non branch city");
					}
				}
			}
		}

		// OnConfirm sends a level only when the city has at least one operating route.
		runningRoute = (routeNumInCity > 0) ? true : false;

		imageHub.gameObject.SetActive (true);
		FrameNoneHub.SetActive (false);
		// The company owns an airport here if any of the city's three AirportInfo slots has own
		// equal to the user's id number.
		_check_owned_airport = false;
		for (int i = 0; i < 3; i++)
		{
			if (g.gl.AirportInfo[g.gl.SelectedInvestmentCityIdx, i].own == gl.UserIDNum[gl.CompanyIndex])
			{
				_check_owned_airport = true;
				break;
			}
		}


		if (insert_plane) {
			iconRoutePlane.color = new Color(1f, 1f, 1f, 1f);
		} else {
			iconRoutePlane.color = new Color(0f, 0f, 0f, 0.2f);
		}
		textRouteNum.text = routeNumInCity.ToString();
		textStandardAwareness.text = string.Format ("/ {0:F1}",(float)g.gl.NameValueForBranchOpen);
		textAwareness.text = string.Format ("{0:F1}",g.gl.UserCity[g.gl.CompanyIndex, g.gl.SelectedInvestmentCityIdx].name_value);
		// Awareness turns sky blue once it reaches NameValueForBranchOpen and red while it is
		// below.
		if (g.gl.UserCity [g.gl.CompanyIndex, g.gl.SelectedInvestmentCityIdx].name_value >= g.gl.NameValueForBranchOpen) {
			textAwareness.color = ImageColor._SkyBlue;
		} else {
			textAwareness.color = ImageColor._Red;
		}
		// There are three branch states. In a non-hub city the open button is disabled and no cost
		// is shown. In a hub without a branch, the open button is shown with BranchOpenCost. With
		// a branch, the close button is shown with the running cost, and it is disabled while any
		// operating route links to a city without a branch.
		if (g.gl.City [g.gl.SelectedInvestmentCityIdx].hub <= 0) {
			textBranchCostText.text = string.Empty;
			textBranchCost.text = string.Empty;
			buttonBranch.image.sprite = spriteButton[0];
			buttonBranch.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("branch_open");
			buttonBranch.transform.Find("Text").GetComponent<Text>().color = ImageColor._White;
			SetGui.SetButtonDisable(buttonBranch);
		} else if (g.gl.UserCity [g.gl.CompanyIndex, g.gl.SelectedInvestmentCityIdx].branch <= 0) {
			textBranchCostText.text = lang_mgr.getString ("branch_build_cost");
			textBranchCost.text = Currency.currencyDollorK (g.gl.BranchOpenCost);
			buttonBranch.image.sprite = spriteButton[0];
			buttonBranch.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("branch_open");
			buttonBranch.transform.Find("Text").GetComponent<Text>().color = ImageColor._White;
			SetGui.SetButtonEnable (buttonBranch);
		} else {
			textBranchCostText.text = lang_mgr.getString ("branch_running_cost");
			int ownedAirportSlot = 0;
			for (int i = 0; i < 3; i++) {
				ownedAirportSlot += g.gl.UserAirport [g.gl.SelectedInvestmentCityIdx, i].owned_slot;
			}
			// Running cost is 50 per owned slot over the three airports plus 5000. For example,
			// slots 4, 2 and 0 give 6*50+5000 = 5300.
			int branch_running_value = (ownedAirportSlot * 50) + 5000;
			textBranchCost.text = Currency.currencyDollorK (branch_running_value);
			SetGui.SetButtonEnable (buttonBranch);
			buttonBranch.image.sprite = spriteButton [1];
			buttonBranch.transform.Find ("Text").GetComponent<Text> ().text = lang_mgr.getString ("branch_close");
			buttonBranch.transform.Find ("Text").GetComponent<Text> ().color = ImageColor._Gray;
			if (NonBranchCityLink) {
				SetGui.SetButtonDisable (buttonBranch);
			} else {
				SetGui.SetButtonEnable (buttonBranch);
			}
		}
		setInvestment ();
	}

	public void setInvestment()
	{
		// Example: at level 3, cells 0 to 2 get sprites 1 to 3 and cells 3 to 8 get the empty
		// sprite 0.
		for(int i=0; i<9; i++)
		{
			if(i< investment_level)
			{
				imageGuage[i].sprite = spriteGuage[i+1];
			}
			else
			{
				imageGuage[i].sprite = spriteGuage[0];
			}
		}
		
		// Cost is percent[level] * InvestmentConstValue * (awareness+10)^0.8 * (2*business +
		// travel) * 0.01. It is truncated to int and then multiplied by 100, so the shown cost is
		// always a multiple of 100. For example, business 3 and travel 4 give a city factor of
		// 10*0.01 = 0.1.
		int tmpInvestment = (int)(g.gl.InvestmentCostPercent[investment_level] * g.gl.InvestmentConstValue * 
		                          Mathf.Pow(g.gl.UserCity[g.gl.CompanyIndex,g.gl.SelectedInvestmentCityIdx].name_value+10f, 0.8f) * 
		                          (g.gl.City[g.gl.SelectedInvestmentCityIdx].busi_level*2 + g.gl.City[g.gl.SelectedInvestmentCityIdx].tour_level) * 0.01f)*100;
		textInvestmentCost.text = Currency.currencyDollorK (tmpInvestment);
		
		if(investment_level <= 0)
		{
			SetGui.SetButtonDisable(buttonMinus);
		}
		else
		{
			SetGui.SetButtonEnable(buttonMinus);
		}
		
		if(investment_level >= 9)
		{
			SetGui.SetButtonDisable(buttonPlus);
		}
		else
		{
			SetGui.SetButtonEnable(buttonPlus);
		}
		
		// Confirm is enabled only when the pending level differs from the stored one.
		if(g.gl.UserCity[g.gl.CompanyIndex, g.gl.SelectedInvestmentCityIdx].invest_level != investment_level)
		{
			SetGui.SetButtonEnable(buttonConfirm);
		}
		else
		{
			SetGui.SetButtonDisable(buttonConfirm);
		}
	}

	public void OnPlus()
	{
		if (investment_level < 9) {
			// In a non-hub city, raising the level first shows message 227. The increment happens
			// only when closeMessageYes receives 227.
			if (g.gl.City [g.gl.SelectedInvestmentCityIdx].hub <= 0) {
				showMessageBox(3, 227);
			} else {
				investment_level++;
				setInvestment();
			}
		}
	}

	public void OnMinus()
	{
		if (investment_level > 0) {
			investment_level--;
			setInvestment();
		}
	}

	/// <summary>
	/// With no branch, it shows message 219 if an airport is owned or awareness meets the threshold
	/// and enableBranchOpen holds. If the route check failed, it shows 229 with the blocking city's
	/// name, and otherwise 230. With a branch, it shows 220.
	/// </summary>
	public void OnBranchOpen()
	{
		if (g.gl.UserCity [g.gl.CompanyIndex, g.gl.SelectedInvestmentCityIdx].branch <= 0) {
			if(_check_owned_airport)
			{
				if(enableBranchOpen)
				{
					showMessageBox (3, 219);
				}
				else
				{
					showMessageBox(2, 229, g.gl.City[not_enough_route_branch_idx].name, false);
				}
			}
			else if(!_check_owned_airport && g.gl.UserCity [g.gl.CompanyIndex, g.gl.SelectedInvestmentCityIdx].name_value >= g.gl.NameValueForBranchOpen)
			{
				if(enableBranchOpen)
				{
					showMessageBox (3, 219);
				}
				else
				{
					showMessageBox(2, 229, g.gl.City[not_enough_route_branch_idx].name, false);
				}
			}
			else
			{
				showMessageBox(2, 230);
			}
		} else {
			showMessageBox (3, 220);
		}
	}

	protected override void closeMessageYes(int message_index)
	{
		base.closeMessageYes (message_index);

		// Messages 219 and 220 share one request. state is 1 when branch is exactly 0 and 0
		// otherwise. The fields are joined with "` " in the order request id, city, state, user
		// id, password.
		if (message_index == 219 || message_index == 220) {
			int state;
			if (g.gl.UserCity [g.gl.CompanyIndex, g.gl.SelectedInvestmentCityIdx].branch == 0)
				state = 1;
			else
				state = 0;

			string param = string.Format ("{0}` {1}` {2}` {3}` {4}", Global.GetRequestID (), gl.SelectedInvestmentCityIdx, state,
		                            gl.UserID, gl.Passwd);
			this.RequestToServer ("airport/open_branch_1.php", param, (int)REQUEST.BRANCH_OPEN, (int)ConnProtocol.POST);
		} else if (message_index == 227) {
			investment_level++;
			setInvestment();
		}
	}



	public void OnConfirm ()
	{
		if (runningRoute) {
			string param = string.Format ("{0}` {1}` {2}` {3}` {4}", Global.GetRequestID (), gl.SelectedInvestmentCityIdx,
			                              investment_level, gl.UserID, gl.Passwd);
			this.RequestToServer ("invest/change_city_invest.php", param, (int)REQUEST.SET_INVEST_LEVEL, (int)ConnProtocol.POST);
		} else {
			this.showMessageBox(2, 223);
		}
	}

	protected override void ResponseFromServer (string content, int request_idx)
	{
		// On success, a city without a branch gets branch 1 and BranchOpenCost is taken from both
		// CompanyCash and CompanyValue[0]. A city with a branch is set to 0 and no cash changes.
		// Either way the list is refreshed and this screen is destroyed.
		if ((int)REQUEST.BRANCH_OPEN == request_idx) {
			if (content.Equals("open_branch_ok")) {
				if (g.gl.UserCity[g.gl.CompanyIndex, g.gl.SelectedInvestmentCityIdx].branch <= 0) {
					g.gl.UserCity[g.gl.CompanyIndex, g.gl.SelectedInvestmentCityIdx].branch = 1;
					g.gl.CompanyCash -= g.gl.BranchOpenCost;
					g.gl.CompanyValue[0] -= g.gl.BranchOpenCost;
					UpdateMoneyView ();
					if (g.gl.IsAirportView) {
                        g.airport_camera_control.setCameraAnimation(7);
						g.airport_camera_control.setBusinessObject();
					}
				} else {
					g.gl.UserCity[g.gl.CompanyIndex, g.gl.SelectedInvestmentCityIdx].branch = 0;
				}
				updateView ();
				if(g.city_investment_list_vc != null)
				{
					g.city_investment_list_vc.scrollView.UpdateScrollView();
				}
                GameObject.Destroy(this.gameObject);
			}else{
				showNetworkErrorMessage(content, false);
			}
		} else if((int)REQUEST.SET_INVEST_LEVEL == request_idx) {
			if (content.Equals ("change_city_invest_ok")) {
				// The stored level and invest_cost change only after the server's success string,
				// so a failed request leaves g.gl as it was.
				g.gl.UserCity[g.gl.CompanyIndex, g.gl.SelectedInvestmentCityIdx].invest_level = investment_level;

				// Same cost formula as setInvestment, so the stored cost is the figure shown.
				int tmpInvestment = (int)(g.gl.InvestmentCostPercent[investment_level] * g.gl.InvestmentConstValue * 
				                          Mathf.Pow(g.gl.UserCity[g.gl.CompanyIndex,g.gl.SelectedInvestmentCityIdx].name_value+10f, 0.8f) * 
				                          (g.gl.City[g.gl.SelectedInvestmentCityIdx].busi_level*2 + g.gl.City[g.gl.SelectedInvestmentCityIdx].tour_level) * 0.01f)*100;

				g.gl.UserCity[g.gl.CompanyIndex, g.gl.SelectedInvestmentCityIdx].invest_cost = tmpInvestment;

				// The list screen may not be open, so it is refreshed only when
				// g.city_investment_list_vc is set.
				if(g.city_investment_list_vc != null)
				{
					g.city_investment_list_vc.scrollView.UpdateScrollView();
					g.city_investment_list_vc.updateTotalInfo();
				}
				this.OnClose();
			} else {
				this.showNetworkErrorMessage(content, false);
			}
        }
	}

	public void OnClose()
	{
		g.gl.PlaySound_ClosingPage ();
		Destroy (this.gameObject);
	}
}
