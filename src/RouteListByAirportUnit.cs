/*
 * Fills one row of a scrollable route list from the shared Global game state, showing the two
 * endpoint cities, distance, planes, weekly schedule, fares, satisfaction, passengers, occupancy,
 * profit and favorite marker. The owning RouteListByAirport list calls Init once to hand over
 * itself and the font size, then UpdateUnit each time the row is bound to a new position.
 * UpdateUnit looks up the Route entry through the list's route array and reads it from gl for the
 * company at gl.CompanyIndex. Besides displaying, it writes zero into the stored fare of any seat
 * class that no assigned plane offers. SelectFavorite depends on the main_idx saved by the last
 * UpdateUnit call.
 */
using UnityEngine;
using UnityEngine.UI;

public class RouteListByAirportUnit : ScrollViewUnit {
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
	/// Owning list, set in Init; it supplies the row-to-route index array, the sprites and the font
	/// size, so Init must run before UpdateUnit or SelectFavorite.
	/// </summary>
	private RouteListByAirport route_list_by_airport;
	private Global gl;

	/// <summary>
	/// Casts the controller to RouteListByAirport and caches the global state; only the two city
	/// labels take the list's font size.
	/// </summary>
	public override void Init(MonoBehaviour _unit_controller) {
		base.Init(_unit_controller);
		route_list_by_airport = _unit_controller as RouteListByAirport;
		gl = SceneLoader.gl;
		textCity0.fontSize = route_list_by_airport.FontSize;
		textCity1.fontSize = route_list_by_airport.FontSize;
	}

