using UnityEngine;

/// <summary>
/// Alliance screen (SubView/Alliance/AllianceVC) holding three pages shown one at a time: the
/// alliance list, the player's own alliance and the member list of the alliance picked in the
/// list. It opens on the player's alliance when there is one.
/// </summary>
public class AllianceVC : BaseObject
{
	public const int VIEW_LIST = 0, VIEW_MANAGE = 1, VIEW_MEMBER_LIST = 2;

	/// <summary>
	/// Rank badges, indexed by rank - 1.
	/// </summary>
	public Sprite[] spriteRank;
	public AllianceList alliance_list;
	public AllianceManage alliance_manage;
	public AllianceMemberList alliance_member_list;
	/// <summary>
	/// Tabs for the list and for the player's alliance.
	/// </summary>
	public LeftSideButton[] buttonTab;

	private int current_view;

	void Start()
	{
		g.alliance_vc = this;
		showView(gl.User.alliance_id > 0 ? VIEW_MANAGE : VIEW_LIST);
	}

	void OnEnable()
	{
		g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), 1);
	}

	void OnDisable()
	{
		g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
	}

	void OnDestroy()
	{
		if (g.alliance_vc == this)
		{
			g.alliance_vc = null;
		}
	}

	/// <summary>
	/// The own-alliance page reads gl.AllianceIdx, so it is set to the player's alliance first; the
	/// member list uses the one AllianceList.SelectAllianceUnit set.
	/// </summary>
	public void showView(int view)
	{
		current_view = view;
		if (view == VIEW_MANAGE)
		{
			gl.AllianceIdx = gl.User.alliance_id;
		}

		alliance_list.gameObject.SetActive(false);
		alliance_manage.gameObject.SetActive(false);
		alliance_member_list.gameObject.SetActive(false);

		if (view == VIEW_LIST)
			alliance_list.gameObject.SetActive(true);
		else if (view == VIEW_MANAGE)
			alliance_manage.gameObject.SetActive(true);
		else
			alliance_member_list.gameObject.SetActive(true);

		updateView();
	}

	/// <summary>
	/// The own-alliance tab works only for a full member (alliance_id above 0; a pending applicant
	/// has it negative).
	/// </summary>
	public void updateView()
	{
		if (gl.User.alliance_id > 0)
			buttonTab[VIEW_MANAGE].enable();
		else
			buttonTab[VIEW_MANAGE].disable();

		for (int i = 0; i < buttonTab.Length; i++)
		{
			if (i == current_view)
				buttonTab[i].select();
			else
				buttonTab[i].deselect();
		}
	}

	public void ShowAllianceList()
	{
		gl.PlaySound_OpeningPage();
		showView(VIEW_LIST);
	}

	public void ShowMyAlliance()
	{
		gl.PlaySound_OpeningPage();
		showView(VIEW_MANAGE);
	}

	public void closeSelf()
	{
		Destroy(gameObject);
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		closeSelf();
	}
}
