using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Title screen on the object "TitleVC": its start buttons begin the login that GameManager and
/// Login carry out, and Login sends it updateView and loadRegisterNicknameVC.
/// </summary>
public class TitleManager : BaseObject
{
	public Button buttonStart;
	/// <summary>
	/// Shown or hidden by GameManager from the check_pre_channel reply.
	/// </summary>
	public Button buttonPreGame;
	public GameObject objRegisterNickname;

	void Start()
	{
		// GameMainObjectManager opens the start-up subviews only when the game comes from Title.
		gl.PrevSceneName = SceneManager.GetActiveScene().name;
		objRegisterNickname.SetActive(false);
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
	/// social account when is_social is true (the registration request itself is not in this tree).
	/// </summary>
	public void loadRegisterNicknameVC(bool is_social)
	{
		objRegisterNickname.SetActive(true);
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
