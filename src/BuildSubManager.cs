/*
 * Shows and changes one optional facility at the selected airport: the cargo warehouse,
 * maintenance depot or lounge, chosen by gl.SelectedFacility values 4, 5 and 6. Start picks the
 * credit price, and updateView uses the facility's state in gl.UserAirport to set the panel to
 * either "build" (with its credit cost) or "running" with a remove button. Build sends one
 * request_facility call that builds or removes. The reply updates gl, deducts credit when building
 * a depot or lounge, refreshes any open views and destroys this panel.
 */
using Etc.Classes.Lang;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class BuildSubManager : NetworkObject
{
	private enum REQUEST
	{
		REQUEST_FACILITY = 0
	}

	private AirportUIManager _AirportUIManager;
	public Image imageTitle;
	public Sprite spriteCargo;
	public Sprite spriteMaintenance;
	public Sprite spriteLounge;
	public Text textTitle;
	public Image imageIcon1;
	public Text textMonthlyCostText;
	public Text textMonthlyCost;
	public Image imageIcon2;
	public Text textBuildCostText;
	public Text textBuildCost;
	public Button buttonBuild;
	public Sprite spriteBuild;
	public Sprite spriteRemove;
	/// <summary>
	/// Credit price for building: gl.MaintenanceCredit for 5, gl.LoungeCredit for 6, and 0 for the
	/// warehouse, so building a warehouse never fails the credit check.
	/// </summary>
	private int creditFacility;
	/// <summary>
	/// True when the facility already exists, meaning the button removes it; set in setFacilityInfo
	/// and read when sending the request and handling the reply.
	/// </summary>
	private bool isBuild;

	private void Start()
	{
		if (gl.IsAirportView)
		{
			_AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();
		}
		if (gl.SelectedFacility == 5)
		{
			creditFacility = gl.MaintenanceCredit;
		}
		else if (gl.SelectedFacility == 6)
		{
			creditFacility = gl.LoungeCredit;
		}
		else
		{
			creditFacility = 0;
		}
		updateView();
		updateText();
	}

	private void updateView()
	{
		if (gl.SelectedFacility == 4)
		{
			imageTitle.sprite = spriteCargo;
			textMonthlyCost.text = Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse_cost) + "K";
			setFacilityInfo(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse);
		}
		else if (gl.SelectedFacility == 5)
		{
			imageTitle.sprite = spriteMaintenance;
			textMonthlyCost.text = Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].mnt_depot_cost) + "K";
			setFacilityInfo(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].mnt_depot);
		}
		else if (gl.SelectedFacility == 6)
		{
			imageTitle.sprite = spriteLounge;
			textMonthlyCost.text = Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_cost) + "K";
			setFacilityInfo(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge);
		}
	}

	public void updateText()
	{
		if ((bool)gl)
		{
			Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang("language", "buildsub_" + gl.Language);
			textTitle.text = lang.getString("title_" + gl.SelectedFacility);
			textMonthlyCostText.text = lang.getString("monthlycost");
		}
	}

	/// <summary>
	/// A state above 0 means the facility exists. The cost area then shows the "running" text
	/// centered with the icon hidden, and the button switches to the remove sprite. Otherwise the
	/// build cost goes right-aligned beside the icon.
	/// </summary>
	private void setFacilityInfo(int _state)
	{
		Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang("language", "buildsub_" + gl.Language);
		if (_state > 0)
		{
			textBuildCostText.text = string.Empty;
			imageIcon2.gameObject.SetActive(false);
			textBuildCost.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
			textBuildCost.alignment = TextAnchor.MiddleCenter;
			textBuildCost.text = lang.getString("running");
			textBuildCost.font = textBuildCostText.font;
			buttonBuild.image.sprite = spriteRemove;
			buttonBuild.transform.Find("Text").GetComponent<Text>().text = lang.getString("remove");
			buttonBuild.transform.Find("Text").GetComponent<Text>().color = ImageColor._Gray;
			isBuild = true;
		}
		else
		{
			textBuildCostText.text = lang.getString("buildcost");
			imageIcon2.gameObject.SetActive(true);
			textBuildCost.GetComponent<RectTransform>().anchoredPosition = new Vector2(140f, 0f);
			textBuildCost.alignment = TextAnchor.MiddleRight;
			textBuildCost.text = creditFacility.ToString();
			textBuildCost.font = textMonthlyCost.font;
			buttonBuild.image.sprite = spriteBuild;
			buttonBuild.transform.Find("Text").GetComponent<Text>().text = lang.getString("build");
			buttonBuild.transform.Find("Text").GetComponent<Text>().color = ImageColor._White;
			isBuild = false;
		}
	}

	public void Build()
	{
		gl.PlaySound_ClickButton();
		// The flag sent to the server: 0 to remove an existing facility, 1 to build.
		int num = isBuild ? 0 : 1;
		string content = Global.GetRequestID() + "` " + gl.SelectedCityforAirport + "` " + gl.SelectedAirportforAirport + "` " + gl.SelectedFacility + "` " + num + "` " + gl.UserID + "` " + gl.Passwd;
		if (gl.SelectedFacility == 4)
		{
			// A warehouse cannot be removed while any route in gl.Route[0, ...] has classify 1, a
			// cs other than 1 or 2, and either endpoint at this airport. Such a route shows
			// message 59 instead of sending a request.
			if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse > 0)
			{
				int num2 = 0;
				for (int i = 0; i < gl.RouteNum[0]; i++)
				{
					if (gl.Route[0, i].classify == 1 && gl.Route[0, i].cs != 1 && gl.Route[0, i].cs != 2 && ((gl.Route[0, i].city[0] == gl.SelectedCityforAirport && gl.Route[0, i].airport[0] == gl.SelectedAirportforAirport) || (gl.Route[0, i].city[1] == gl.SelectedCityforAirport && gl.Route[0, i].airport[1] == gl.SelectedAirportforAirport)))
					{
						num2 = 1;
						break;
					}
				}
				if (num2 == 1)
				{
					showMessageBox(2, 59);
				}
				else
				{
					RequestToServer("airport/request_facility.php", content, 0, 1);
				}
			}
			else
			{
				RequestToServer("airport/request_facility.php", content, 0, 1);
			}
		}
		else if (isBuild)
		{
			RequestToServer("airport/request_facility.php", content, 0, 1);
		}
		else if (gl.Credit < creditFacility)
		{
			showMessageBox(3, 58);
		}
		else
		{
			RequestToServer("airport/request_facility.php", content, 0, 1);
		}
	}

	/// <summary>
	/// Answering yes to message 58 calls LoadInAppVC.
	/// </summary>
	protected override void closeMessageYes(int message_index)
	{
		base.closeMessageYes(message_index);
		if (message_index == 58)
		{
			LoadInAppVC();
		}
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		gl.IsAirportSubView = false;
		// In the airport scene, closing the warehouse or depot panel resets the camera on the
		// CameraControl two parents above the airport camera.
		if (gl.IsAirportView && (gl.SelectedFacility == 4 || gl.SelectedFacility == 5))
		{
			_AirportUIManager._AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>().resetCameraPosition();
		}
		Object.Destroy(base.gameObject);
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		if (request_idx != 0)
		{
			return;
		}
		string[] array = Regex.Split(content, "` ");
		// The reply's last token is the status and its first is the credit amount. Credit is
		// deducted only when a depot or lounge was built, never on removal or for a warehouse.
		if (array[array.Length - 1].Equals("request_ok"))
		{
			int num = int.Parse(array[0]);
			// isBuild has not changed since the request, so this gives the same 0 or 1 that was
			// sent and becomes the facility's new state.
			int num2 = isBuild ? 0 : 1;
			if (gl.SelectedFacility == 4)
			{
				gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse = num2;
			}
			else if (gl.SelectedFacility == 5)
			{
				gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].mnt_depot = num2;
				if (num2 > 0)
				{
					gl.Credit -= num;
					UpdateMoneyView();
				}
			}
			else if (gl.SelectedFacility == 6)
			{
				gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge = num2;
				if (num2 > 0)
				{
					gl.Credit -= num;
					UpdateMoneyView();
				}
			}
			showMessageBox(1, 26);
			if (gl.IsAirportView)
			{
				_AirportUIManager.updateTotalView();
				// Rebuilds the scene objects for warehouse or depot changes. The lounge only needs
				// updateTotalView.
				if (gl.SelectedFacility == 4 || gl.SelectedFacility == 5)
				{
					_AirportUIManager._AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>().setBusinessObject();
				}
			}
			// If g.make_route_vc is set, its UpdateView is called so it reflects the new facility
			// state.
			if (g.make_route_vc != null)
			{
				g.make_route_vc.UpdateView();
			}
			gl.IsAirportSubView = false;
			Object.Destroy(base.gameObject);
		}
		else
		{
			showNetworkErrorMessage(content, false);
		}
	}
}