	/// <summary>
	/// Every value below is read from gl.Route at route_list_by_airport.route[main_idx], so the row
	/// index is first mapped to a Route slot. Later blocks overwrite earlier ones, which makes
	/// their order matter.
	/// </summary>
	public override void UpdateUnit (int _main_idx) {
		main_idx = _main_idx;
		// The first plane slot; a value above zero means a plane is assigned, and it drives the
		// plane label below.
		int plane_idx = gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx[0];
		string[] superscript = new string[] {"¹", "²", "³"};
		// The airport number picks a superscript from the three-entry array, so only 0 to 2 are
		// valid; for example airport 1 on a city gives its name followed by "²".
		textCity0.text = gl.City[gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[0]].name + superscript[gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].airport[0]];
		textCity1.text = gl.City[gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[1]].name + superscript[gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].airport[1]];
		// Reads company_num for the current cargo or passenger mode from the RouteSum entry of the
		// route's city pair; its value picks the city label color below.
		int route_num = gl.RouteSum[gl.CompanyIndex, gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[1]].company_num[gl.IsCargo];
		// For company index 1 with an is_mna_user opponent, the labels stay black whatever the
		// route count.
		if (gl.CompanyIndex == 1 && gl.OtherUser.is_mna_user) {
			textCity0.color = ImageColor._Black;
			textCity1.color = ImageColor._Black;
		} else if (route_num < 1) {
			textCity0.color = new Color(20f/255f, 160f/255f, 20f/255f);
			textCity1.color = new Color(20f/255f, 160f/255f, 20f/255f);
		} else if (route_num == 1) {
			if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].cs == 0 || gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].cs == 3) {
				textCity0.color = ImageColor._Red;
				textCity1.color = ImageColor._Red;
			} else {
				textCity0.color = new Color(20f/255f, 160f/255f, 20f/255f);
				textCity1.color = new Color(20f/255f, 160f/255f, 20f/255f);
			}
		} else {
			textCity0.color = ImageColor._Red;
			textCity1.color = ImageColor._Red;
		}
		// Each endpoint shows a promotion badge when that city's UserAirport entry in column 0 has
		// a promotion above zero.
		if (gl.UserAirport[gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[0], 0].promotion > 0) {
			imagePromotion0.gameObject.SetActive(true);
		} else {
			imagePromotion0.gameObject.SetActive(false);
		}
		if (gl.UserAirport[gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[1], 0].promotion > 0) {
			imagePromotion1.gameObject.SetActive(true);
		} else {
			imagePromotion1.gameObject.SetActive(false);
		}
		// Distance units 0 mean kilometres; any other value converts the same distance to miles
		// before formatting.
		if (gl.DistanceUnits == 0) {
			textDistance.text = Currency.currency(gl.GetDistance(gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[1])).ToString() + "km";
		} else {
			textDistance.text = Currency.currency(gl.Kilometers2Miles(gl.GetDistance(gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[1]))).ToString() + "mi";
		}
		textPlane.color = ImageColor._Black;
		// The count covers slots 1 to 4 only, the first plane being named. For plane_idx {7, 3, 0,
		// 5, -1} slots 1 and 3 count, so the label reads the model name of plane 7 followed by "
		// +2".
		if (plane_idx > 0) {
			int stop_over_num = 0;
			for (int i=1;i<5;i++) {
				if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx[i] > 0) {
					stop_over_num++;
				}
			}
			if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].stop_over == 2) {
				textPlane.text = string.Empty;
			} else if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx[1] > 0) {
				textPlane.text = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(plane_idx)].model].name + " +" + stop_over_num;
			} else {
				textPlane.text = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(plane_idx)].model].name;
			}
		} else if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].cs == 2) {
			textPlane.text = string.Empty;
		} else {
			textPlane.text = "No plane";
			textPlane.color = ImageColor._Red;
		}
		textSchedule.text = string.Empty + gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].schedule;
		// The change icon appears when the current schedule differs from the RoutePre entry at the
		// same slot.
		if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].schedule != gl.RoutePre[gl.CompanyIndex, route_list_by_airport.route[main_idx]].schedule) {
			iconChangeSchedule.gameObject.SetActive(true);
		} else {
			iconChangeSchedule.gameObject.SetActive(false);
		}

		// Get max scedule regarding associated planes
		int max_schedule = 0;
		// Each slot with plane_idx of zero or more adds that plane's maximum schedule at its
		// speed, so the total is the combined limit of all assigned planes.
		if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].stop_over == 0) {
			for (int i=0;i<5;i++) {
				if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx[i] >= 0) {
					max_schedule += gl.GetMaxSchedule(gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[1], gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx[i])].speed);
				}
			}
		} else if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].stop_over == 1) {
			// For stop_over 1 the third city is the destination of the Route entry at the next
			// index, so the limit covers a two-leg trip from this route's city 0.
			for (int i=0;i<5;i++) {
				if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx[i] >= 0) {
					max_schedule += gl.GetMaxScheduleStopOver(gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[1], gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx] + 1].city[1], gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx[i])].speed);
				}
			}
		} else {
			// Every other stop_over value takes the first city from the Route entry at the
			// previous index, with this route's two cities as the later stops.
			for (int i=0;i<5;i++) {
				if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx[i] >= 0) {
					max_schedule += gl.GetMaxScheduleStopOver(gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx] - 1].city[0], gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[1], gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx[i])].speed);
				}
			}
		}
		// Green means the schedule has reached the combined limit; a schedule of zero never turns
		// green even when the limit is also zero.
		if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].schedule >= max_schedule && gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].schedule > 0) {
			textSchedule.color = ImageColor._Green;
		} else {
			textSchedule.color = ImageColor._Black;
		}
		bool is_fare_change = false;
		// For each of the three seat classes, flag_seat records whether any assigned plane
		// (plane_idx above zero) has seats in that class.
		for (int i=0;i<3;i++) {
			bool flag_seat = false;
			for (int j=0;j<5;j++) {
				if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx[j] > 0 &&
					gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx[j])].seat_num[i] > 0) {
					flag_seat = true;
					break;
				}
			}
			// The change check runs before the reset below, so a fare that is about to be zeroed
			// is still compared with its stored RoutePre value.
			if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].fare[i] != gl.RoutePre[gl.CompanyIndex, route_list_by_airport.route[main_idx]].fare[i]) {
				is_fare_change = true;
			}
			// Classes no plane offers get their fare stored as zero in gl.Route, which the display
			// below then prints as "-".
			if (!flag_seat) {
				gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].fare[i] = 0;
			}
		}

		// Get basic fare
		int fare_base = gl.GetBasicFare(gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[1], gl.IsCargo);
		// Reads gl.Plane at gl.CompanyIndex, the company whose routes are shown, for the model
		// check. Model 106 multiplies the base fare by 2.5, e.g.
		// 400 becomes 1000.
		if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx[0] > 0 && gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx[0])].model == GameConstants.Concorde_Idx) {
			fare_base = (int)(fare_base * 2.5f);
		}

		// Calculate every seat fare
		int fare0 = gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].fare[0];
		int fare1 = gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].fare[1];
		int fare2 = gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].fare[2];
		// Each class fare is divided by its own reference: the base fare, 2.5 times it and 5 times
		// it. With a base of 400 and fares 400, 1500 and 2000, the ratios are 1.00, 1.50 and 1.00.
		float ff0 = (float)fare0/(float)fare_base;
		float ff1 = (float)fare1/(fare_base*2.5f);
		float ff2 = (float)fare2/(fare_base*5f);
		// FareType 1 prints these ratios with two decimals; any other type prints the raw stored
		// fares.
		if (route_list_by_airport.FareType == 1) {
			// Fare in numeric value
			if (gl.IsCargo == GameConstants.Cargo) {
				// Cargo
				if (ff0 == 0) {
					textFare.text = "-";
				} else {
					textFare.text = string.Format("{0:0.00}", ff0);
				}
			} else {
				// Passenger routes join all three classes with slashes, and a zero class shows a
				// dash, for example "1.00/1.50/ - ".
				string result0 = ff0 == 0 ? " - " : string.Format("{0:0.00}", ff0);
				string result1 = ff1 == 0 ? "/ - " : string.Format("/{0:0.00}", ff1);
				string result2 = ff2 == 0 ? "/ - " : string.Format("/{0:0.00}", ff2);
				textFare.text = result0 + result1 + result2;
			}
		} else {
			// Fare in absolute value
			if (gl.IsCargo == GameConstants.Cargo) {
				// Cargo
				if (ff0 == 0) {
					textFare.text = "-";
				} else {
					textFare.text = string.Format("{0}", fare0);
				}
			} else {
				// Same layout as the ratio branch but with raw fares, for example "400/1500/ - ".
				string result0 = fare0 == 0 ? " - " : string.Format("{0}", fare0);
				string result1 = fare1 == 0 ? "/ - " : string.Format("/{0}", fare1);
				string result2 = fare2 == 0 ? "/ - " : string.Format("/{0}", fare2);
				textFare.text = result0 + result1 + result2;
			}
		}
		if (is_fare_change) {
			iconChangeFare.gameObject.SetActive(true);
		} else {
			iconChangeFare.gameObject.SetActive(false);
		}

		textSatisfaction.text = gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].satisfaction + "%";
		if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].satisfaction < 30) {
			textSatisfaction.color = ImageColor._Red;
		} else {
			textSatisfaction.color = ImageColor._Gray;
		}

		textPassenger.text = Currency.currency(gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].passenger[0]);
		textOccupancy.text = gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].occupancy[0] + "%";
		textProfit.text = "$" + Currency.currencyL(gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].profit[0]);

		// The stop-over icon is chosen by codeshare state 2 or 4 first, then stop_over 1 or 2; any
		// other combination hides it.
		imageCodeshare.enabled = true;
		if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].cs == 2 || gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].cs == 4) {
			imageCodeshare.sprite = route_list_by_airport.spriteStopOver[0];
		} else if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].stop_over == 1) {
			imageCodeshare.sprite = route_list_by_airport.spriteStopOver[1];
		} else if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].stop_over == 2) {
			imageCodeshare.sprite = route_list_by_airport.spriteStopOver[2];
		} else {
			imageCodeshare.enabled = false;
		}

		// IncrementRoutes 0 compares index 0 with index 1 of each history array; any other setting
		// compares it with index 12.
		int inc_idx = 0;
		if (SceneLoader.gl.IncrementRoutes == 0) {
			inc_idx = 1;
		} else {
			inc_idx = 12;
		}

		// spriteUpDown[0] marks a drop, [1] a rise and [2] no change; for example passenger[0] of
		// 500 against 450 gives a difference of 50 and picks [1].
		if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].passenger[0] - gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].passenger[inc_idx] < 0) {
			imagePassengerVariation.sprite = route_list_by_airport.spriteUpDown[0];
		} else if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].passenger[0] - gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].passenger[inc_idx] > 0) {
			imagePassengerVariation.sprite = route_list_by_airport.spriteUpDown[1];
		} else {
			imagePassengerVariation.sprite = route_list_by_airport.spriteUpDown[2];
		}
		if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].occupancy[0] - gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].occupancy[inc_idx] < 0) {
			imageOccupancyVariation.sprite = route_list_by_airport.spriteUpDown[0];
		} else if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].occupancy[0] - gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].occupancy[inc_idx] > 0) {
			imageOccupancyVariation.sprite = route_list_by_airport.spriteUpDown[1];
		} else {
			imageOccupancyVariation.sprite = route_list_by_airport.spriteUpDown[2];
		}
		if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].profit[0] - gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].profit[inc_idx] < 0) {
			imageProfitVariation.sprite = route_list_by_airport.spriteUpDown[0];
		} else if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].profit[0] - gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].profit[inc_idx] > 0) {
			imageProfitVariation.sprite = route_list_by_airport.spriteUpDown[1];
		} else {
			imageProfitVariation.sprite = route_list_by_airport.spriteUpDown[2];
		}

		// Only company index 0 gets the favorite button; rows of the other company hide it.
		if (gl.CompanyIndex == 0) {
			// User favorite
			buttonFavorite.gameObject.SetActive(true);
			// Any favorite above zero shows the filled sprite, tinted by value 1 to 5; larger
			// values stay white.
			if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].favorite > 0) {
				imageButtonFavorite.sprite = route_list_by_airport.spriteFavorite[1];
				if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].favorite == 1) {
					imageButtonFavorite.color = new Color(240f/255f,240f/255f, 000f/255f);	// yellow
				} else if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].favorite == 2) {
					imageButtonFavorite.color = new Color(240f/255f, 060f/255f, 060f/255f); // red
				} else if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].favorite == 3) {
					imageButtonFavorite.color = new Color(060f/255f, 060f/255f, 240f/255f); // blue
				} else if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].favorite == 4) {
					imageButtonFavorite.color = new Color(060f/255f, 240f/255f, 060f/255f); // green
				} else if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].favorite == 5) {
					imageButtonFavorite.color = new Color(240f/255f, 060f/255f, 240f/255f); // purple
				} else {
					imageButtonFavorite.color = Color.white;		// white
				}
			} else {
				imageButtonFavorite.sprite = route_list_by_airport.spriteFavorite[0];
				imageButtonFavorite.color = Color.white;
			}
		} else {
			// Other user
			buttonFavorite.gameObject.SetActive(false);
		}

		// The variation icons are enabled again here because a previous binding of this reused row
		// may have disabled them.
		imagePassengerVariation.enabled = true;
		imageOccupancyVariation.enabled = true;
		imageProfitVariation.enabled = true;

		textSatisfaction.color = ImageColor._Gray;
		// A route that started this turn has no statistics yet, so its satisfaction cell reads
		// "New" in green and the other figures and arrows are cleared.
		if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].start_turn == gl.TurnNum) {
			textSatisfaction.color = ImageColor._Green;
			textSatisfaction.text = "New";
			textPassenger.text = string.Empty;
			textOccupancy.text = string.Empty;
			textProfit.text = string.Empty;
			imagePassengerVariation.enabled = false;
			imageOccupancyVariation.enabled = false;
			imageProfitVariation.enabled = false;
		}
		// Codeshare state 1 runs last and overrides everything set above: the row shows only the
		// waiting-approval text in green, with all other cells, arrows and promotion badges
		// cleared.
		if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].cs == 1) {
			textCity0.text = route_list_by_airport.WaitingApprovalString;
			textCity0.color = new Color(20f/255f, 160f/255f, 20f/255f);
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

	/// <summary>
	/// Opens the favorite menu for the row at main_idx, passing this row's anchored position so the
	/// list can place the menu next to it.
	/// </summary>
	public void SelectFavorite() {
		// Shows menu for favorite
		route_list_by_airport.TabFavorite(main_idx, gameObject.GetComponent<RectTransform>().anchoredPosition);
	}
}
