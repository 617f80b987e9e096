using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the weekly schedule and the three class fares of a route (SubView/MakeRoute/ScheduleFareVC). A new
/// route takes its planes from SelectPlanes (gl.SelectedPlanes) and keeps the choice in gl.Schedules and
/// gl.Economy_fare/Business_fare/First_fare per leg, then goes on to SelectServiceVC; an existing route
/// starts from its own values and its confirm sends them with the route's planes (route/change_plane.php).
/// The schedule is capped by the free slots of the route's airports and by what the planes can fly
/// (Global.GetMaxSchedule); a fare stays within 0.6 to 1.4 times the class's basic fare (economy 1,
/// business 2.5, first 5 times Global.GetBasicFare), and a class no plane carries costs 0.
/// </summary>
public class ScheduleFareVC : NetworkObject
{
	public Text textRoute;
	public Text textSchedule, textMaxSchedule;
	public Slider sliderSchedule;
	public Slider[] sliderFare = new Slider[3];
	public Text[] textFare = new Text[3];
	public Button buttonNext, buttonBack, buttonConfirm, buttonCancel;
	public Button[] buttonLeg = new Button[2];

	static readonly float[] class_rate = { 1.0f, 2.5f, 5.0f };

	int leg_num;
	int leg;
	int max_schedule;
	int schedule;
	int[,] fare = new int[2, 3];
	int[,] low_fare = new int[2, 3];
	int[,] high_fare = new int[2, 3];

	enum REQUEST
	{
		CHANGE_PLANE = 0
	}

	void Start()
	{
		if (!gl.IsNewRoute)
			SetRouteCities();
		leg_num = gl.CityForRoute[2] == -1 ? 1 : 2;
		textRoute.text = gl.City[gl.CityForRoute[0]].name + " - " + gl.City[gl.CityForRoute[1]].name
			+ (leg_num == 2 ? " - " + gl.City[gl.CityForRoute[2]].name : string.Empty);

		// An existing route shows the fares of its own leg.
		leg = gl.IsNewRoute || gl.Route[0, gl.SelectedRoute].stop_over < 2 ? 0 : 1;
		max_schedule = Mathf.Min(SlotSchedule(), PlaneSchedule());
		for (int l = 0; l < leg_num; l++)
			SetFareLimits(l);

		if (gl.IsNewRoute)
		{
			bool kept = gl.MakeRouteChanged[1];
			schedule = kept ? gl.Schedules : max_schedule;
			for (int l = 0; l < leg_num; l++)
			{
				fare[l, 0] = kept ? gl.Economy_fare[l] : (int)(BasicFare(l) * class_rate[0]);
				fare[l, 1] = kept ? gl.Business_fare[l] : (int)(BasicFare(l) * class_rate[1]);
				fare[l, 2] = kept ? gl.First_fare[l] : (int)(BasicFare(l) * class_rate[2]);
			}
		}
		else
		{
			Global.route route = gl.Route[0, gl.SelectedRoute];
			schedule = route.schedule;
			for (int i = 0; i < 3; i++)
				fare[leg, i] = route.fare[i];
		}

		buttonNext.gameObject.SetActive(gl.IsNewRoute);
		buttonBack.gameObject.SetActive(gl.IsNewRoute);
		buttonConfirm.gameObject.SetActive(!gl.IsNewRoute);
		buttonCancel.gameObject.SetActive(!gl.IsNewRoute);
		for (int i = 0; i < buttonLeg.Length; i++)
			buttonLeg[i].gameObject.SetActive(gl.IsNewRoute && leg_num == 2);

		ShowValues();
	}

	/// <summary>For an existing route: its stops, from whichever leg is selected, as SelectPlanes sets them.</summary>
	void SetRouteCities()
	{
		Global.route route = gl.Route[0, gl.SelectedRoute];
		gl.IsCargo = route.classify;
		Global.route first = route.stop_over == 2 ? gl.Route[0, gl.SelectedRoute - 1] : route;
		Global.route second = route.stop_over == 1 ? gl.Route[0, gl.SelectedRoute + 1] : route;
		gl.CityForRoute[0] = first.city[0];
		gl.AirportForRoute[0] = first.airport[0];
		gl.CityForRoute[1] = first.city[1];
		gl.AirportForRoute[1] = first.airport[1];
		gl.CityForRoute[2] = route.stop_over == 0 ? -1 : second.city[1];
		gl.AirportForRoute[2] = route.stop_over == 0 ? -1 : second.airport[1];
		gl.SelectedPlaneNum = 0;
		for (int i = 0; i < 5; i++)
		{
			gl.SelectedPlanes[i] = route.plane_idx[i] > 0 ? gl.getPlaneArrayIndex(route.plane_idx[i]) : -1;
			if (gl.SelectedPlanes[i] >= 0)
				gl.SelectedPlaneNum++;
		}
	}

