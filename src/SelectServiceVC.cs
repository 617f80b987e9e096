using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picks the cabin-service set of a route (SubView/MakeRoute/SelectServiceVC): a new route's legs
/// from gl.CityForRoute, or the route open in RouteManagement. The choice is kept in
/// gl.SelectServiceSet per leg and its satisfaction in gl.ServiceSatisfaction; Change Set opens
/// CabinServiceVC on the chosen set, which calls back here after an edit. Next opens a new route with
/// everything chosen on the way (route/open_route.php) and shows EndMakeRoute, or records the set of an
/// existing route (route/change_service_set.php) and goes back to RouteManagement.
/// </summary>
public class SelectServiceVC : NetworkObject
{
	public Text[] textSetName;
	public Image[] imageSetCheck;
	public Text textSatisfaction;
	public Button buttonChangeSet;
	public Button buttonNext;

	void Start()
	{
		g.select_service_vc = this;

		if (!gl.IsNewRoute)
		{
			gl.MakeRouteIdx = 0;
			gl.SelectServiceSet[0] = gl.Route[gl.CompanyIndex, gl.SelectedRoute].cabin_service_set;
		}

		// In the tutorial the set must be changed before going on.
		if (gl.TutorialOn)
			SetGui.SetButtonDisable(buttonNext);

		calcServiceSatisfaction();
		updateView();
	}

	void OnDestroy()
	{
		if (g.select_service_vc == this)
		{
			g.select_service_vc = null;
		}
	}

	/// <summary>
	/// A stop-over route has two legs (gl.CityForRoute[2] set), each with its own set.
	/// </summary>
	public void calcServiceSatisfaction()
	{
		if (gl.IsNewRoute)
		{
			int leg_num = gl.CityForRoute[2] == -1 ? 1 : 2;
			for (int i = 0; i < leg_num; i++)
			{
				gl.ServiceSatisfaction[i] = gl.getServiceSatisfaction(gl.CityForRoute[i], gl.CityForRoute[i + 1], gl.SelectServiceSet[i]);
			}
		}
		else
		{
			Global.route route = gl.Route[gl.CompanyIndex, gl.SelectedRoute];
			gl.ServiceSatisfaction[0] = gl.getServiceSatisfaction(route.city[0], route.city[1], gl.SelectServiceSet[0]);
		}
	}

	public void updateView()
	{
		for (int i = 0; i < textSetName.Length; i++)
		{
			textSetName[i].text = gl.UserCabinService[i].description;
			imageSetCheck[i].enabled = i == gl.SelectServiceSet[gl.MakeRouteIdx];
		}
		textSatisfaction.text = gl.ServiceSatisfaction[gl.MakeRouteIdx] + "%";
	}

	public void SelectSet(int set_idx)
	{
		gl.PlaySound_ClickButton();
		gl.SelectServiceSet[gl.MakeRouteIdx] = set_idx;
		calcServiceSatisfaction();
		updateView();
	}

	/// <summary>
	/// Switches between the two legs of a stop-over route.
	/// </summary>
	public void SelectLeg(int leg)
	{
		gl.PlaySound_ClickButton();
		gl.MakeRouteIdx = leg;
		updateView();
	}

	public void ChangeSet()
	{
		gl.PlaySound_OpeningSubMenu();
		if (gl.TutorialOn && gl.TutorialIdx == 25)
			SceneLoader.tutorialMgr.Next();
		Instantiate(Resources.Load<GameObject>("SubView/Investment/CabinServiceVC"));
	}

	enum REQUEST
	{
		OPEN_ROUTE = 0,
		CHANGE_SERVICE_SET
	}

	public void Next()
	{
		gl.PlaySound_ClickButton();
		if (!gl.IsNewRoute)
		{
			RequestToServer("route/change_service_set.php", Global.GetRequestID() + "` " + gl.Route[0, gl.SelectedRoute].idx + "` " + gl.SelectServiceSet[0]
				+ "` " + gl.UserID + "` " + gl.Passwd, (int)REQUEST.CHANGE_SERVICE_SET, 1);
			return;
		}
		string send_data = Global.GetRequestID() + "` " + gl.IsCargo;
		for (int i = 0; i < 3; i++)
			send_data += "` " + gl.CityForRoute[i] + "` " + gl.AirportForRoute[i];
		for (int i = 0; i < 5; i++)
			send_data += "` " + (gl.SelectedPlanes[i] >= 0 ? gl.Plane[0, gl.SelectedPlanes[i]].idx : -1);
		send_data += "` " + gl.Schedules;
		for (int l = 0; l < 2; l++)
			send_data += "` " + gl.Economy_fare[l] + "` " + gl.Business_fare[l] + "` " + gl.First_fare[l];
		send_data += "` " + gl.SelectServiceSet[0] + "` " + gl.SelectServiceSet[1] + "` " + gl.UserID + "` " + gl.Passwd;
		RequestToServer("route/open_route.php", send_data, (int)REQUEST.OPEN_ROUTE, 1);
	}

