using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main hub choice of a new company (SelectMainHub_3D/_2D scenes). PlanetManager hands it each
/// touched city; Confirm tells the server the hub, takes the city as gl.MainCity[0] and lets
/// GameManager load the company.
/// </summary>
public class SelectMainHub : NetworkObject
{
	enum REQUEST
	{
		SELECT_MAIN_HUB = 0,
	}

	public Text textCityName;
	public Button buttonConfirm;

	private int selected_city = -1;

	void Start()
	{
		textCityName.text = string.Empty;
		SetGui.SetButtonDisable(buttonConfirm);
	}

	public void touchCity(int idx)
	{
		selected_city = idx;
		SceneLoader.Pmgr.SelectCityInSelectMainHubScene(idx);
		textCityName.text = string.Format("{0}, {1}", gl.City[idx].name, gl.CountryName[gl.City[idx].country]);
		SetGui.SetButtonEnable(buttonConfirm);
	}

	public void Confirm()
	{
		if (selected_city < 0)
			return;
		gl.PlaySound_ClickButton();
		string content = string.Format("{0}` {1}` {2}` {3}", Global.GetRequestID(), selected_city, gl.UserID, gl.Passwd);
		RequestToServer("initial_set/select_main_hub.php", content, (int)REQUEST.SELECT_MAIN_HUB);
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		if (content.Equals("select_main_hub_ok"))
		{
			gl.MainCity[0] = selected_city;
			g.game_mgr.NextFromSelectMainHubVC();
		}
		else
		{
			showNetworkErrorMessage(content);
		}
	}
}
