/*
 * Shows the member list of the alliance picked by gl.AllianceIdx, together with its logo, name,
 * language, notice and same-route option. Each time the view is enabled it hides the scroll list
 * and requests the members from the server. The reply is parsed into gl.Alliance and
 * gl.AllianceMember, and the list is shown again in the order from getOrder. updateView also
 * decides whether the join button appears. The other handlers open the join or notice popups or
 * return to the alliance list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Etc.Classes.Lang;

public class AllianceMemberList : NetworkObject
{
	public ScrollViewController scrollView;
	public Text textAllianceName;
	public Text textAllowSameRoute;
	public Text textNotice;
	public Text textLanguageText;
	public Text textLanguage;
	public Image imageAllianceLogo;
	public Image imageAllowSameRouteCheck;
	public Button buttonJoin;
	public Button buttonReturnToAllianceList;
	public Button buttonNotice;
	public Sprite[] spriteCheck;

	/// <summary>
	/// Set to -1 by updateView when gl.AllianceIdx is not found in the local alliance array.
	/// </summary>
	private int alliance_array_idx;

	private enum REQUEST
	{
		GET_ALLIANCE_MEMBER
	};

	public int AllianceArrayIdx
	{
		get
		{
			return alliance_array_idx;
		}
	}

	/// <summary>
	/// Unity calls OnEnable before Start, so on first show the member request is already sent
	/// before the scroll view is initialised.
	/// </summary>
	private void Start()
	{
		updateText();

		Canvas canvas = transform.root.GetComponent<Canvas>();
		scrollView.Init(canvas, this, 16, 0);
	}

	private void OnEnable()
	{
		updateView();
		// Kept hidden until the member reply arrives and ResponseFromServer shows it again.
		scrollView.gameObject.SetActive(false);
		requestAllianceMmemberList();
	}

	private void updateText()
	{

		Lang lang_mgr = new Lang("language", string.Format("alliance_{0}", gl.Language));
		textAllowSameRoute.text = lang_mgr.getString("allowtoopen");
		textLanguageText.text = lang_mgr.getString("main_language");
	}

	public void updateView()
	{
		alliance_array_idx = gl.getAllianceArrayIndex(gl.AllianceIdx);
		// With no matching alliance, the name, logo and join button are cleared and nothing else
		// is drawn.
		if(alliance_array_idx == -1)
		{
			buttonJoin.gameObject.SetActive(false);
			textAllianceName.text = string.Empty;
			imageAllianceLogo.enabled = false;
			return;
		}

		int logo_idx = gl.Alliance[alliance_array_idx].logo_idx;
		imageAllianceLogo.sprite = Resources.Load<Sprite>(string.Format("Sprite/Logo/logo_alliance_{0}", logo_idx));
		textAllianceName.text = gl.Alliance[alliance_array_idx].name;

		textLanguage.text = gl.LanguageText[gl.Alliance[alliance_array_idx].language];

		// The check mark appears only when option[0] is 0.
		if(gl.Alliance[alliance_array_idx].option[0] == 0)
		{
			imageAllowSameRouteCheck.enabled = true;
			imageAllowSameRouteCheck.sprite = spriteCheck[1];
			imageAllowSameRouteCheck.rectTransform.anchoredPosition = new Vector2(0f, 4f);
		}
		else
		{
			imageAllowSameRouteCheck.enabled = false;
		}

		textNotice.SetTextWithEllipsis(gl.Alliance[alliance_array_idx].notice);

		// Join is hidden when the user already has a non-zero alliance_id, or when
		// UserHistory[0,4,0] is at most 10 while ChannelUserNum exceeds 80.
		if(gl.User.alliance_id != 0)
		{
			buttonJoin.gameObject.SetActive(false);
		}
		else if(gl.UserHistory[0, 4, 0] <= 10 && gl.ChannelUserNum > 80)
		{
			buttonJoin.gameObject.SetActive(false);
		}
		else
		{
			buttonJoin.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Gives each member index its row: master 0, sub-master 1, active members upward from the next
	/// free row in array order, and applicants downward from the last row. For example, with a
	/// master, a sub-master, two active members and one applicant, the rows are 0, 1, 2, 3 and 4.
	/// </summary>
	private int[] getOrder()
	{
		int[] order = new int[gl.AllianceMemberNum];

		int waiting_idx = gl.AllianceMemberNum - 1;
		int others_idx = 1;

		for(int i = 0; i < gl.AllianceMemberNum; i++)
		{
			if(gl.Alliance[alliance_array_idx].master_id == gl.AllianceMember[i].idx)
			{
				order[i] = 0;
			}
			else if(gl.Alliance[alliance_array_idx].sub_master_id == gl.AllianceMember[i].idx)
			{
				order[i] = 1;
				// With a sub-master present, active members start at row 2; without one, they
				// start at row 1.
				others_idx++;
			}
		}

		for(int i = 0; i < gl.AllianceMemberNum; i++)
		{
			if(gl.Alliance[alliance_array_idx].master_id != gl.AllianceMember[i].idx
				&& gl.Alliance[alliance_array_idx].sub_master_id != gl.AllianceMember[i].idx)
			{
				if(gl.AllianceMember[i].alliance_id > 0)
				{
					order[i] = others_idx++;
				}
				else
				{
					order[i] = waiting_idx--;
				}
			}
		}

		return order;
	}

	public void requestAllianceMmemberList()
	{
		string send_msg;

		send_msg = string.Format("{0}` {1}` {2}", gl.AllianceIdx, gl.UserID, gl.Passwd);
		RequestToServer("alliance/get_alliance_member.php", send_msg, (int)REQUEST.GET_ALLIANCE_MEMBER);
	}

	public void JoinAlliance()
	{
		gl.PlaySound_OpeningSubMenu();

		GameObject obj = Instantiate(Resources.Load<GameObject>("SubView/Alliance/AllianceJoinVC")) as GameObject;
		AllianceJoin alliance_join = obj.GetComponent<AllianceJoin>();
		alliance_join.allianceMemberList = this;
	}

	public void ReturnToAllianceList()
	{
		gl.PlaySound_OpeningPage();
		g.alliance_vc.showView(0);
	}

	public void ShowNotice()
	{
		gl.PlaySound_OpeningSubMenu();
		gl.PlaySound_OpeningSubMenu();

		GameObject noticeVC = Instantiate(Resources.Load("SubView/Alliance/AllianceNoticeVC")) as GameObject;
		AllianceNoticeVC allianceNoticeVC = noticeVC.GetComponent<AllianceNoticeVC>();
		allianceNoticeVC.init(0, alliance_array_idx);
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		switch(request_idx)
		{
		case (int)REQUEST.GET_ALLIANCE_MEMBER:
		{
			int idx = 0;
			// The reply is split on "` ", and the last token carries the status.
			string[] r_str = System.Text.RegularExpressions.Regex.Split(content, "` ");
			if(r_str[r_str.Length - 1].Equals("load_alliance_member_ok"))
			{
				gl.Alliance[alliance_array_idx].master_id = int.Parse(r_str[idx++]);
				gl.Alliance[alliance_array_idx].sub_master_id = int.Parse(r_str[idx++]);
				gl.Alliance[alliance_array_idx].notice = r_str[idx++];
				// Skips the two option fields without storing them.
				idx += 2; // 동맹 옵션
				gl.Alliance[alliance_array_idx].language = int.Parse(r_str[idx++]);

				// Each member then takes ten consecutive fields, in the order read below.
				gl.AllianceMemberNum = int.Parse(r_str[idx++]);
				for(int i = 0; i < gl.AllianceMemberNum; i++)
				{
					gl.AllianceMember[i].idx = int.Parse(r_str[idx++]);
					gl.AllianceMember[i].alliance_id = int.Parse(r_str[idx++]);
					gl.AllianceMember[i].company_name = r_str[idx++];
					gl.AllianceMember[i].nick_name = r_str[idx++];
					gl.AllianceMember[i].rank = int.Parse(r_str[idx++]);
					gl.AllianceMember[i].value = long.Parse(r_str[idx++]);
					gl.AllianceMember[i].route_num = int.Parse(r_str[idx++]);
					gl.AllianceMember[i].passenger = int.Parse(r_str[idx++]);
					gl.AllianceMember[i].cargo = int.Parse(r_str[idx++]);
					gl.AllianceMember[i].login_time = long.Parse(r_str[idx++]);
				}

				scrollView.gameObject.SetActive(true);
				scrollView.SetItemOrder(getOrder());
				updateView();
			}
			else
			{
				showNetworkErrorMessage(content, false);
			}
			break;
		}
		}
	}
}
