using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;

/// <summary>
/// Title screen on the object "TitleVC": its start buttons begin the login that GameManager and
/// Login carry out, and Login sends it updateView and loadRegisterNicknameVC. Its nickname panel
/// registers a new player.
/// </summary>
public class TitleManager : NetworkObject
{
	enum REQUEST
	{
		REGISTER_USER = 0,
	}

	public Button buttonStart;
	/// <summary>
	/// Shown or hidden by GameManager from the check_pre_channel reply (kept in gl.IsPreChannel for a
	/// reply that came while the logo showed); hidden at Start by updateView when no id is saved.
	/// </summary>
	public Button buttonPreGame;
	public GameObject objRegisterNickname;
	public InputField inputNickname;

	private bool is_social_register;

	void Start()
	{
		// GameMainObjectManager opens the start-up subviews only when the game comes from Title.
		gl.PrevSceneName = SceneManager.GetActiveScene().name;
		objRegisterNickname.SetActive(false);
		buttonPreGame.gameObject.SetActive(gl.IsPreChannel);
		updateView();
	}

	/// <summary>
	/// Start button: a normal login into the saved channel.
	/// </summary>
	public void OnStart()
	{
		requestLogin(0);
	}

	/// <summary>
	/// Pre-game button: logs into the pre-game channel (IsPreGame 1).
	/// </summary>
	public void OnPreGame()
	{
		requestLogin(1);
	}

	void requestLogin(int is_pre_game)
	{
		gl.PlaySound_ClickButton();
		gl.IsPreGame = is_pre_game;
		gl.DeveloperLogin = 0;
		gl.PrevSceneName = SceneManager.GetActiveScene().name;

		// GameManager.RequestLogin is private, so it is reached by message as Unity allows.
		GameObject.FindWithTag("GameManager").SendMessage("RequestLogin");
	}

	/// <summary>
	/// Login calls this when no valid id is saved: the nickname registration panel opens, for a
	/// social account when is_social is true.
	/// </summary>
	public void loadRegisterNicknameVC(bool is_social)
	{
		is_social_register = is_social;
		objRegisterNickname.SetActive(true);
	}

	/// <summary>
	/// Confirm of the nickname panel: registers a new player (linked to the social account when the
	/// panel was opened for one); the reply's id and password are saved and the login starts again.
	/// </summary>
	public void OnRegisterNickname()
	{
		string nickname = inputNickname.text.Trim();
		if (nickname.Length == 0)
		{
			showMessageBox(2, 231);
			return;
		}
		gl.PlaySound_ClickButton();
		string content = string.Format("{0}` {1}", nickname, is_social_register ? Global.SocialID : string.Empty);
		RequestToServer("login/register_user.php", content, (int)REQUEST.REGISTER_USER);
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		string[] data = Regex.Split(content, "` ");
		if (data[data.Length - 1].Equals("register_user_ok"))
		{
			gl.UserID = data[0];
			gl.Passwd = data[1];
			PlayerPrefs.SetString("CHECK_USER_ID", gl.UserID);
			PlayerPrefs.SetString("CHECK_USER_PW", gl.Passwd);
			PlayerPrefs.Save();
			objRegisterNickname.SetActive(false);
			requestLogin(0);
		}
		else if (content.Equals("existing_nickname"))
		{
			showMessageBox(2, 232);
		}
		else
		{
			showNetworkErrorMessage(content);
		}
	}

	/// <summary>
	/// The pre-game button needs a saved 10-character id, which Login clears on no_userid.
	/// </summary>
	public void updateView()
	{
		if (PlayerPrefs.GetString("CHECK_USER_ID").Length != 10)
		{
			buttonPreGame.gameObject.SetActive(false);
		}
	}
}
