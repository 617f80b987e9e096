using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One post of the alliance board (SubView/Alliance/AlliancePostVC). Modes from AllianceBoardVC:
/// 0 write a new post (post_idx -1), 1 the player's own post, 2 another member's post, 3 another
/// member's post seen by a board admin. Own posts and admins can delete; a written post is sent
/// and the board asked again.
/// </summary>
public class AlliancePostVC : NetworkObject
{
	public Text textCompanyName;
	public Text textContent;
	public InputField inputFieldContent;
	public Button buttonDelete;
	public Button buttonPost;

	private AllianceBoardVC board_vc;
	private int post_idx;

	public void init(int mode, AllianceBoardVC board_vc, int post_idx)
	{
		this.board_vc = board_vc;
		this.post_idx = post_idx;

		if (mode == 0)
		{
			textCompanyName.text = gl.CompanyName[0];
			textContent.text = string.Empty;
		}
		else
		{
			textCompanyName.text = board_vc.post_list[post_idx].company_name;
			textContent.text = board_vc.post_list[post_idx].content;
		}
		inputFieldContent.gameObject.SetActive(mode == 0);
		buttonPost.gameObject.SetActive(mode == 0);
		buttonDelete.gameObject.SetActive(mode == 1 || mode == 3);
	}

	/// <summary>
	/// An empty post is refused (message 155) before the request.
	/// </summary>
	public void Post()
	{
		string content = inputFieldContent.text.Trim().Replace('`', ' ');
		if (content.Length == 0)
		{
			showMessageBox(2, 155);
			return;
		}
		string send_msg = string.Format("{0}` {1}` {2}` {3}", Global.GetRequestID(), content, gl.UserID, gl.Passwd);
		RequestToServer("alliance/write_alliance_post.php", send_msg, 0);
	}

	/// <summary>
	/// Hands the delete to the board, which asks for confirmation.
	/// </summary>
	public void Delete()
	{
		board_vc.DeletePost(post_idx);
		Destroy(gameObject);
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		if (content.Equals("write_alliance_post_ok"))
		{
			board_vc.requestAllianceBoard();
			Destroy(gameObject);
		}
		else
		{
			showNetworkErrorMessage(content, false);
		}
	}
}
