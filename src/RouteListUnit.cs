/*
 * Fills one row of a scrolling route list from the shared game state held in gl, for the route
 * that the owning RouteList maps to this row's position. Init must run first, since it caches the
 * RouteList controller and gl and sets the city font size; UpdateUnit then rebuilds every label,
 * colour, icon and sprite on each call. UpdateUnit also writes back to gl.Route, zeroing the fare
 * of any seat class that none of the route's planes can carry. Its last blocks override earlier
 * output for routes that started this turn and for routes whose cs is 1. Click and SelectFavorite
 * hand this row's index back to the RouteList.
 */
using UnityEngine;
using UnityEngine.UI;

public class RouteListUnit : ScrollViewUnit
{
	public Text textCity0;
	public Text textCity1;
	public Text textDistance;
	public Text textPlane;
	public Image iconChangeSchedule;
	public Text textSchedule;
	public Image iconChangeFare;
	public Text textFare;
	public Text textSatisfaction;
	public Text textPassenger;
	public Text textOccupancy;
	public Text textProfit;
	public Image imageBackground;
	public Image imageCodeshare;
	public Image imagePassengerVariation;
	public Image imageOccupancyVariation;
	public Image imageProfitVariation;
	public Image imagePromotion0;
	public Image imagePromotion1;
	public Button buttonFavorite;
	public Image imageButtonFavorite;

	/// <summary>
	/// Both references are null until Init runs, so UpdateUnit, Click and SelectFavorite all depend
	/// on Init having been called.
	/// </summary>
	RouteList route_list;
	Global gl;

	public override void Init(MonoBehaviour _unit_controller)
	{
		base.Init(_unit_controller);
		// Because of the "as" cast, a controller that is not a RouteList leaves route_list null,
		// and the next line then throws.
		route_list = _unit_controller as RouteList;
		gl = SceneLoader.gl;

		textCity0.fontSize = route_list.FontSize;
		textCity1.fontSize = route_list.FontSize;
	}

