/*
 * Shows one alliance member's profile in a popup and lets the viewing user act on that member
 * according to both users' roles. init reads the shared gl alliance and member arrays, works out
 * the viewer's role and the member's role, and unpacks the alliance's sub-master permission
 * bitmask into sub_master_auth. It then wires the two bottom buttons to different handlers for
 * each case. In the permission-editing mode the master can switch the member between member and
 * sub-master and toggle permission flags, and updateView redraws after each change. Approve,
 * reject and ban first raise a confirmation box; closeMessageYes sends the request, and
 * ResponseFromServer writes the result into gl, refreshes the owning AllianceManage and closes the
 * popup, either directly or once the result message is dismissed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Etc.Classes.Lang;

public class AllianceMemberDetailVC : NetworkObject
{
	public Text textTitle;
	public Text textCompanyName;
	public Text textNickname;
	public Text textCompanyValueText;
	public Text textCompanyValue;
	public Text textRankText;
	public Text textRank;
	public Text textRouteNumText;
	public Text textRouteNum;
	public Text textPassengerNumText;
	public Text textPassengerNum;
	public Text textCargoTonText;
	public Text textCargoTon;
	public Text textMemberPositionText;
	public Text textMemberPosition;
	public Text textSetAuthText;
	/// <summary>
	/// Parallel to buttonAuth: init and updateView index it with i below buttonAuth.Length, so it
	/// needs at least that many entries.
	/// </summary>
	public Image[] imageAuthCheck;
	public Button buttonChangeMemberPosition;
	public Button buttonConfirmOrApprove;
	public Button buttonBanOrReject;
	public Button[] buttonMemberPositions;
	public Button[] buttonAuth;
	/// <summary>
	/// Index 0 is drawn for a cleared permission at 22x22, and index 1 for a set one at 32x32,
	/// raised by 4.
	/// </summary>
	public Sprite[] spriteAuthCheck;
	public RectTransform rectTrFrame;
	public RectTransform rectTrMemberPositionDropDownArrow;
	public GameObject objMemeberPositionMenu;
	public GameObject objAuthGroup;
	public CanvasGroup canvasGroupAuth;

	private AllianceManage alliance_manage;
	/// <summary>
	/// Either NORMAL_MODE or AUTH_SHOW_MODE, set once in init and read by updateView.
	/// </summary>
	private int view_mode;
	private int member_idx;
	private int alliance_array_idx;
	/// <summary>
	/// Role of the displayed member; in auth mode ChangeMemberPosition changes it locally before
	/// Confirm sends it.
	/// </summary>
	private int member_position;
	private int user_position;
	/// <summary>
	/// Snapshot of the member's role taken in init, so Confirm and the change response can tell
	/// whether the role was edited.
	/// </summary>
	private int pre_member_position;

	/// <summary>
	/// One 0/1 entry per permission button, entry i being bit i of the alliance mask; for example,
	/// mask 5 with three buttons gives {1, 0, 1}.
	/// </summary>
	private int[] sub_master_auth;
	private Lang lang_mgr;

	private enum REQUEST
	{
		APPROVE_ALLIANCE_NEW_MEMBER,
		DENY_ALLIANCE_NEW_MEMBER,
		BAN_ALLIANCE_MEMBER,
		CHANGE_MEMBER_POSITION
	};

	const int NORMAL_MODE = 0;
	const int AUTH_SHOW_MODE = 1;
	/// <summary>
	/// Role values, also used as the suffix of the "member_{n}" language keys.
	/// </summary>
	const int WAITING = 0;
	const int MEMBER = 1;
	const int SUB_MASTER = 2;
	const int MASTER = 3;

	/// <summary>
	/// Sets every field, label and button listener; member_idx is a slot in gl.AllianceMember, and
	/// nothing else initialises this state, so this must run before any handler.
	/// </summary>
	public void init(AllianceManage alliance_manage, int view_mode, int member_idx)
	{
		this.alliance_manage = alliance_manage;
		this.view_mode = view_mode;
		this.member_idx = member_idx;

		sub_master_auth = new int[buttonAuth.Length];

		alliance_array_idx = gl.getAllianceArrayIndex(gl.AllianceIdx);
		// Tested in order, so a master id match wins; a negative alliance_id marks a pending
		// application, and any other case is an ordinary member.
		if(gl.Alliance[alliance_array_idx].master_id == gl.UserIDNum[0])
		{
			user_position = MASTER;
		}
		else if(gl.Alliance[alliance_array_idx].sub_master_id == gl.UserIDNum[0])
		{
			user_position = SUB_MASTER;
		}
		else if(gl.User.alliance_id < 0)
		{
			user_position = WAITING;
		}
		else
		{
			user_position = MEMBER;
		}

		// Same classification for the displayed member; approval later flips the negative
		// alliance_id to positive.
		if(gl.Alliance[alliance_array_idx].master_id == gl.AllianceMember[member_idx].idx)
		{
			member_position = MASTER;
		}
		else if(gl.Alliance[alliance_array_idx].sub_master_id == gl.AllianceMember[member_idx].idx)
		{
			member_position = SUB_MASTER;
		}
		else if(gl.AllianceMember[member_idx].alliance_id < 0)
		{
			member_position = WAITING;
		}
		else
		{
			member_position = MEMBER;
		}

		pre_member_position = this.member_position;

		for(int i = 0; i < sub_master_auth.Length; i++)
		{
			// Shift right by i and mask with 1 to extract bit i.
			sub_master_auth[i] = ((gl.Alliance[alliance_array_idx].sub_master_auth >> i) & 1);
		}

		lang_mgr = new Lang("language", string.Format("alliance_{0}", gl.Language));

		textTitle.text = lang_mgr.getString("member_detail");
		textCompanyValueText.text = lang_mgr.getString("company_value");
		textRankText.text = lang_mgr.getString("rank");
		textRouteNumText.text = lang_mgr.getString("route_num");
		textPassengerNumText.text = lang_mgr.getString("passenger");
		textCargoTonText.text = lang_mgr.getString("cargo");
		textMemberPositionText.text = lang_mgr.getString("member_position");
		textSetAuthText.text = lang_mgr.getString("set_auth");
		for(int i = 0; i < buttonAuth.Length; i++)
		{
			buttonAuth[i].GetComponentInChildren<Text>().text = lang_mgr.getString(string.Format("auth_{0}", i));
		}

		textCompanyName.text = gl.AllianceMember[member_idx].company_name;
		textNickname.text = gl.AllianceMember[member_idx].nick_name;
		textCompanyValue.text = Currency.currencyLDollor(gl.AllianceMember[member_idx].value);
		textRank.text = gl.AllianceMember[member_idx].rank.ToString();
		textRouteNum.text = Currency.currency(gl.AllianceMember[member_idx].route_num);
		textPassengerNum.text = Currency.currency(gl.AllianceMember[member_idx].passenger);
		textCargoTon.text = string.Format("{0}t", Currency.currency(gl.AllianceMember[member_idx].cargo));

		if(view_mode == NORMAL_MODE)
		{
			// Normal mode uses the shorter frame and hides the permission group and the role
			// dropdown.
			rectTrFrame.sizeDelta = new Vector2(518f, 458f);
			buttonChangeMemberPosition.gameObject.SetActive(false);

			textMemberPosition.text = lang_mgr.getString(string.Format("member_{0}", member_position));

			objAuthGroup.gameObject.SetActive(false);

			// Bit 0 of the mask lets a sub-master handle applicants; bit 1 is the bit the next
			// branch checks before offering ban.
			int master_allow_to_approve = ((gl.Alliance[alliance_array_idx].sub_master_auth >> 0) & 1);
			int master_allow_to_change_position = ((gl.Alliance[alliance_array_idx].sub_master_auth >> 1) & 1);
			// An applicant viewed by the master, or by a sub-master holding bit 0, gets reject and
			// accept.
			if((member_position == WAITING && user_position == MASTER)
				|| (member_position == WAITING && user_position == SUB_MASTER && master_allow_to_approve == 1))
			{
				buttonBanOrReject.GetComponentInChildren<Text>().text = lang_mgr.getString("reject");
				buttonConfirmOrApprove.GetComponentInChildren<Text>().text = lang_mgr.getString("accept");

				buttonBanOrReject.onClick.AddListener(Reject);
				buttonConfirmOrApprove.onClick.AddListener(Approve);
			}
			else if(member_position == MEMBER && user_position == SUB_MASTER && master_allow_to_change_position == 1)
			{
				// An ordinary member viewed by a sub-master holding bit 1 can be banned, and
				// confirm only closes; a master viewing in normal mode falls through to the last
				// branch.
				buttonBanOrReject.GetComponentInChildren<Text>().text = lang_mgr.getString("ban");
				buttonConfirmOrApprove.GetComponentInChildren<Text>().text = lang_mgr.getString("confirm");

				buttonBanOrReject.onClick.AddListener(Ban);
				buttonConfirmOrApprove.onClick.AddListener(Close);
			}
			else
			{
				// Every other combination shows only a confirm button that closes the popup.
				buttonBanOrReject.gameObject.SetActive(false);

				buttonConfirmOrApprove.GetComponentInChildren<Text>().text = lang_mgr.getString("confirm");
				// Setting x to 0 centres the lone button while keeping its height.
				buttonConfirmOrApprove.GetComponent<RectTransform>().anchoredPosition
					= new Vector2(0f, buttonConfirmOrApprove.GetComponent<RectTransform>().anchoredPosition.y);
				buttonConfirmOrApprove.onClick.AddListener(Close);
			}
		}
		else
		{
			// Auth mode uses the taller frame to fit the permission group.
			rectTrFrame.sizeDelta = new Vector2(518f, 638f);
			objAuthGroup.gameObject.SetActive(true);

			// A sub-master sees the permissions read-only and dimmed, with check marks drawn once
			// here, because updateView redraws only for the master.
			if(user_position == SUB_MASTER)
			{
				buttonChangeMemberPosition.gameObject.SetActive(false);

				textMemberPosition.text = lang_mgr.getString(string.Format("member_{0}", member_position));

				canvasGroupAuth.alpha = 0.6f;

				for(int i = 0; i < buttonAuth.Length; i++)
				{
					buttonAuth[i].interactable = false;
					imageAuthCheck[i].enabled = true;
					if(sub_master_auth[i] == 1) // check
					{
						imageAuthCheck[i].sprite = spriteAuthCheck[1];
						imageAuthCheck[i].rectTransform.sizeDelta = new Vector2(32f, 32f);
						imageAuthCheck[i].rectTransform.anchoredPosition = new Vector2(0f, 4f);
					}
					else
					{
						imageAuthCheck[i].sprite = spriteAuthCheck[0];
						imageAuthCheck[i].rectTransform.sizeDelta = new Vector2(22f, 22f);
						imageAuthCheck[i].rectTransform.anchoredPosition = Vector2.zero;
					}
				}

				buttonBanOrReject.gameObject.SetActive(false);

				buttonConfirmOrApprove.GetComponentInChildren<Text>().text = lang_mgr.getString("confirm");
				buttonConfirmOrApprove.GetComponent<RectTransform>().anchoredPosition
					= new Vector2(0f, buttonConfirmOrApprove.GetComponent<RectTransform>().anchoredPosition.y);
				buttonConfirmOrApprove.onClick.AddListener(Close);
			}
			else
			{
				// Anyone else gets the role dropdown, whose two entries are labelled with the
				// MEMBER and SUB_MASTER names, plus ban and a confirm that sends the edits.
				buttonChangeMemberPosition.gameObject.SetActive(true);
				buttonMemberPositions[0].GetComponentInChildren<Text>().text = lang_mgr.getString("member_1");
				buttonMemberPositions[1].GetComponentInChildren<Text>().text = lang_mgr.getString("member_2");

				buttonBanOrReject.GetComponentInChildren<Text>().text = lang_mgr.getString("ban");
				buttonConfirmOrApprove.GetComponentInChildren<Text>().text = lang_mgr.getString("confirm");

				buttonBanOrReject.onClick.AddListener(Ban);
				buttonConfirmOrApprove.onClick.AddListener(Confirm);
			}
		}

		// The menu starts closed; updateView reads its activeSelf to turn the arrow.
		objMemeberPositionMenu.gameObject.SetActive(false);

		updateView();
	}

	/// <summary>
	/// Redraws only in auth mode for the master; every other case is fully drawn in init and stays
	/// static.
	/// </summary>
	private void updateView()
	{
		if(view_mode == AUTH_SHOW_MODE)
		{
			if(user_position == MASTER)
			{
				buttonChangeMemberPosition.GetComponentInChildren<Text>().text = lang_mgr.getString(string.Format("member_{0}", member_position));

				if(objMemeberPositionMenu.activeSelf)
				{
					// The arrow is turned 180 degrees while the menu is open.
					rectTrMemberPositionDropDownArrow.localEulerAngles = new Vector3(0f, 0f, 180f);
				}
				else
				{
					rectTrMemberPositionDropDownArrow.localEulerAngles = Vector3.zero;
				}

				// With MEMBER selected, that option is disabled and the permissions are greyed
				// with their marks hidden; with SUB_MASTER selected, the flags become editable and
				// show the current sub_master_auth values.
				if(member_position == MEMBER)
				{
					buttonMemberPositions[0].interactable = false;
					buttonMemberPositions[1].interactable = true;

					canvasGroupAuth.alpha = 0.6f;
					for(int i = 0; i < buttonAuth.Length; i++)
					{
						buttonAuth[i].interactable = false;
						imageAuthCheck[i].enabled = false;
					}
				}
				else
				{
					buttonMemberPositions[0].interactable = true;
					buttonMemberPositions[1].interactable = false;

					canvasGroupAuth.alpha = 1f;
					for(int i = 0; i < buttonAuth.Length; i++)
					{
						buttonAuth[i].interactable = true;
						imageAuthCheck[i].enabled = true;
						if(sub_master_auth[i] == 1) // check
						{
							imageAuthCheck[i].sprite = spriteAuthCheck[1];
							imageAuthCheck[i].rectTransform.sizeDelta = new Vector2(32f, 32f);
							imageAuthCheck[i].rectTransform.anchoredPosition = new Vector2(0f, 4f);
						}
						else
						{
							imageAuthCheck[i].sprite = spriteAuthCheck[0];
							imageAuthCheck[i].rectTransform.sizeDelta = new Vector2(22f, 22f);
							imageAuthCheck[i].rectTransform.anchoredPosition = Vector2.zero;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The result messages for approve, reject and ban close the popup when they are dismissed.
	/// </summary>
	protected override void	ChangeViewByMessageClose(int message_index)
	{
		base.ChangeViewByMessageClose(message_index);

		switch(message_index)
		{
		case 137:
		case 139:
		case 167:
			Destroy(gameObject);
			break;
		}
	}

	/// <summary>
	/// Runs when a confirmation is accepted; request fields are joined by "` ", with the user's
	/// credentials last.
	/// </summary>
	protected override void closeMessageYes(int message_index)
	{
		base.closeMessageYes(message_index);

		if(message_index == 131) // 승인하시겠습니까?
		{
			string send_msg;

			// Approve and reject share one endpoint and key the applicant by nickname; the second
			// field is 1 for approve and 0 for reject.
			send_msg = string.Format("{0}` {1}` {2}` {3}", gl.AllianceMember[member_idx].nick_name, 1, gl.UserID, gl.Passwd);
			RequestToServer("alliance/approve_alliance_new_member.php", send_msg, (int)REQUEST.APPROVE_ALLIANCE_NEW_MEMBER);
		}
		else if(message_index == 166) // 이 동맹원을 추방시키시겠습니까?
		{
			string send_msg;

			// Ban keys the member by idx instead of by nickname.
			send_msg = string.Format("{0}` {1}` {2}", gl.AllianceMember[member_idx].idx, gl.UserID, gl.Passwd);
			RequestToServer("alliance/ban_alliance_member.php", send_msg, (int)REQUEST.BAN_ALLIANCE_MEMBER);
		}
		else if(message_index == 216) // 가입을 거절 하시겠습니까?
		{
			string send_msg;

			send_msg = string.Format("{0}` {1}` {2}` {3}", gl.AllianceMember[member_idx].nick_name, 0, gl.UserID, gl.Passwd);
			RequestToServer("alliance/approve_alliance_new_member.php", send_msg, (int)REQUEST.DENY_ALLIANCE_NEW_MEMBER);
		}
	}

	public void ShowMemberPositionMenu()
	{
		// Toggles the dropdown, then redraws so the arrow follows.
		objMemeberPositionMenu.SetActive(!objMemeberPositionMenu.activeSelf);
		updateView();
	}

	public void ChangeMemberPosition(int position)
	{
		// The choice is only stored locally; nothing is sent until Confirm.
		member_position = position;
		objMemeberPositionMenu.SetActive(false);
		updateView();
	}

	public void ChangeAuth(int auth_idx)
	{
		// Flips the flag between 0 and 1.
		sub_master_auth[auth_idx] = 1 - sub_master_auth[auth_idx];
		updateView();
	}

	public void Approve()
	{
		showMessageBox(3, 131); // 승인하시겠습니까?
	}

	/// <summary>
	/// Sends a role or permission change only when something differs from the stored state;
	/// otherwise it just closes.
	/// </summary>
	public void Confirm()
	{
		// 변경된 값이 있는지 체크
		int tmp_auth = 0;
		if(member_position == MEMBER)
		{
			// A MEMBER target keeps the stored mask, so demoting never alters the saved
			// permissions.
			tmp_auth = gl.Alliance[alliance_array_idx].sub_master_auth;
		}
		else
		{
			for(int i = 0; i < sub_master_auth.Length; i++)
			{
				// Repacks the flags into a mask; for example, {1, 0, 1} gives 1 + 0 + 4 = 5.
				tmp_auth += (sub_master_auth[i] << i);
			}
		}

		if(member_position != pre_member_position
			|| tmp_auth != gl.Alliance[alliance_array_idx].sub_master_auth)
		{
			gl.PlaySound_ClickButton();

			string send_msg;

			// A fresh request id is sent first, followed by the member idx, the new role and the
			// mask.
			send_msg = string.Format("{0}` {1}` {2}` {3}` {4}` {5}", Global.GetRequestID(),
				gl.AllianceMember[member_idx].idx, member_position, tmp_auth, gl.UserID, gl.Passwd);
			RequestToServer("alliance/change_member_position.php", send_msg, (int)REQUEST.CHANGE_MEMBER_POSITION);
		}
		else
		{
			gl.PlaySound_ClosingPage();
			Destroy(gameObject);
		}
	}

	public void Ban()
	{
		showMessageBox(3, 166); // 이 동맹원을 추방시키시겠습니까?
	}

	public void Reject()
	{
		showMessageBox(3, 216); // 가입을 거절 하시겠습니까?
	}

	public void Close()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Each branch applies the server result to the shared gl arrays only when the matching success
	/// string comes back.
	/// </summary>
	protected override void ResponseFromServer(string content, int request_idx)
	{
		switch(request_idx)
		{
		case (int)REQUEST.APPROVE_ALLIANCE_NEW_MEMBER:
		{
			if(content.Equals("approve_alliance_new_member_ok"))
			{
				// Flipping the sign turns the pending negative alliance_id into a positive one,
				// which init and the list treat as membership.
				gl.AllianceMember[member_idx].alliance_id *= -1;
				gl.Alliance[alliance_array_idx].member_num++;

				showDelayMessageBox(MESSAGE_TYPE.ServerSentence, 137); // 가입신청을 승인하였습니다.
				alliance_manage.updateAllView();
			}
			else
			{
				showNetworkErrorMessage(content, false);
			}
			break;
		}
		case (int)REQUEST.DENY_ALLIANCE_NEW_MEMBER:
		{
			if(content.Equals("approve_alliance_new_member_ok"))
			{
				showDelayMessageBox(MESSAGE_TYPE.ServerSentence, 139); // 신청을 거절하였습니다.

				// Removes the applicant by copying each later entry down one slot and shrinking
				// the count; member_idx then refers to the next member.
				for(int i = member_idx; i < gl.AllianceMemberNum - 1; i++)
				{
					gl.AllianceMember[i].idx = gl.AllianceMember[i + 1].idx;
					gl.AllianceMember[i].company_name = gl.AllianceMember[i + 1].company_name;
					gl.AllianceMember[i].nick_name = gl.AllianceMember[i + 1].nick_name;
					gl.AllianceMember[i].rank = gl.AllianceMember[i + 1].rank;
					gl.AllianceMember[i].value = gl.AllianceMember[i + 1].value;
					gl.AllianceMember[i].alliance_id = gl.AllianceMember[i + 1].alliance_id;
					gl.AllianceMember[i].passenger = gl.AllianceMember[i + 1].passenger;
					gl.AllianceMember[i].cargo = gl.AllianceMember[i + 1].cargo;
				}
				gl.AllianceMemberNum--;

				alliance_manage.updateAllView();
			}
			else
			{
				showNetworkErrorMessage(content, false);
			}
			break;
		}
		case (int)REQUEST.BAN_ALLIANCE_MEMBER:
		{
			if(content.Equals("ban_alliance_member_ok"))
			{
				// route 처리
				for(int i = 0; i < gl.RouteNum[0]; i++)
				{
					// C/S 스케쥴중이라면 다른 테이블들에도 값을 삭제시켜준다.
					if((gl.Route[0, i].cs == 2 || gl.Route[0, i].cs == 4)
						&& gl.Route[0, i].cs_user_idx == gl.AllianceMember[member_idx].idx)
					{
						// Counts are kept for both directions of a city pair, so both are
						// decremented, and the RouteSum table is decremented too for cs 4.
						if(gl.Route[0, i].schedule > 0)
						{
							gl.RouteSumOrg[gl.Route[0, i].city[0], gl.Route[0, i].city[1]].company_num[gl.Route[0, i].classify]--;
							gl.RouteSumOrg[gl.Route[0, i].city[1], gl.Route[0, i].city[0]].company_num[gl.Route[0, i].classify]--;

							if(gl.Route[0, i].cs == 4)
							{
								gl.RouteSum[0, gl.Route[0, i].city[0], gl.Route[0, i].city[1]].company_num[gl.Route[0, i].classify]--;
								gl.RouteSum[0, gl.Route[0, i].city[1], gl.Route[0, i].city[0]].company_num[gl.Route[0, i].classify]--;
							}
						}
					}

					if(gl.Route[0, i].cs_user_idx == gl.AllianceMember[member_idx].idx)
					{
						// 다른 회사의 요청을 받은 사용자 index도 초기화 시켜준다. ex) 노선 편집에서 취소 버튼 누른것처럼
						if(gl.Route[0, i].cs == 3 || gl.Route[0, i].cs == 4)
						{
							// Clears the link to the banned member on routes with cs 3 or 4.
							gl.Route[0, i].cs = 0;
							gl.Route[0, i].cs_route_idx = 0;
							gl.Route[0, i].cs_user_idx = 0;
						}
					}
				}

				// Second pass deletes the linked routes with cs 1 or 2; the routes reset to 0
				// above no longer match here.
				for(int i = 0; i < gl.RouteNum[0]; i++)
				{
					if(gl.Route[0, i].cs_user_idx == gl.AllianceMember[member_idx].idx)
					{
						// 내가 요청을 보낸 route index는 제거 시켜 준다.
						if(gl.Route[0, i].cs == 1 || gl.Route[0, i].cs == 2)
						{
							for(int k = i; k < gl.RouteNum[0] - 1; k++)
							{
								gl.CopyRouteData(k, k + 1);
								gl.CopyRoutePreData(k, k + 1);
							}
							gl.RouteNum[0]--;
							// Stepping i back re-checks the same slot, which now holds the route
							// shifted in from the next slot.
							i--;
						}
					}
				}
				// Rebuilds the route index after the array was compacted.
				gl.ResetRouteArrayIndex(0);

				// If the banned member was the sub-master, the alliance loses its sub-master.
				if(gl.Alliance[alliance_array_idx].sub_master_id == gl.AllianceMember[member_idx].idx)
				{
					gl.Alliance[alliance_array_idx].sub_master_id = 0;
					gl.Alliance[alliance_array_idx].sub_master_company = string.Empty;
				}

				for(int i = member_idx; i < gl.AllianceMemberNum - 1; i++)
				{
					gl.AllianceMember[i].idx = gl.AllianceMember[i + 1].idx;
					gl.AllianceMember[i].company_name = gl.AllianceMember[i + 1].company_name;
					gl.AllianceMember[i].nick_name = gl.AllianceMember[i + 1].nick_name;
					gl.AllianceMember[i].rank = gl.AllianceMember[i + 1].rank;
					gl.AllianceMember[i].value = gl.AllianceMember[i + 1].value;
					gl.AllianceMember[i].alliance_id = gl.AllianceMember[i + 1].alliance_id;
					gl.AllianceMember[i].passenger = gl.AllianceMember[i + 1].passenger;
					gl.AllianceMember[i].cargo = gl.AllianceMember[i + 1].cargo;
				}
				// Both the alliance's member count and the loaded member count shrink.
				gl.Alliance[alliance_array_idx].member_num--;
				gl.AllianceMemberNum--;

				alliance_manage.updateAllView();

				// route 편집 화면에 추방된 동맹원이 보낸 회색선들을 그리고 흰색선은 사라지게 한다.

				SceneLoader.Mmgr.ReDrawLine();
				g.game_main_vc.updateValueText();
				showDelayMessageBox(MESSAGE_TYPE.NotSet, 167); // 해당 사용자를 추방하였습니다.
			}
			else
			{
				showNetworkErrorMessage(content, true);
			}
			break;
		}
		case (int)REQUEST.CHANGE_MEMBER_POSITION:
		{
			if(content.Equals("change_member_position_ok"))
			{
				if(member_position == SUB_MASTER)
				{
					// The mask is stored only for a SUB_MASTER result; a MEMBER result keeps the
					// old mask, matching what Confirm sent.
					gl.Alliance[alliance_array_idx].sub_master_auth = 0;

					for(int i = 0; i < sub_master_auth.Length; i++)
					{
						gl.Alliance[alliance_array_idx].sub_master_auth += (sub_master_auth[i] << i);
					}
				}

				// Promoting replaces the recorded sub-master with this member; demoting clears it.
				if(pre_member_position != member_position)
				{
					if(member_position == MEMBER)
					{
						gl.Alliance[alliance_array_idx].sub_master_id = 0;
						gl.Alliance[alliance_array_idx].sub_master_company = string.Empty;
					}
					else if(member_position == SUB_MASTER)
					{
						gl.Alliance[alliance_array_idx].sub_master_id = gl.AllianceMember[member_idx].idx;
						gl.Alliance[alliance_array_idx].sub_master_company = gl.AllianceMember[member_idx].company_name;
					}
				}

				alliance_manage.updateAllView();
				Destroy(gameObject);
			}
			else
			{
				showNetworkErrorMessage(content, true);
			}
			break;
		}
		}
	}
}