	/// <summary>
	/// Adds the new route's rows (one a leg; a stop-over's legs are stop_over 1 and 2, one after the other),
	/// ties the planes to the first leg, takes the slots of each leg's airports and counts the legs in the
	/// route totals.
	/// </summary>
	void AddNewRoute(int first_idx)
	{
		int leg_num = gl.CityForRoute[2] == -1 ? 1 : 2;
		for (int l = 0; l < leg_num; l++)
		{
			int n = gl.RouteNum[0];
			Global.route route = gl.Route[0, n];
			route.idx = first_idx + l;
			route.classify = gl.IsCargo;
			route.cs = route.cs_user_idx = route.cs_route_idx = 0;
			route.cs_company_name = " ";
			route.stop_over = leg_num == 1 ? 0 : l + 1;
			for (int d = 0; d < 2; d++)
			{
				route.city[d] = gl.CityForRoute[l + d];
				route.airport[d] = gl.AirportForRoute[l + d];
				gl.UserAirport[route.city[d], route.airport[d]].used_slot += gl.Schedules;
				gl.RouteSumOrg[route.city[d], route.city[1 - d]].company_num[gl.IsCargo]++;
				gl.RouteSumOrg[route.city[d], route.city[1 - d]].schedule_num[gl.IsCargo] += gl.Schedules;
			}
			for (int i = 0; i < 5; i++)
				route.plane_idx[i] = gl.SelectedPlanes[i] >= 0 ? gl.Plane[0, gl.SelectedPlanes[i]].idx : -1;
			route.schedule = gl.Schedules;
			route.fare[0] = gl.Economy_fare[l];
			route.fare[1] = gl.Business_fare[l];
			route.fare[2] = gl.First_fare[l];
			route.cabin_service_set = gl.SelectServiceSet[l];
			route.service_satisfaction = gl.ServiceSatisfaction[l];
			route.satisfaction = 0;
			route.fare_income = route.additional_income = route.personal_exp = route.depreciation_exp = 0;
			route.flight_exp = route.slot_exp = route.fuel_exp = route.maintenance_exp = 0;
			System.Array.Clear(route.occupancy_class, 0, route.occupancy_class.Length);
			System.Array.Clear(route.occupancy, 0, route.occupancy.Length);
			System.Array.Clear(route.passenger, 0, route.passenger.Length);
			System.Array.Clear(route.profit, 0, route.profit.Length);
			route.start_turn = gl.TurnNum;
			route.favorite = 0;
			gl.RouteArrayIndex[0][route.idx] = n;
			gl.RouteNum[0]++;
		}
		for (int i = 0; i < 5; i++)
			if (gl.SelectedPlanes[i] >= 0)
				gl.Plane[0, gl.SelectedPlanes[i]].route_idx = first_idx;
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		string[] data = Regex.Split(content, "` ");
		if (request_idx == (int)REQUEST.OPEN_ROUTE && data[data.Length - 1].Equals("open_route_ok"))
		{
			AddNewRoute(int.Parse(data[0]));
			for (int i = 0; i < 5; i++)
				gl.MakeRouteChanged[i] = false;
			gl.IsNewRoute = false;
			gl.IsMapView = true;
			if (gl.ShowCargoRoute == gl.IsCargo)
				SceneLoader.Mmgr.ReDrawLine();
			g.game_main_vc.updateValueText();
			Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/EndMakeRouteVC"));
			Destroy(gameObject);
		}
		else if (request_idx == (int)REQUEST.CHANGE_SERVICE_SET && content.Equals("change_service_set_ok"))
		{
			gl.Route[0, gl.SelectedRoute].cabin_service_set = gl.SelectServiceSet[0];
			gl.Route[0, gl.SelectedRoute].service_satisfaction = gl.ServiceSatisfaction[0];
			GameObject vc = Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/RouteManagementVC"));
			vc.transform.SetParent(SceneLoader.GameMainScene.transform);
			Destroy(gameObject);
		}
		else
		{
			showNetworkErrorMessage(content, false);
		}
	}

	public void Back()
	{
		gl.PlaySound_BackButton();
		if (gl.IsNewRoute)
			Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/ScheduleFareVC"));
		else
			Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/RouteManagementVC")).transform.SetParent(SceneLoader.GameMainScene.transform);
		Destroy(gameObject);
	}

	public void Close()
	{
		if (gl.TutorialOn)
			return;
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}
}
