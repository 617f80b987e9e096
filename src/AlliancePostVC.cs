using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One post of the alliance board (SubView/Alliance/AlliancePostVC). Modes from AllianceBoardVC:
/// 0 write a new post (post_idx -1), 1 the player's own post, 2 another member's post, 3 another
/// member's post seen by a board admin. Own posts and admins can delete; writing needs the post
/// request, which this tree does not have.
/// </summary>
public class AlliancePostVC : BaseObject
{
	public Text textCompanyName;
	public Text textContent;
	public Button buttonDelete;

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
		buttonDelete.gameObject.SetActive(mode == 1 || mode == 3);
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
}
