using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Founding form of a new alliance (SubView/Alliance/AllianceStartVC), opened from AllianceList:
/// a name and a logo picked in AllianceLogoSelect. Founding takes the deposit that disbanding
/// gives back; the founder becomes the master and the alliance screen shows the new alliance.
/// </summary>
public class AllianceStart : NetworkObject
{
	public InputField inputFieldName;
	public Image imageLogo;

	private const int FOUND_CREDIT = 40;
	private int logo_idx = -1;

	/// <summary>
	/// The list that opened this form.
	/// </summary>
	public AllianceList allianceListVC { get; set; }

	public void SelectLogo()
	{
		gl.PlaySound_OpeningSubMenu();
		GameObject obj = Instantiate(Resources.Load<GameObject>("SubView/Alliance/AllianceLogoSelectVC"));
		obj.GetComponent<AllianceLogoSelect>().allianceStartVC = this;
	}

	/// <summary>
	/// Called by AllianceLogoSelect with the chosen logo.
	/// </summary>
	public void ChangeLogo(int logo_idx)
	{
		this.logo_idx = logo_idx;
		imageLogo.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_alliance_" + logo_idx);
	}

	/// <summary>
	/// A name and a logo are needed (message 150), then the credits (message 58 offers the purchase
	/// screen).
	/// </summary>
	public void Found()
	{
		string name = inputFieldName.text.Trim().Replace('`', ' ');
		if (name.Length == 0 || logo_idx < 0)
		{
			showMessageBox(2, 150);
		}
		else if (gl.Credit < FOUND_CREDIT)
		{
			showDelayMessageBox(3, 58, null, false);
		}
		else
		{
			string post = string.Format("{0}` {1}` {2}` {3}` {4}", Global.GetRequestID(), name, logo_idx, gl.UserID, gl.Passwd);
			RequestToServer("alliance/create_alliance.php", post, 0);
		}
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}

	protected override void closeMessageYes(int message_index)
	{
		base.closeMessageYes(message_index);
		if (message_index == 58)
		{
			LoadInAppVC();
		}
	}

	/// <summary>
	/// The reply is the new alliance's idx and the ok token, or the token of a name already held
	/// (message 151).
	/// </summary>
	protected override void ResponseFromServer(string content, int request_idx)
	{
		string[] data = Regex.Split(content, "` ");
		if (data[data.Length - 1].Equals("create_alliance_ok"))
		{
			Global.alliance alliance = gl.Alliance[gl.AllianceNum++];
			alliance.idx = int.Parse(data[0]);
			alliance.name = inputFieldName.text.Trim().Replace('`', ' ');
			alliance.logo_idx = logo_idx;
			alliance.master_id = gl.UserIDNum[0];
			alliance.master_company = gl.CompanyName[0];
			alliance.sub_master_id = 0;
			alliance.sub_master_auth = 0;
			alliance.member_num = 1;
			alliance.option = new int[3];
			alliance.language = 0;
			alliance.notice = string.Empty;

			gl.User.alliance_id = alliance.idx;
			gl.Credit -= FOUND_CREDIT;
			UpdateMoneyView();
			g.alliance_vc.showView(AllianceVC.VIEW_MANAGE);
			Destroy(gameObject);
		}
		else if (content.Equals("existing_alliance_name"))
		{
			showMessageBox(2, 151);
		}
		else
		{
			showNetworkErrorMessage(content, false);
		}
	}
}
