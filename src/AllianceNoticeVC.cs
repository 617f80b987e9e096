/*
 * Shows the notice of the alliance at the given array index and, in mode 1, lets it be edited and
 * sent to the server. init must run before Change, because it stores the index the reply uses. The
 * local notice changes only on the server's ok token.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Alliance notice popup (SubView/Alliance/AllianceNoticeVC) showing gl.Alliance[idx].notice.
/// Mode 1 is the master (or a sub master allowed to edit it), who can also change it.
/// </summary>
public class AllianceNoticeVC : NetworkObject
{
	public Text textNotice;
	public InputField inputFieldNotice;
	public Button buttonChange;

	private int alliance_array_idx;
	private string new_notice;

	public void init(int mode, int alliance_array_idx)
	{
		this.alliance_array_idx = alliance_array_idx;
		textNotice.text = gl.Alliance[alliance_array_idx].notice;
		inputFieldNotice.text = gl.Alliance[alliance_array_idx].notice;
		inputFieldNotice.gameObject.SetActive(mode == 1);
		buttonChange.gameObject.SetActive(mode == 1);
	}

	public void Change()
	{
		// Request fields are joined by "` ", so a backtick left in the notice would split it.
		new_notice = inputFieldNotice.text.Replace('`', ' ');
		string post = string.Format("{0}` {1}` {2}", new_notice, gl.UserID, gl.Passwd);
		RequestToServer("alliance/change_alliance_notice.php", post, 0);
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		if (content.Equals("change_alliance_notice_ok"))
		{
			// new_notice keeps the text Change sent, even if the field was edited while the
			// request ran.
			gl.Alliance[alliance_array_idx].notice = new_notice;
			textNotice.text = new_notice;
			g.alliance_vc.alliance_manage.updateAllView();
		}
		else
		{
			showNetworkErrorMessage(content, false);
		}
	}
}
