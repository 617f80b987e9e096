/*
 * Shows and manages the player's alliance: name, logo, notice, the same-route option, the main
 * language and a scrolling member list. On each enable it redraws from the cached gl.Alliance
 * record and asks the server for fresh member data. The reply is parsed into gl.Alliance and
 * gl.AllianceMember, then passed to the scroll view as a row order. Confirmation boxes, identified
 * by message index, start the withdraw, close and option requests. ResponseFromServer applies each
 * result to global state only after the server replies with its success string. alliance_array_idx
 * is set in updateView, and every later read of gl.Alliance here and in the list rows uses it.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class AllianceManage : NetworkObject
{
	/// <summary>
	/// Each code is cast to int and sent with RequestToServer, and ResponseFromServer branches on
	/// it, so the order of the members sets the codes.
	/// </summary>
	private enum REQUEST
	{
		GET_ALLIANCE_MEMBER,
		SET_ALLIANCE_OPTION,
		CHANGE_ALLIANCE_LANGUAGE,
		APPROVE_ALLIANCE_NEW_MEMBER,
		DENY_ALLIANCE_NEW_MEMBER,
		BAN_ALLIANCE_MEMBER,
		WITHDRAW_ALLIANCE,
		CLOSE_ALLIANCE,
	}

	public ScrollViewController scrollView;
	public Text textAllianceName;
	public Text textAllowSameRoute;
	public Text textNotice;
	public Text textLanguageText;
	public Image imageAllianceLogo;
	public Image imageAllowSameRouteCheck;
	public Image imageNewPost;
	public Button buttonAllowSameRoute;
	public Button buttonWithdraw;
	public Button buttonBoard;
	public Button buttonNotice;
	public Button buttonShowLanguageGroup;
	public Button[] buttonLanguage;
	public Sprite[] spriteCheck;
	public RectTransform rectTrArrow;
	public GameObject objLanguageGroup;
	public GameObject objLanguageArrowBg;
	public bool IsMaster { get; private set; }
	public int AllianceArrayIdx { get { return alliance_array_idx; } }
	/// <summary>
	/// Stays -1 until updateView first looks up gl.AllianceIdx; only ChangeAllowSameRoute guards
	/// against the -1.
	/// </summary>
	private int alliance_array_idx = -1;
	/// <summary>
	/// Keeps the language sent in the pending change request, because the success reply does not
	/// echo it.
	/// </summary>
	private int selected_language;

	private void Start()
	{
        updateText();
        updateView();
        Canvas canvas = this.transform.root.GetComponent<Canvas>();
        scrollView.Init(canvas, this, 16, 0);
    }

	private void OnEnable()
	{
		objLanguageGroup.SetActive(false);
		updateView();
		updateNewMark();
		// updateView runs first so that alliance_array_idx is valid when the member response is
		// parsed.
		requestAllianceMemberData();
    }

    private void updateText()
    {
        var lang = new Etc.Classes.Lang.Lang("language", $"alliance_{gl.Language}");
        textAllowSameRoute.text = lang.getString("allowtoopen");
        textLanguageText.text = lang.getString("main_language");
        // Button i gets gl.LanguageText[i], so a button's index is the language code that
        // updateView compares against.
        for (int i = 0; i < buttonLanguage.Length; i++) {
            buttonLanguage[i].GetComponentInChildren<Text>().text = gl.LanguageText[i];
        }
    }

    private void updateView()
    {
		alliance_array_idx = gl.getAllianceArrayIndex(gl.AllianceIdx);
		// IsMaster is recomputed on every updateView by comparing master_id with gl.UserIDNum[0].
		if (gl.Alliance[alliance_array_idx].master_id == gl.UserIDNum[0])
		{
			IsMaster = true;
		}
		else
		{
			IsMaster = false;
		}

		var logo_idx = gl.Alliance[alliance_array_idx].logo_idx;
		textAllianceName.text = gl.Alliance[alliance_array_idx].name;
		imageAllianceLogo.sprite = Resources.Load<Sprite>($"Sprite/Logo/logo_alliance_{logo_idx}");

		// Per the comment in closeMessageYes, option[0] 0 means open, so the check mark appears
		// only in that state.
		if (gl.Alliance[alliance_array_idx].option[0] == 0)
		{
			imageAllowSameRouteCheck.enabled = true;
			imageAllowSameRouteCheck.sprite = spriteCheck[1];
			imageAllowSameRouteCheck.rectTransform.anchoredPosition = new Vector2(0, 4);
		}
		else
		{
			imageAllowSameRouteCheck.enabled = false;
		}

		textNotice.SetTextWithEllipsis(gl.Alliance[alliance_array_idx].notice);

		int language = gl.Alliance[alliance_array_idx].language;
		buttonShowLanguageGroup.GetComponentInChildren<Text>().text = gl.LanguageText[language];

		if (IsMaster)
		{
			buttonAllowSameRoute.gameObject.SetActive(true);
			// A master cannot withdraw while other members remain; with member_num 1 the button is
			// enabled, and Withdraw sends the master to the close-alliance confirmation instead.
			if (gl.Alliance[alliance_array_idx].member_num > 1)
			{
				SetGui.SetButtonDisable(buttonWithdraw);
			}
			else
			{
				SetGui.SetButtonEnable(buttonWithdraw);
			}
		}
		else
		{
			buttonAllowSameRoute.gameObject.SetActive(false);
			SetGui.SetButtonEnable(buttonWithdraw);
		}

		// A sub-master may change the language only when bit 4 of sub_master_auth is set, e.g.
		// auth 16 or 17 gives 1 and auth 4 gives 0. The arrow sits at 0 degrees while the panel is
		// open and at 180 while it is closed.
		int bit02 = (gl.Alliance[alliance_array_idx].sub_master_auth >> 4) & 1;
		if (IsMaster || (gl.Alliance[alliance_array_idx].sub_master_id == gl.UserIDNum[0] && bit02 == 1))
		{
			buttonShowLanguageGroup.enabled = true;
			objLanguageArrowBg.gameObject.SetActive(true);
			if (objLanguageGroup.activeSelf)
			{
				rectTrArrow.localEulerAngles = Vector3.zero;
			}
			else
			{
				rectTrArrow.localEulerAngles = new Vector3(0, 0, 180);
			}
			for (int i = 0; i < buttonLanguage.Length; i++)
			{
				// The button for the current language is recoloured and made non-interactable so
				// it cannot be chosen again.
				if (i == gl.Alliance[alliance_array_idx].language)
				{
					buttonLanguage[i].GetComponentInChildren<Text>().color = ImageColor._White;
					buttonLanguage[i].interactable = false;
				}
				else
				{
					buttonLanguage[i].GetComponentInChildren<Text>().color = Color.white;
					buttonLanguage[i].interactable = true;
				}
			}
		}
		else
		{
			// Hiding the panel here also closes it if a refresh has removed the user's permission.
			buttonShowLanguageGroup.enabled = false;
			objLanguageArrowBg.gameObject.SetActive(false);
			objLanguageGroup.gameObject.SetActive(false);
		}

		// A negative alliance_id is the same sign that the list rows mark with the join icon.
		if (gl.User.alliance_id < 0)
		{
			SetGui.SetButtonDisable(buttonBoard);
		}
		else
		{
			SetGui.SetButtonEnable(buttonBoard);
		}
	}

	public void updateNewMark()
	{
		imageNewPost.enabled = gl.IsNewAlliancePost;
	}

	/// <summary>
	/// Gives each member index a slot: the master gets 0, the sub-master 1, members with positive
	/// alliance_id count up from 2 (from 1 if no sub-master matched), and the rest count down from
	/// the last slot. Example: 5 members, sub-master at 0, master at 2, positive alliance_id at 1
	/// and 4, zero at 3, gives {1,2,0,4,3}.
	/// </summary>
	private int[] getOrder()
	{
		int[] order = new int[gl.AllianceMemberNum];
		int count = gl.AllianceMemberNum-1;
		int count2 = 1;

		for (int i=0; i<gl.AllianceMemberNum; i++)
		{
			if (gl.Alliance[alliance_array_idx].master_id == gl.AllianceMember[i].idx)
			{
				order[i] = 0;
			}
			else if (gl.Alliance[alliance_array_idx].sub_master_id == gl.AllianceMember[i].idx)
			{
				order[i] = 1;
				count2++;
			}
		}

		for (int i=0; i<gl.AllianceMemberNum; i++)
		{
			if (gl.Alliance[alliance_array_idx].master_id != gl.AllianceMember[i].idx && gl.Alliance[alliance_array_idx].sub_master_id != gl.AllianceMember[i].idx)
			{
				if (gl.AllianceMember[i].alliance_id > 0)
				{
					order[i] = count2++;
				}
				else
				{
					order[i] = count--;
				}
			}
		}
		return order;
	}

	private void requestAllianceMemberData()
	{
		// Fields are joined with backtick and space, the same separator the responses are split
		// on.
		string post = string.Format("{0}` {1}` {2}", gl.User.alliance_id, gl.UserID, gl.Passwd);
		RequestToServer("alliance/get_alliance_member.php", post, (int)REQUEST.GET_ALLIANCE_MEMBER);
	}

	public void updateAllView()
	{
		scrollView.SetItemOrder(getOrder());
		updateView();
	}

	protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);
        // 130 confirms a non-master withdraw, sent to join_alliance.php with 0 as its second
        // field; 132 confirms closing the alliance.
        if (message_index == 130)
		{
			string post = gl.User.alliance_id + "` 0` " + gl.UserID + "` " + gl.Passwd;
			RequestToServer("alliance/join_alliance.php", post, (int)REQUEST.WITHDRAW_ALLIANCE);
		}
		else if (message_index == 132)
		{
			string post = gl.UserID + "` " + gl.Passwd;
			RequestToServer("alliance/close_alliance.php", post, (int)REQUEST.CLOSE_ALLIANCE);
		}
		else if (message_index == 158)
		{
            int[] option = new int[3];
            option[0] = 1-gl.Alliance[alliance_array_idx].option[0];	// closed to same route(1) or open(0)
            // Example: at TurnNum 100 the lock ends at 160, and ChangeAllowSameRoute refuses
            // another toggle until that turn. The third field is always sent as 0.
            option[1] = gl.TurnNum+60;									// change remain turn
            option[2] = 0;
			string post = option[0] + "` " + option[1] + "` " + option[2] + "` " + gl.UserID + "` " + gl.Passwd;
			RequestToServer("alliance/set_alliance_option.php", post, (int)REQUEST.SET_ALLIANCE_OPTION);
		}
    }

    protected override void ChangeViewByMessageClose(int message_index)
    {
        base.ChangeViewByMessageClose(message_index);
        // 136 and 138 are the boxes shown after a withdraw or close succeeds, so closing either
        // one returns the alliance screen to view 0.
        if (message_index == 136 || message_index == 138)
		{
			g.alliance_vc.showView(0);
			g.alliance_vc.updateView();
		}
    }

    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.GET_ALLIANCE_MEMBER)
		{
			int idx = 0;
			string[] token = Regex.Split(content, "` ");	// "str0` str1` str2" -> {"str0", "str1", "str2"}
			// The success marker is the last token, and fields are read from the start in fixed
			// order: six alliance fields, the member count, then ten per member. For example, 2
			// members give 27 data tokens plus the marker. A non-numeric field makes int.Parse or
			// long.Parse throw.
			if (token[token.Length-1].Equals("load_alliance_member_ok"))
			{
				gl.Alliance[alliance_array_idx].master_id = int.Parse(token[idx++]);
				gl.Alliance[alliance_array_idx].sub_master_id = int.Parse(token[idx++]);
				gl.Alliance[alliance_array_idx].notice = token[idx++];
				gl.Alliance[alliance_array_idx].option[0] = int.Parse(token[idx++]);
				gl.Alliance[alliance_array_idx].sub_master_auth = int.Parse(token[idx++]);
				gl.Alliance[alliance_array_idx].language = int.Parse(token[idx++]);
				gl.AllianceMemberNum = int.Parse(token[idx++]);
				for (int i=0; i<gl.AllianceMemberNum; i++)
				{
					gl.AllianceMember[i].idx = int.Parse(token[idx++]);
					gl.AllianceMember[i].alliance_id = int.Parse(token[idx++]);
					gl.AllianceMember[i].company_name = token[idx++];
					gl.AllianceMember[i].nick_name = token[idx++];
					gl.AllianceMember[i].rank = int.Parse(token[idx++]);
					gl.AllianceMember[i].value = long.Parse(token[idx++]);
					gl.AllianceMember[i].route_num = int.Parse(token[idx++]);
					gl.AllianceMember[i].passenger = int.Parse(token[idx++]);
					gl.AllianceMember[i].cargo = int.Parse(token[idx++]);
					gl.AllianceMember[i].login_time = long.Parse(token[idx++]);
				}

				updateView();
				// updateView runs before ordering, so the master and sub-master ids just parsed
				// decide the slots.
				scrollView.SetItemOrder(getOrder());
			}
			else
			{
				showNetworkErrorMessage(content, false);
			}
		}
		else if (request_idx == (int)REQUEST.SET_ALLIANCE_OPTION)
		{
			if (content.Equals("set_alliance_option_ok"))
			{
				// Local state changes only after the server confirms. The lock turn is recomputed
				// from the current TurnNum, not taken from the value sent.
				gl.Alliance[alliance_array_idx].option[0] = 1-gl.Alliance[alliance_array_idx].option[0];
				gl.Alliance[alliance_array_idx].option[1] = gl.TurnNum+60;
				updateView();
			}
			else
			{
				showNetworkErrorMessage(content, false);
			}
		}
		else if (request_idx == (int)REQUEST.CHANGE_ALLIANCE_LANGUAGE)
		{
			if (content.Equals("change_alliance_language_ok"))
			{
				gl.Alliance[alliance_array_idx].language = selected_language;
				objLanguageGroup.SetActive(false);
				updateView();
			}
			else
			{
				showNetworkErrorMessage(content, false);
			}
		}
		else if (request_idx == (int)REQUEST.WITHDRAW_ALLIANCE)
		{
			if (content.Equals("join_alliance_ok"))
			{
				// The refund check reads alliance_id before it is set to 0 further down.
				if (gl.Alliance[alliance_array_idx].member_num < 4 || gl.User.alliance_id < 0)	// return deposit
				{
					gl.Credit += 20;
					UpdateMoneyView();
				}
				// First pass: for scheduled cs 2 and 4 routes it decrements the company count in
				// both directions of the city pair, e.g. cities 3 and 7 update [3,7] and [7,3]. cs
				// 4 also updates player 0's RouteSum. cs 3 and 4 are then unlinked to 0, so the
				// removal pass keeps them.
				for (int i=0; i<gl.RouteNum[0]; i++)		// cs(2) : alliance route, cs(3) : planned alliance route, cs(4) : same_alliance route
				{
					if (gl.Route[0,i].cs == 2 || gl.Route[0,i].cs == 4)
					{
						if (gl.Route[0,i].schedule > 0)
						{
							gl.RouteSumOrg[gl.Route[0,i].city[0],gl.Route[0,i].city[1]].company_num[gl.Route[0,i].classify]--;
							gl.RouteSumOrg[gl.Route[0,i].city[1],gl.Route[0,i].city[0]].company_num[gl.Route[0,i].classify]--;
							if (gl.Route[0,i].cs == 4)
							{
								gl.RouteSum[0,gl.Route[0,i].city[0],gl.Route[0,i].city[1]].company_num[gl.Route[0,i].classify]--;
								gl.RouteSum[0,gl.Route[0,i].city[1],gl.Route[0,i].city[0]].company_num[gl.Route[0,i].classify]--;
							}
						}
					}
					if (gl.Route[0,i].cs == 3 || gl.Route[0,i].cs == 4)
					{
						gl.Route[0,i].cs = 0;				
						gl.Route[0,i].cs_route_idx = 0;
						gl.Route[0,i].cs_user_idx = 0;
					}
				}
				// i is not advanced after a removal, because the next route has shifted into slot
				// i; cs values {1,0,2,0} leave the two 0 routes.
				for (int i=0; i<gl.RouteNum[0];)
				{
					if (gl.Route[0,i].cs == 1 || gl.Route[0,i].cs == 2)	// remove my route, other route which are added alliance route
					{
						for (int j=i; j<gl.RouteNum[0]-1; j++)
						{
							gl.CopyRouteData(j, j+1);
							gl.CopyRoutePreData(j, j+1);
						}
						--gl.RouteNum[0];
					}
					else
					{
						i++;
					}
				}
				// Runs after compaction, once the routes have their final positions.
				gl.ResetRouteArrayIndex(0);

				gl.Alliance[alliance_array_idx].member_num--;
				gl.AllianceMemberNum--;

				gl.IsNewAlliancePost = false;
				gl.User.alliance_id = 0;

				SceneLoader.Mmgr.ReDrawLine();
				g.game_main_vc.updateValueText();
				// Closing message 136 triggers ChangeViewByMessageClose, which leaves this view.
				showDelayMessageBox(1, 136, null, true);
			}
			else
			{
				showNetworkErrorMessage(content, true);
			}
		}
		else if (request_idx == (int)REQUEST.CLOSE_ALLIANCE)
		{
			if (content.Equals("close_alliance_ok"))
			{
				gl.User.alliance_id = 0;
				gl.Credit += 40;
				gl.IsNewAlliancePost = false;
				UpdateMoneyView();
				showDelayMessageBox(1, 138, null, true);
			}
			else
			{
				showNetworkErrorMessage(content, true);
			}
		}
    }

	public void ChangeAllowSameRoute()
	{
		// Guards the lookup before updateView has set the index; before the lock turn, message 159
		// is shown instead of the confirmation.
		if (alliance_array_idx == -1)
		{
			return;
		}

		if (gl.TurnNum >= gl.Alliance[alliance_array_idx].option[1])
		{
			showMessageBox(3, 158);
		}
		else
		{
			showMessageBox(2, 159);
		}
	}

	public void Withdraw()
	{
		// For the master, withdrawing means closing the alliance; updateView keeps the button
		// disabled while other members remain.
		if (IsMaster)
		{
			showMessageBox(3, 132);
		}
		else
		{
			showMessageBox(3, 130);
		}
	}

	public void ShowBoard()
	{
		gl.PlaySound_OpeningSubMenu();
		Instantiate(Resources.Load("SubView/Alliance/AllianceBoardVC"));

		// Opening the board clears the new-post flag, and both this view and the main view redraw
		// their marks.
		gl.IsNewAlliancePost = false;
		updateNewMark();
		g.game_main_vc.updateNewMark();
	}

	public void ShowNotice()
	{
		gl.PlaySound_OpeningSubMenu();
		GameObject obj = Instantiate(Resources.Load("SubView/Alliance/AllianceNoticeVC")) as GameObject;
		var script = obj.GetComponent<AllianceNoticeVC>();

		// Unlike the language check, this tests bit 2: auth 4 opens the notice in mode 1, and auth
		// 16 opens it in mode 0.
		int bit02 = (gl.Alliance[alliance_array_idx].sub_master_auth >> 2) & 1;
		if (IsMaster || (gl.Alliance[alliance_array_idx].sub_master_id == gl.UserIDNum[0] && bit02 == 1))
		{
			script.init(1, alliance_array_idx);
		}
		else
		{
			script.init(0, alliance_array_idx);
		}
	}

	public void ShowLanguageSelect()
	{
		objLanguageGroup.SetActive(!objLanguageGroup.activeSelf);
		// updateView redraws the arrow rotation for the new panel state.
		updateView();
	}

	public void SelectLanguage(int language)
	{
		// Picking the current language only closes the panel; no request is sent.
		if (gl.Alliance[alliance_array_idx].language != language)
		{
			selected_language = language;
			string post = string.Format("{0}` {1}` {2}` {3}", Global.GetRequestID(), selected_language, gl.UserID, gl.Passwd);
			RequestToServer("alliance/change_alliance_language.php", post, (int)REQUEST.CHANGE_ALLIANCE_LANGUAGE);
		}
		else
		{
			objLanguageGroup.SetActive(false);
			updateView();
		}
	}

	public void viewOtherCompany(int idx)
	{
		// Other companies cannot be viewed before turn 120.
		if (gl.TurnNum < 120)
		{
			showMessageBox(2, 228);
			return;
		}
		// The company name is stored before requestOtherCompanyData is called, and then the
		// alliance view closes.
		gl.CompanyName[1] = gl.AllianceMember[idx].company_name;
		gl.OtherUser.is_mna_user = false;
		g.game_main_vc.requestOtherCompanyData();
		g.alliance_vc.closeSelf();
	}

	public void selectMember(int idx)
	{
		gl.PlaySound_OpeningSubMenu();
		GameObject obj = Instantiate(Resources.Load("SubView/Alliance/AllianceMemberDetailVC")) as GameObject;
		var script = obj.GetComponent<AllianceMemberDetailVC>();

		// Mode 1 is used when the master selects another member with positive alliance_id, or when
		// the sub-master selects themselves.
		if ((gl.Alliance[alliance_array_idx].master_id == gl.UserIDNum[0] && gl.AllianceMember[idx].idx != gl.UserIDNum[0] && gl.AllianceMember[idx].alliance_id > 0) 
			|| (gl.Alliance[alliance_array_idx].sub_master_id == gl.UserIDNum[0] && gl.AllianceMember[idx].idx == gl.UserIDNum[0])) //acceptance
		{
			script.init(this, 1, idx);
		}
		else
		{
			script.init(this, 0, idx);
		}
	}

	public void mailToMember(int idx)
	{
		gl.PlaySound_OpeningSubMenu();
		GameObject go = Instantiate(Resources.Load<GameObject>("SubView/Message/SendMessageVC")) as GameObject;
		// The member's nick name and the string "1" reach SendMessageVC through SetMessageInfo.
		string[] str = { gl.AllianceMember[idx].nick_name, (1).ToString() };
		go.SendMessage("SetMessageInfo", str);
	}
}
