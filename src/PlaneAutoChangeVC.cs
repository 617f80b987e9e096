using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Auto-replace settings (SubView/PlaneList/PlaneAutoChangeVC, from OptionVC.OnTouchPlaneAutoReplace): the switch
/// and its three values, the lifetime left at which a plane is replaced, the lifetime of the plane that replaces it
/// (both in SetRenovation's units, steps of 10 up to 2200), and the size of the new plane. OK saves them on the
/// server, which sends them back in load step 1 (fields 22 to 25).
/// </summary>
public class PlaneAutoChangeVC : NetworkObject
{
	const int LIFETIME_STEP = 10, MAX_LIFETIME = 2200, MAX_SIZE = 2;

	public Toggle toggleAutoChange;
	public Text textPreviousPlaneLife;
	public Text textNewPlaneLife;
	public Text textNewPlaneSize;
	public Button buttonOK;

	bool is_auto_change;
	int previous_plane_life, new_plane_life, new_plane_size;

	void Start()
	{
		is_auto_change = gl.IsPlaneAutoChange;
		previous_plane_life = gl.SetAutoChangePreviousPlaneLife;
		new_plane_life = gl.SetAutoChangeNewPlaneLife;
		new_plane_size = gl.SetAutoChangeNewPlaneSize;
		toggleAutoChange.isOn = is_auto_change;
		updateView();
	}

	void updateView()
	{
		textPreviousPlaneLife.text = (previous_plane_life / LIFETIME_STEP).ToString();
		textNewPlaneLife.text = (new_plane_life / LIFETIME_STEP).ToString();
		textNewPlaneSize.text = new_plane_size.ToString();
	}

	public void OnToggleAutoChange()
	{
		gl.PlaySound_ClickButton();
		is_auto_change = toggleAutoChange.isOn;
	}

	/// <summary>Buttons in pairs: 0/1 replaced plane's lifetime -/+, 2/3 new plane's lifetime -/+, 4/5 new plane's size -/+.</summary>
	public void OnPlusMinus(int btn_idx)
	{
		gl.PlaySound_PlusMinus();
		int sign = btn_idx % 2 == 0 ? -1 : 1;
		if (btn_idx < 2)
			previous_plane_life = Mathf.Clamp(previous_plane_life + sign * LIFETIME_STEP, 0, MAX_LIFETIME);
		else if (btn_idx < 4)
			new_plane_life = Mathf.Clamp(new_plane_life + sign * LIFETIME_STEP, LIFETIME_STEP, MAX_LIFETIME);
		else
			new_plane_size = Mathf.Clamp(new_plane_size + sign, 0, MAX_SIZE);
		updateView();
	}

	public void OK()
	{
		gl.PlaySound_ClickButton();
		SetGui.SetButtonDisable(buttonOK);
		string body = string.Format("{0}` {1}` {2}` {3}` {4}` {5}", is_auto_change ? 1 : 0, previous_plane_life, new_plane_life, new_plane_size, gl.UserID, gl.Passwd);
		RequestToServer("plane/set_auto_change.php", body, 0, 1);
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		if (content.Equals("set_auto_change_ok"))
		{
			gl.IsPlaneAutoChange = is_auto_change;
			gl.SetAutoChangePreviousPlaneLife = previous_plane_life;
			gl.SetAutoChangeNewPlaneLife = new_plane_life;
			gl.SetAutoChangeNewPlaneSize = new_plane_size;
			Destroy(gameObject);
		}
		else
		{
			SetGui.SetButtonEnable(buttonOK);
			showNetworkErrorMessage(content, false);
		}
	}
}
