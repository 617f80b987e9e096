/*
 * Hosts three tabs, for human, investment and M&A views, and registers itself in
 * g.company_management_vc on Start. It adds and removes itself as a sub view of g.game_main_vc
 * when enabled and disabled. Before switching tabs or closing, OnTab and OnClose check
 * SvcInvestChanged and HumanDataChanged. If one is set, they clear it and ask that child view to
 * send its request instead of switching. changeTab then acts on selected_tab, where -1 means
 * close.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class CompanyManagementVC : MonoBehaviour {

	public Text textTitle;

	public LeftSideButton[] buttonTab = new LeftSideButton[3];
	public HumanVC _HumanVC;
	public InvestmentVC _InvestmentVC;
	public MnA _MnAVC;

	/// <summary>
	/// When true, the next OnTab or OnClose clears it and triggers that view's request instead of
	/// switching or closing.
	/// </summary>
	public bool SvcInvestChanged { get; set; }
	public bool HumanDataChanged { get; set; }

	private int selected_tab;

	void Start()
	{
		g.company_management_vc = this;
		OnTab (0);
	}

	void OnEnable()
	{
		g.game_main_vc.addSubViewId (gameObject.GetInstanceID (), 1);
	}

	void OnDisable()
	{
		g.game_main_vc.subViewClosed (gameObject.GetInstanceID ());
	}

	public void OnTab(int btn_idx)
	{
		selected_tab = btn_idx;
		g.gl.PlaySound_ClickButton ();
		// Only one pending change is sent per call. If both flags are set, the service investment
		// request goes first.
		if (SvcInvestChanged) {
			SvcInvestChanged = false;
			_InvestmentVC.requestServiceInvestChange ();
		} else if (HumanDataChanged) {
			HumanDataChanged = false;
			_HumanVC.requestHumanDataChange();
		} else {
			changeTab();
		}
	}

	public void changeTab()
	{
		// -1 is set only by OnClose, so changeTab can finish a close that waited on a request.
		if (selected_tab == -1) {
			g.gl.PlaySound_ClosingPage ();
			Destroy (this.gameObject);
		} else {
			_HumanVC.gameObject.SetActive(false);
			_InvestmentVC.gameObject.SetActive(false);
			_MnAVC.gameObject.SetActive(false);
			
			for (int i = 0; i < 3; i++) {
				buttonTab [i].deselect ();
			}
			
			// selected_tab indexes buttonTab directly, so it must be 0, 1 or 2 here.
			buttonTab [selected_tab].select ();
			
			if (selected_tab == 0) {
				_HumanVC.gameObject.SetActive (true);
				Lang _lang_manager = new Lang ("language", "human_" + g.gl.Language.ToString ());
				textTitle.text = _lang_manager.getString ("title");
			} else if (selected_tab == 1) {
				_InvestmentVC.gameObject.SetActive (true);
				Lang _lang_manager = new Lang ("language", "investment_" + g.gl.Language.ToString ());
				textTitle.text = _lang_manager.getString ("title");
			} else {
				_MnAVC.gameObject.SetActive (true);
				Lang _lang_manager = new Lang ("language", "mna_bidding_" + g.gl.Language.ToString ());
				textTitle.text = _lang_manager.getString ("mna_list");
			}
		}
	}

	public void OnHelp()
	{
		SceneLoader.gl.PlaySound_HelpButton ();
		// Each tab opens its own help page: 15 for tab 0, 14 for tab 1 and 13 for any other.
		if (selected_tab == 0) {
			SceneLoader.gl.HelpNum = 15;
		} else if (selected_tab == 1) {
			SceneLoader.gl.HelpNum = 14;
		} else {
			SceneLoader.gl.HelpNum = 13;
		}
		Instantiate(Resources.Load<GameObject>("SubView/HelpVC"));
	}

	public void OnClose()
	{
		if (SvcInvestChanged) {
			selected_tab = -1;
			SvcInvestChanged = false;
			_InvestmentVC.requestServiceInvestChange ();
		} else if (HumanDataChanged) {
			selected_tab = -1;
			HumanDataChanged = false;
			_HumanVC.requestHumanDataChange ();
		} else {
			g.gl.PlaySound_ClosingPage ();
			Destroy (this.gameObject);
		}
	}
}
