using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main hub choice of a new company (SelectMainHub_3D/_2D scenes). PlanetManager hands it each
/// touched city; Confirm takes the city as gl.MainCity[0] and lets GameManager load the company.
/// The request that tells the server the hub is not in this tree.
/// </summary>
public class SelectMainHub : BaseObject
{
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
		gl.PlaySound_ClickButton();
		gl.MainCity[0] = selected_city;
		g.game_mgr.NextFromSelectMainHubVC();
	}
}