	int FreeSlot(int stop)
	{
		return gl.UserAirport[gl.CityForRoute[stop], gl.AirportForRoute[stop]].owned_slot - gl.UserAirport[gl.CityForRoute[stop], gl.AirportForRoute[stop]].used_slot;
	}

	/// <summary>Flights the free slots allow: the fuller end decides, and a stop-over's middle airport takes two slots a flight.
	/// An existing route's own slots count as free.</summary>
	int SlotSchedule()
	{
		int own = gl.IsNewRoute ? 0 : gl.Route[0, gl.SelectedRoute].schedule;
		int slots = Mathf.Min(FreeSlot(0), FreeSlot(leg_num)) + own;
		if (leg_num == 2)
			slots = Mathf.Min(slots, (FreeSlot(1) + own * 2) / 2);
		return Mathf.Max(0, slots);
	}

	/// <summary>Flights the chosen planes can make in a week.</summary>
	int PlaneSchedule()
	{
		int total = 0;
		for (int i = 0; i < 5; i++)
		{
			if (gl.SelectedPlanes[i] < 0)
				continue;
			float speed = gl.Plane[0, gl.SelectedPlanes[i]].speed;
			total += leg_num == 1 ? gl.GetMaxSchedule(gl.CityForRoute[0], gl.CityForRoute[1], speed)
				: gl.GetMaxScheduleStopOver(gl.CityForRoute[0], gl.CityForRoute[1], gl.CityForRoute[2], speed);
		}
		return total;
	}

	/// <summary>The economy basic fare of a leg; the supersonic model leading the planes raises it 2.5 times.</summary>
	int BasicFare(int l)
	{
		int basic_fare = gl.GetBasicFare(gl.CityForRoute[l], gl.CityForRoute[l + 1], gl.IsCargo);
		if (gl.SelectedPlanes[0] >= 0 && gl.Plane[0, gl.SelectedPlanes[0]].model == GameConstants.Concorde_Idx)
			basic_fare = (int)(basic_fare * 2.5f);
		return basic_fare;
	}

	void SetFareLimits(int l)
	{
		for (int i = 0; i < 3; i++)
		{
			bool offered = i == 0 && gl.IsCargo == GameConstants.Cargo;
			for (int j = 0; j < 5 && !offered && gl.IsCargo == GameConstants.Passenger; j++)
				offered = gl.SelectedPlanes[j] >= 0 && gl.Plane[0, gl.SelectedPlanes[j]].seat_num[i] > 0;
			low_fare[l, i] = offered ? (int)(BasicFare(l) * class_rate[i] * 0.6f) : 0;
			high_fare[l, i] = offered ? (int)(BasicFare(l) * class_rate[i] * 1.4f) : 0;
		}
	}

	/// <summary>Keeps the values within their limits and shows them on the sliders and texts.</summary>
	void ShowValues()
	{
		schedule = Mathf.Clamp(schedule, 0, max_schedule);
		for (int l = 0; l < leg_num; l++)
			for (int i = 0; i < 3; i++)
				fare[l, i] = Mathf.Clamp(fare[l, i], low_fare[l, i], high_fare[l, i]);

		sliderSchedule.value = schedule;
		textSchedule.text = schedule.ToString();
		textMaxSchedule.text = max_schedule.ToString();
		for (int i = 0; i < 3; i++)
		{
			sliderFare[i].value = fare[leg, i];
			sliderFare[i].interactable = high_fare[leg, i] > 0;
			textFare[i].text = "$" + Currency.currency(fare[leg, i]);
		}

		SetGui.SetButton(buttonNext, schedule > 0);
		SetGui.SetButton(buttonConfirm, schedule > 0);
	}