	public override void UpdateUnit(int _main_idx)
	{
		main_idx = _main_idx;

		// route_list.route turns the row position main_idx into the route's index in gl.Route.
		// Slot 0 of plane_idx is the route's first plane, and a value of 0 or less means none is
		// assigned.
		int plane_idx = gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[0];

		// “ñŒ´’n‹yŽÑ
		string[] airport_sub = { "¹", "²", "³" };
		textCity0.text = gl.City[gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0]].name +
			airport_sub[gl.Route[gl.CompanyIndex, route_list.route[main_idx]].airport[0]];
		textCity1.text = gl.City[gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1]].name +
			airport_sub[gl.Route[gl.CompanyIndex, route_list.route[main_idx]].airport[1]];

		// company_num is taken from gl.RouteSum for this city pair, and gl.IsCargo chooses which
		// entry is read.
		int Sum = gl.RouteSum[gl.CompanyIndex, gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1]].company_num[gl.IsCargo];

		// When gl.CompanyIndex is 1 and gl.OtherUser.is_mna_user is set, the city names stay black
		// and the count above is not used.
		if (gl.CompanyIndex == 1 && gl.OtherUser.is_mna_user)
		{
			textCity0.color = ImageColor._Black;
			textCity1.color = ImageColor._Black;
		}
		else
		{
			if (Sum < 1)
			{
				// This green is RGB 20/160/20 out of 255. It is used when Sum is 0, or when Sum is
				// 1 and cs is neither 0 nor 3. A Sum of 1 with cs 0 or 3, or any Sum above 1,
				// gives red.
				textCity0.color = new Color(0.078431375f, 0.627451f, 0.078431375f);
				textCity1.color = new Color(0.078431375f, 0.627451f, 0.078431375f);
			}
			else if (Sum == 1)
			{
				if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].cs == 0 ||
					gl.Route[gl.CompanyIndex, route_list.route[main_idx]].cs == 3)
				{
					textCity0.color = ImageColor._Red;
					textCity1.color = ImageColor._Red;
				}
				else
				{
					textCity0.color = new Color(0.078431375f, 0.627451f, 0.078431375f);
					textCity1.color = new Color(0.078431375f, 0.627451f, 0.078431375f);
				}
			}
			else
			{
				textCity0.color = ImageColor._Red;
				textCity1.color = ImageColor._Red;
			}
		}

		// ƒvƒƒ‚[ƒVƒ‡ƒ“ƒAƒCƒRƒ“
		if (gl.UserAirport[gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0], 0].promotion > 0)
		{
			imagePromotion0.gameObject.SetActive(true);
		}
		else
		{
			imagePromotion0.gameObject.SetActive(false);
		}
		if (gl.UserAirport[gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1], 0].promotion > 0)
		{
			imagePromotion1.gameObject.SetActive(true);
		}
		else
		{
			imagePromotion1.gameObject.SetActive(false);
		}

		// ‹——£
		if (gl.DistanceUnits == 0)
		{
			// A DistanceUnits value of 0 means kilometres. Any other value converts the same
			// distance to miles before formatting.
			textDistance.text = Currency.currency(gl.GetDistance(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1])) + "km";
		}
		else
		{
			textDistance.text = Currency.currency(gl.Kilometers2Miles(gl.GetDistance(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1]))) + "mi";
		}

		// Ž®ˆêœ
		textPlane.color = ImageColor._Black;

		if (plane_idx > 0)
		{
			int extra_num = 0;
			// extra_num counts slots 1 to 4 that hold a plane. For example, plane_idx {5, 8, 0, 3,
			// 0} gives 2, so the label reads "name +2".
			for (int i = 1; i < 5; i++)
			{
				if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[i] > 0)
				{
					extra_num++;
				}
			}

			if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].stop_over == (int)Const.STOP_OVER_TYPE.RETURN_FLIGHT)
			{
				// Žx“X∂‚è
				textPlane.text = string.Empty;
			}
			else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[1] > 0)
			{
				// The "+n" suffix is added only when slot 1 is filled. {5, 0, 3, 0, 0} therefore
				// shows just the first plane's name, even though extra_num is 1.
				textPlane.text = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(plane_idx)].model].name + " +" + extra_num;
			}
			else
			{
				textPlane.text = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(plane_idx)].model].name;
			}
		}
		else
		{
			// With no first plane, a route whose cs is 2 shows an empty label. Any other route
			// shows a red "No plane".
			if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].cs == 2)
			{
				// ~ü”×s
				textPlane.text = string.Empty;
			}
			else
			{
				textPlane.text = "No plane";
				textPlane.color = ImageColor._Red;
			}
		}

		// ”×s•p“x
		textSchedule.text = string.Empty + gl.Route[gl.CompanyIndex, route_list.route[main_idx]].schedule;

		// gl.RoutePre holds the compared values, and the icon appears whenever the current
		// schedule differs from it.
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].schedule != gl.RoutePre[gl.CompanyIndex, route_list.route[main_idx]].schedule)
		{
			// ”×s•p“x•ÏX
			iconChangeSchedule.gameObject.SetActive(true);
		}
		else
		{
			iconChangeSchedule.gameObject.SetActive(false);
		}

		// ”×s•p“x Å‘å
		int schedule_max = 0;

		// schedule_max adds one per-plane maximum for each slot whose plane_idx is 0 or more. A
		// forward flight uses the next gl.Route entry's city[1] as its third city. Any other
		// stop-over type uses the previous entry's city[0] as its first city.
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].stop_over == (int)Const.STOP_OVER_TYPE.NORAML)
		{
			for (int i = 0; i < 5; i++)
			{
				if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[i] >= 0)
				{
					schedule_max += gl.GetMaxSchedule(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1], gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[i])].speed);
				}
			}
		}
		else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].stop_over == (int)Const.STOP_OVER_TYPE.FORWARD_FLIGHT)
		{
			for (int i = 0; i < 5; i++)
			{
				if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[i] >= 0)
				{
					schedule_max += gl.GetMaxScheduleStopOver(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1], gl.Route[gl.CompanyIndex, route_list.route[main_idx] + 1].city[1], gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[i])].speed);
				}
			}
		}
		else
		{
			for (int i = 0; i < 5; i++)
			{
				if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[i] >= 0)
				{
					schedule_max += gl.GetMaxScheduleStopOver(gl.Route[gl.CompanyIndex, route_list.route[main_idx] - 1].city[0], gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1], gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[i])].speed);
				}
			}
		}

		// For example, two planes giving 7 each make schedule_max 14, so a schedule of 14 turns
		// green. A schedule of 0 never does.
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].schedule >= schedule_max &&
			gl.Route[gl.CompanyIndex, route_list.route[main_idx]].schedule > 0)
		{
			// ”×s•p“x Å‘åF³‚è
			textSchedule.color = ImageColor._Green;
		}
		else
		{
			textSchedule.color = ImageColor._Black;
		}

		// Ž®ˆêœ‚Ì”—Ê‚ª‚Pl‚à–³‚¯‚ê‚Î‰^’À—¿‚ðÁ‚·
		bool is_change_fare = false;
		// Classes 0 to 2 are checked against the seat_num of every assigned plane (plane_idx
		// greater than 0). The change flag is computed before any zeroing, so it compares the fare
		// as it was stored.
		for (int i = 0; i < 3; i++)
		{
			bool is_seat = false;

			for (int k = 0; k < 5; k++)
			{
				if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[k] > 0 &&
					gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[k])].seat_num[i] > 0)
				{
					is_seat = true;
					break;
				}
			}

			if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].fare[i] != gl.RoutePre[gl.CompanyIndex, route_list.route[main_idx]].fare[i])
			{
				is_change_fare = true;
			}

			if (!is_seat)
			{
				// This writes to gl.Route and not just to the display, so the zeroed fare stays in
				// the game state.
				gl.Route[gl.CompanyIndex, route_list.route[main_idx]].fare[i] = 0;
			}
		}

		// ¦‚‚Š‚ÅŽZo
		int basic_fare = gl.GetBasicFare(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1], gl.IsCargo);
		// Reads gl.Plane with gl.CompanyIndex, like the other plane
		// lookups. For model 106 the base fare is scaled by 2.5, e.g. 400 becomes 1000.
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[0] > 0 && gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[0])].model == GameConstants.Concorde_Idx)
		{
			basic_fare = (int)(basic_fare * 2.5f);
		}

		int fare_f = gl.Route[gl.CompanyIndex, route_list.route[main_idx]].fare[0];
		int fare_j = gl.Route[gl.CompanyIndex, route_list.route[main_idx]].fare[1];
		int fare_y = gl.Route[gl.CompanyIndex, route_list.route[main_idx]].fare[2];
		// Each class is scaled against a different multiple of the base fare: 1, 2.5 and 5. With
		// basic_fare 200, the fares 400, 1000 and 2000 all show as 2.00.
		float mag_f = (float)fare_f / (float)basic_fare;
		float mag_j = (fare_j / (basic_fare * 2.5f));
		float mag_y = (fare_y / (basic_fare * 5.0f));

		// ‰^’À—¿
		if (route_list.FareType == 1)
		{
			// ½”
			if (gl.IsCargo == GameConstants.Cargo)
			{
				if (mag_f == 0)
				{
					textFare.text = "-";
				}
				else
				{
					textFare.text = string.Format("{0:0.00}", mag_f);
				}
			}
			else
			{
				string str_f = mag_f == 0.0f ? " - " : string.Format("{0:0.00}", mag_f);
				string str_j = mag_j == 0.0f ? "/ - " : string.Format("/{0:0.00}", mag_j);
				string str_y = mag_y == 0.0f ? "/ - " : string.Format("/{0:0.00}", mag_y);

				textFare.text = str_f + str_j + str_y;
			}
		}
		else if (gl.IsCargo == GameConstants.Cargo)
		{
			// ŠÛ‚ß‚½‹àŠz
			if (mag_f == 0)
			{
				textFare.text = "-";
			}
			else
			{
				textFare.text = string.Format("{0}", fare_f);
			}
		}
		else
		{
			// For example, fares 0, 500 and 300 become " - /500/300".
			string str_f = fare_f == 0 ? " - " : string.Format("{0}", fare_f);
			string str_j = fare_j == 0 ? "/ - " : string.Format("/{0}", fare_j);
			string str_y = fare_y == 0 ? "/ - " : string.Format("/{0}", fare_y);

			textFare.text = str_f + str_j + str_y;
		}

		// ‰^’À—¿•ÏX
		if (is_change_fare)
		{
			iconChangeFare.gameObject.SetActive(true);
		}
		else
		{
			iconChangeFare.gameObject.SetActive(false);
		}

		// Š·ogŒü
		textSatisfaction.text = gl.Route[gl.CompanyIndex, route_list.route[main_idx]].satisfaction + "%";

		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].satisfaction < 30)
		{
			// Š·ogŒüFÔ
			textSatisfaction.color = ImageColor._Red;
		}
		else
		{
			textSatisfaction.color = ImageColor._Gray;
		}

		// Œûq”
		textPassenger.text = Currency.currency(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].passenger[0]);

		// Žó‚¯ü‚ê—¦
		textOccupancy.text = gl.Route[gl.CompanyIndex, route_list.route[main_idx]].occupancy[0] + "%";

		// –¯›
		textProfit.text = "$" + Currency.currencyL(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].profit[0]);

		// ‹¤“¯ƒhƒbƒgA’™Š—“X
		imageCodeshare.enabled = true;
		// A cs of 2 or 4 takes precedence over the stop-over type. Normal routes with any other cs
		// hide the image.
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].cs == 2 ||
			gl.Route[gl.CompanyIndex, route_list.route[main_idx]].cs == 4)
		{
			imageCodeshare.sprite = route_list.spriteStopOver[0];
		}
		else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].stop_over == (int)Const.STOP_OVER_TYPE.FORWARD_FLIGHT)
		{
			imageCodeshare.sprite = route_list.spriteStopOver[1];
		}
		else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].stop_over == (int)Const.STOP_OVER_TYPE.RETURN_FLIGHT)
		{
			imageCodeshare.sprite = route_list.spriteStopOver[2];
		}
		else
		{
			imageCodeshare.enabled = false;
		}

		// ‘O‰ñ”äŠr
		int id = 0;
		// id picks which history slot of passenger, occupancy and profit is compared with the
		// current value in slot 0.
		if (SceneLoader.gl.IncrementRoutes == 0)
		{
			id = 1;
		}
		else
		{
			id = 12;
		}

		// Œûq”
		if ((gl.Route[gl.CompanyIndex, route_list.route[main_idx]].passenger[0] - gl.Route[gl.CompanyIndex, route_list.route[main_idx]].passenger[id]) < 0)
		{
			imagePassengerVariation.sprite = route_list.spriteUpDown[0];
		}
		else if ((gl.Route[gl.CompanyIndex, route_list.route[main_idx]].passenger[0] - gl.Route[gl.CompanyIndex, route_list.route[main_idx]].passenger[id]) > 0)
		{
			imagePassengerVariation.sprite = route_list.spriteUpDown[1];
		}
		else
		{
			imagePassengerVariation.sprite = route_list.spriteUpDown[2];
		}
		// Žó‚¯ü‚ê—¦
		if ((gl.Route[gl.CompanyIndex, route_list.route[main_idx]].occupancy[0] - gl.Route[gl.CompanyIndex, route_list.route[main_idx]].occupancy[id]) < 0)
		{
			imageOccupancyVariation.sprite = route_list.spriteUpDown[0];
		}
		else if ((gl.Route[gl.CompanyIndex, route_list.route[main_idx]].occupancy[0] - gl.Route[gl.CompanyIndex, route_list.route[main_idx]].occupancy[id]) > 0)
		{
			imageOccupancyVariation.sprite = route_list.spriteUpDown[1];
		}
		else
		{
			imageOccupancyVariation.sprite = route_list.spriteUpDown[2];
		}
		// –¯›
		if ((gl.Route[gl.CompanyIndex, route_list.route[main_idx]].profit[0] - gl.Route[gl.CompanyIndex, route_list.route[main_idx]].profit[id]) < 0)
		{
			imageProfitVariation.sprite = route_list.spriteUpDown[0];
		}
		else if ((gl.Route[gl.CompanyIndex, route_list.route[main_idx]].profit[0] - gl.Route[gl.CompanyIndex, route_list.route[main_idx]].profit[id]) > 0)
		{
			imageProfitVariation.sprite = route_list.spriteUpDown[1];
		}
		else
		{
			imageProfitVariation.sprite = route_list.spriteUpDown[2];
		}

		// “üÛ‰ß‹@ƒEƒBƒ“ƒhƒE
		if (gl.CompanyIndex == 0)
		{
			buttonFavorite.gameObject.SetActive(true);
			if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].favorite > 0)
			{
				imageButtonFavorite.sprite = route_list.spriteFavorite[1];

				if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].favorite == 1)
				{
					imageButtonFavorite.color = new Color(0.9411765f, 0.9411765f, 0.0f);
				}
				else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].favorite == 2)
				{
					// ‰^’À—¿
					imageButtonFavorite.color = new Color(0.9411765f, 0.23529412f, 0.23529412f);
				}
				else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].favorite == 3)
				{
					// –¯›
					imageButtonFavorite.color = new Color(0.23529412f, 0.23529412f, 0.9411765f);
				}
				else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].favorite == 4)
				{
					// Œûq”
					imageButtonFavorite.color = new Color(0.23529412f, 0.9411765f, 0.23529412f);
				}
				else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].favorite == 5)
				{
					// Žk©“ü‚ê
					imageButtonFavorite.color = new Color(0.9411765f, 0.23529412f, 0.9411765f);
				}
				else
				{
					imageButtonFavorite.color = Color.white;
				}
			}
			else
			{
				imageButtonFavorite.sprite = route_list.spriteFavorite[0];
				imageButtonFavorite.color = Color.white;
			}
		}
		else
		{
			buttonFavorite.gameObject.SetActive(false);
		}

		// These resets run on every update, so a row reused by the scroll view does not keep the
		// hidden state left by a new or cs 1 route.
		imagePassengerVariation.enabled = true;
		imageOccupancyVariation.enabled = true;
		imageProfitVariation.enabled = true;
		textSatisfaction.color = ImageColor._Gray;

		// “Á•Êˆ—
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].start_turn == gl.TurnNum)
		{
			// V‹K
			textSatisfaction.color = ImageColor._Green;
			textSatisfaction.text = "New";
			textPassenger.text = string.Empty;
			textOccupancy.text = string.Empty;
			textProfit.text = string.Empty;
			imagePassengerVariation.enabled = false;
			imageOccupancyVariation.enabled = false;
			imageProfitVariation.enabled = false;
		}

		// This runs last and overrides the blocks above. It shows route_list.WaitingApprovalString
		// in place of the first city and blanks the other text and both promotion icons.
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].cs == 1)
		{
			// ŽÑÝ®–ïù‰ß’†
			textCity0.text = route_list.WaitingApprovalString;
			textCity0.color = new Color(0.078431375f, 0.627451f, 0.078431375f);
			textCity1.text = string.Empty;
			textPlane.text = string.Empty;
			textDistance.text = string.Empty;
			textFare.text = string.Empty;
			textSchedule.text = string.Empty;
			textSatisfaction.text = string.Empty;
			textPassenger.text = string.Empty;
			imagePassengerVariation.enabled = false;
			textOccupancy.text = string.Empty;
			imageOccupancyVariation.enabled = false;
			textProfit.text = string.Empty;
			imageProfitVariation.enabled = false;
			imagePromotion0.gameObject.SetActive(false);
			imagePromotion1.gameObject.SetActive(false);
		}
	}

	public void Click()
	{
		// When the list was opened with gl.IsRouteListFromAirport set, clicking a row does
		// nothing.
		if (!gl.IsRouteListFromAirport)
		{
			route_list.TabList(main_idx);
		}
	}

	public void SelectFavorite()
	{
		// The row's anchoredPosition is passed along with the index, so the RouteList receives
		// this row's position with the request.
		route_list.TabFavorite(main_idx, GetComponent<RectTransform>().anchoredPosition);
	}
}
