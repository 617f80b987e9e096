using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the fares of all the routes the route list shows at once (SubView/RouteList/SetAllRouteVC, opened by
/// RouteList.SetAllRoute, which hides the list): each class a route offers gets the chosen rate (60 to 140%)
/// of its basic fare, the limits RouteManagement keeps fares in. Code-share routes whose fares the partner
/// sets (cs 2) are left out. One request carries them all (route/change_all_fares.php); closing shows the
/// list again.
/// </summary>
public class SetAllRouteVC : NetworkObject
{
	public Slider sliderFareRate;
	public Text textFareRate;
	public Text textRouteNum;
	public Button buttonConfirm;

	const int MIN_RATE = 60, MAX_RATE = 140;
	static readonly float[] class_rate = { 1.0f, 2.5f, 5.0f };

	int rate = 100;
	int[] routes;
	int[,] new_fare;

	enum REQUEST
	{
		CHANGE_ALL_FARES = 0
	}

	void Start()
	{
		RouteList list = g.route_list_vc;
		int n = 0;
		routes = new int[list.TotalItemNum];
		for (int i = 0; i < list.TotalItemNum; i++)
			if (gl.Route[0, list.route[i]].cs != 2)
				routes[n++] = list.route[i];
		System.Array.Resize(ref routes, n);
		textRouteNum.text = n + " Routes";
		ShowRate();
	}

	void ShowRate()
	{
		rate = Mathf.Clamp(rate, MIN_RATE, MAX_RATE);
		sliderFareRate.value = rate;
		textFareRate.text = rate + "%";
		SetGui.SetButton(buttonConfirm, routes.Length > 0);
	}

	public void OnChangeValue()
	{
		rate = (int)sliderFareRate.value;
		ShowRate();
	}

	public void Confirm()
	{
		OnChangeValue();
		gl.PlaySound_ClickButton();
		new_fare = new int[routes.Length, 3];
		string send_data = Global.GetRequestID() + "` " + routes.Length;
		for (int r = 0; r < routes.Length; r++)
		{
			Global.route route = gl.Route[0, routes[r]];
			int basic_fare = gl.GetBasicFare(route.city[0], route.city[1], route.classify);
			if (route.plane_idx[0] > 0 && gl.Plane[0, gl.getPlaneArrayIndex(route.plane_idx[0])].model == GameConstants.Concorde_Idx)
				basic_fare = (int)(basic_fare * 2.5f);
			send_data += "` " + route.idx;
			for (int i = 0; i < 3; i++)
			{
				new_fare[r, i] = route.fare[i] > 0 ? (int)(basic_fare * class_rate[i] * rate / 100f) : 0;
				send_data += "` " + new_fare[r, i];
			}
		}
		send_data += "` " + gl.UserID + "` " + gl.Passwd;
		RequestToServer("route/change_all_fares.php", send_data, (int)REQUEST.CHANGE_ALL_FARES, 1);
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		if (g.route_list_vc != null)
			g.route_list_vc.gameObject.SetActive(true);
		Destroy(gameObject);
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		if (request_idx == (int)REQUEST.CHANGE_ALL_FARES && content.Equals("change_all_fares_ok"))
		{
			for (int r = 0; r < routes.Length; r++)
				for (int i = 0; i < 3; i++)
					gl.Route[0, routes[r]].fare[i] = new_fare[r, i];
			Close();
			g.route_list_vc.ReInit();
		}
		else
		{
			showNetworkErrorMessage(content, false);
		}
	}
}