	/// <summary>A slider moved: takes its values.</summary>
	public void OnChangeValue()
	{
		schedule = (int)sliderSchedule.value;
		for (int i = 0; i < 3; i++)
			fare[leg, i] = (int)sliderFare[i].value;
		ShowValues();
	}

	/// <summary>Shows the fares of the other leg of a new stop-over route.</summary>
	public void SelectLeg(int l)
	{
		gl.PlaySound_ClickButton();
		OnChangeValue();
		leg = l;
		ShowValues();
	}

	public void Next()
	{
		OnChangeValue();
		if (schedule == 0)
			return;
		gl.PlaySound_OpeningPage();
		gl.Schedules = schedule;
		for (int l = 0; l < leg_num; l++)
		{
			gl.Economy_fare[l] = fare[l, 0];
			gl.Business_fare[l] = fare[l, 1];
			gl.First_fare[l] = fare[l, 2];
		}
		gl.MakeRouteChanged[1] = true;
		gl.MakeRouteIdx = 0;
		Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/SelectServiceVC"));
		Destroy(gameObject);
	}

	public void Back()
	{
		gl.PlaySound_BackButton();
		Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/SelectPlanesVC"));
		Destroy(gameObject);
	}

	public void Confirm()
	{
		OnChangeValue();
		if (schedule == 0)
			return;
		gl.PlaySound_ClickButton();
		Global.route route = gl.Route[0, gl.SelectedRoute];
		string send_data = Global.GetRequestID() + "` " + route.idx;
		for (int i = 0; i < 5; i++)
			send_data += "` " + route.plane_idx[i];
		send_data += "` " + schedule + "` " + fare[leg, 0] + "` " + fare[leg, 1] + "` " + fare[leg, 2] + "` " + gl.UserID + "` " + gl.Passwd;
		RequestToServer("route/change_plane.php", send_data, (int)REQUEST.CHANGE_PLANE, 1);
	}

	public void Cancel()
	{
		gl.PlaySound_BackButton();
		OpenRouteManagement();
	}

	public void Close()
	{
		if (gl.TutorialOn)
			return;
		gl.PlaySound_ClosingPage();
		if (gl.IsNewRoute)
		{
			for (int i = 0; i < 5; i++)
				gl.MakeRouteChanged[i] = false;
			gl.IsNewRoute = false;
			gl.IsMapView = true;
			Destroy(gameObject);
		}
		else
			OpenRouteManagement();
	}

	void OpenRouteManagement()
	{
		GameObject vc = Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/RouteManagementVC"));
		vc.transform.SetParent(SceneLoader.GameMainScene.transform);
		Destroy(gameObject);
	}

	/// <summary>
	/// The new schedule moves the slots of both legs' airports and the route totals, as SelectPlanes does
	/// for a plane change; the fares go to the selected leg.
	/// </summary>
	protected override void ResponseFromServer(string content, int request_idx)
	{
		if (request_idx != (int)REQUEST.CHANGE_PLANE)
			return;
		if (!content.Equals("change_plane_ok"))
		{
			showNetworkErrorMessage(content, false);
			return;
		}
		int first = gl.Route[0, gl.SelectedRoute].stop_over == 2 ? gl.SelectedRoute - 1 : gl.SelectedRoute;
		for (int l = 0; l < leg_num; l++)
		{
			Global.route route = gl.Route[0, first + l];
			int change = schedule - route.schedule;
			gl.UserAirport[route.city[0], route.airport[0]].used_slot += change;
			gl.UserAirport[route.city[1], route.airport[1]].used_slot += change;
			for (int d = 0; d < 2; d++)
			{
				if (route.schedule == 0 && schedule > 0)
					gl.RouteSumOrg[route.city[d], route.city[1 - d]].company_num[route.classify]++;
				else if (route.schedule > 0 && schedule == 0)
					gl.RouteSumOrg[route.city[d], route.city[1 - d]].company_num[route.classify]--;
				gl.RouteSumOrg[route.city[d], route.city[1 - d]].schedule_num[route.classify] += change;
			}
			route.schedule = schedule;
		}
		for (int i = 0; i < 3; i++)
			gl.Route[0, gl.SelectedRoute].fare[i] = fare[leg, i];
		gl.PlaySound_BackButton();
		OpenRouteManagement();
	}
}
