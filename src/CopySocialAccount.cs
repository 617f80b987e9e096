using UnityEngine;

/// <summary>
/// Title popup (SubView/Title/CopySocialAccountVC) asking what to do with a social account when an
/// id is already saved: mode 0 offers to take over the social account, mode 1 to link it to the
/// saved account. The answer goes back to Login on the GameManager object.
/// </summary>
public class CopySocialAccount : BaseObject
{
	private int mode;

	public void Init(int mode)
	{
		this.mode = mode;
	}

	Login getLogin()
	{
		return GameObject.FindWithTag("GameManager").GetComponent<Login>();
	}

	public void Ok()
	{
		gl.PlaySound_ClickButton();
		getLogin().OkFromCopySocialAccount(mode);
		Destroy(gameObject);
	}

	public void Cancel()
	{
		gl.PlaySound_ClickButton();
		getLogin().CancelFromCopySocialAccount(mode);
		Destroy(gameObject);
	}
}
