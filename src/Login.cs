/*
 * Drives the client's startup sequence against the game server: a version check, an optional
 * social-account step, a login check, and then a seven-stage chained download of the player's data
 * into the shared `gl` state. Each request is sent with `RequestToServer` and tagged with a
 * REQUEST value. That value comes back to `ResponseFromServer`, which decides the next request,
 * popup or scene. Payloads in both directions are fields joined by a backtick and a space, and
 * server replies usually end with a status token that is checked before anything is parsed.
 * `loadUserData` parses each stage strictly in order, so a stage can use values an earlier stage
 * stored. A loading overlay is created on demand and is destroyed on every terminal path.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;
using Etc.Classes.Date;

/// <summary>
/// Inherits the request/response plumbing from NetworkObject. Outgoing requests go through
/// `RequestToServer`, and replies or errors arrive through the overridden `ResponseFromServer` and
/// `ResponseErrorFromServer`. The popup callbacks `closeMessageYes` and `closeMessageNo` resume the
/// social-account flow after the user answers a message box.
/// </summary>
public class Login : NetworkObject {

	/// <summary>
	/// Holds the loading overlay for the current flow. It is null whenever no overlay is shown:
	/// `loadLoadingVC` fills it, and `closeLoadingVC` destroys the overlay and resets the field to
	/// null.
	/// </summary>
	LoadingMgr loading_vc;

	/// <summary>
	/// When true, the download chain refreshes an existing session instead of starting the game. It
	/// makes stage one send the current turn, shifts the old history before new values arrive, and
	/// makes the last stage call `processTurnOver` instead of `startGame`.
	/// </summary>
	bool is_redownload;

	/// <summary>
	/// These values travel with each request and come back as `request_idx`, which is the only way
	/// a reply is matched to its handler. The LOAD_USER_DATA values must stay contiguous from 101
	/// to 107, because `requestUserData` derives loading progress from `idx - 100`.
	/// </summary>
	private enum REQUEST
	{
		// Login (97 ~ 99)
		CHECK_VERSION = 97,
		CHECK_LOGIN = 98,

		// Load User Data
		LOAD_USER_DATA_1 = 101,
		LOAD_USER_DATA_2 = 102,
		LOAD_USER_DATA_3 = 103,
		LOAD_USER_DATA_4 = 104,
		LOAD_USER_DATA_5 = 105,
        LOAD_USER_DATA_6 = 106,
        LOAD_USER_DATA_7 = 107,

        // Turn
        GET_TURN_NUM = 300,

        GET_VERSION = 500,

        //Social
        CHECK_ACCOUNT = 600,
        COPY_SOCIAL_ACCOUNT = 601,
        REGISTER_SOCIAL = 602,
	}

	public Login()
	{
	}

	/// <summary>
	/// Entry point of the login flow. It shows the overlay first so every later branch can close
	/// it, and sends an empty body; the reply is handled under CHECK_VERSION.
	/// </summary>
	public void checkVersion()
	{
		loadLoadingVC();
		RequestToServer("login/check_version_1.php", string.Empty, (int)REQUEST.CHECK_VERSION);
	}

	void checkLogin()
	{
        string content = string.Format("{0}` {1}` {2}` {3}", gl.IsPreGame, gl.DeveloperLogin, gl.UserID, gl.Passwd);
        RequestToServer("login/check_login_1.php", content, (int)REQUEST.CHECK_LOGIN);
	}

	/// <summary>
	/// Starts the chain at stage one. Each later stage is requested from `ResponseFromServer` only
	/// after the previous stage has parsed successfully.
	/// </summary>
	public void startRequestLoadUserData(bool is_redownload)
	{
		this.is_redownload = is_redownload;
		requestUserData(REQUEST.LOAD_USER_DATA_1);	
	}

	/// <summary>
	/// Builds and sends one stage request. Stages after the first assume that `loading_vc` still
	/// exists from stage one, because they call `setProgress` on it without creating it.
	/// </summary>
	void requestUserData(REQUEST idx)
	{
		if (idx == REQUEST.LOAD_USER_DATA_1) {
			loadLoadingVC();
			loading_vc.initProgress();
		} else {
			// Progress is the stage number over 8, so stage 2 shows 0.25 and stage 7 shows 0.875.
			// The value 1 is set only when the chain finishes without redownload.
			loading_vc.setProgress(((int)idx-100)/8f);
		}

		// Every stage sends the same three-field prefix. Stages one and five append their own
		// extra fields after it.
		string content = string.Format ("{0}` {1}` {2}", gl.UserID, gl.Passwd, gl.IsPreGame);

        if (idx == REQUEST.LOAD_USER_DATA_1)
        {
            string load_type = "1";
            // A fresh load sends -1. A redownload sends the turn the client already has, which
            // pairs with the history shift done while parsing stage one.
            int turn = is_redownload ? gl.TurnNum : -1;
            // This adds four fields after the prefix: the load type, a literal 1, the turn, and
            // the developer-login flag.
            content = string.Format("{0}` {1}` {2}` {3}` {4}", content, load_type, 1, turn, gl.DeveloperLogin);
            RequestToServer("login/load_user_data1_1.php", content, (int)idx);
        }
        else if (idx == REQUEST.LOAD_USER_DATA_2)
        {
            RequestToServer("login/load_user_data2.php", content, (int)idx);
        }
        else if (idx == REQUEST.LOAD_USER_DATA_3)
        {
            RequestToServer("login/load_user_data3.php", content, (int)idx);
        }
        else if (idx == REQUEST.LOAD_USER_DATA_4)
        {
            RequestToServer("login/load_user_data4.php", content, (int)idx);
        }
        else if (idx == REQUEST.LOAD_USER_DATA_5)
        {
            content = content + "` " + gl.Language;
            RequestToServer("login/load_user_data5.php", content, (int)idx);
        }
        else if (idx == REQUEST.LOAD_USER_DATA_6)
        {
            RequestToServer("login/load_user_data6_2.php", content, (int)idx);
        }
        else if (idx == REQUEST.LOAD_USER_DATA_7)
        {
            RequestToServer("login/load_user_data7.php", content, (int)idx);
        }
	}

	/// <summary>
	/// Parses one stage reply into `gl` and returns whether the reply was accepted. A reply is
	/// accepted only when its last token is "load_ok". Fields are read in sequence through the
	/// cursor `idx`, so the read order here must match the server's write order field for field.
	/// Reading one field too few or too many shifts every value after it. On rejection, the method
	/// shows the error, closes the overlay and returns false.
	/// </summary>
	bool loadUserData(string content, REQUEST req_idx)
	{
		int idx = 0;
		string[] data = Regex.Split(content, "` ");
		// The trailing status token is only checked. The cursor starts at token 0 and never
		// reaches it.
		if (data[data.Length-1].Equals("load_ok")) {
			if (req_idx == REQUEST.LOAD_USER_DATA_1) {
				gl.ChannelNum = int.Parse(data[idx++]);
				gl.TutorialDone = int.Parse(data[idx++]);
				gl.IsCompetitorDetail = int.Parse (data[idx++]) > 0;
				gl.UserIDNum[0] = int.Parse(data[idx++]);
				gl.IsNewMail = int.Parse (data[idx++]) > 0;
				gl.IsNewAlliancePost = int.Parse (data[idx++]) > 0;
				gl.ChannelUserNum = int.Parse(data[idx++]);
				gl.TurnNum = int.Parse(data[idx++]);
				gl.EndTurnNum = int.Parse(data[idx++]);
				gl.NextTurnOverTime = long.Parse(data[idx++]);
				// The stored reward is one higher than the value sent, so a server value of 0 is
				// kept as 1.
				gl.Reward = int.Parse(data[idx++])+1;
				gl.Nickname = data[idx++];
				gl.CompanyCash = long.Parse(data[idx++]);
				gl.CompanyValue[0] = long.Parse(data[idx++]);
				gl.User.level = int.Parse(data[idx++]);
				gl.Credit = int.Parse(data[idx++]);
				gl.CompanyName[0] = data[idx++];
				gl.CountryIndex[0] = int.Parse(data[idx++]);
				gl.CompanyLogoIndex[0] = int.Parse(data[idx++]);
				gl.MainCity[0] = int.Parse(data[idx++]);
				gl.User.alliance_id = int.Parse(data[idx++]);
				gl.IsPlaneAutoChange = int.Parse (data[idx++]) > 0;
				gl.SetAutoChangePreviousPlaneLife = int.Parse (data[idx++]);
				gl.SetAutoChangeNewPlaneLife = int.Parse (data[idx++]);
				gl.SetAutoChangeNewPlaneSize = int.Parse (data[idx++]);
				int idx2;
				// Eight packed colours for the player's own company, entry 0. Each colour is split
				// into three bytes, lowest byte first. For example, 197121 (which is 3*65536 +
				// 2*256 + 1) gives components 1, 2 and 3 for indices 0, 1 and 2.
				for (int i = 0; i < 8; i++) {
					idx2 = int.Parse (data [idx++]);
					gl.CompanyPlaneColor [0, i, 0] = idx2 % 256;
					gl.CompanyPlaneColor [0, i, 1] = (idx2 / 256) % 256;
					gl.CompanyPlaneColor [0, i, 2] = (idx2 / 65536) % 256;
				}
				gl.ServiceLevel[0] = float.Parse(data[idx++], System.Globalization.CultureInfo.InvariantCulture);
				gl.InvestService = int.Parse (data[idx++]);
				gl.User.salary_basis = int.Parse (data[idx++]);
				gl.SalaryRate = int.Parse (data[idx++]);
				gl.EmployeeRate = int.Parse (data[idx++]);
				gl.HoldingFuel = float.Parse (data[idx++], System.Globalization.CultureInfo.InvariantCulture);
				gl.AveFuelPrice = int.Parse (data[idx++]);
				gl.User.fuel_exp_save = int.Parse (data[idx++]);
				gl.User.maintenance_exp_save = int.Parse (data[idx++]);
				gl.User.airport_value = long.Parse (data [idx++]);
				gl.User.request_slot_max = int.Parse (data [idx++]);
				gl.User.order_plane_max = int.Parse (data [idx++]);
				int idx3 = int.Parse (data [idx++]);
					gl.DailyCredit = int.Parse (data [idx++]);
                // The quest progress arrives as one number with one decimal digit per quest. The
                // least significant digit goes to index 9 and the most significant to index 0, so
                // 3210000000 gives QuestComplete[0]=3, [1]=2, [2]=1 and zero for the rest.
                long quest = long.Parse(data[idx++]);
                for (int i = 0; i < 10; i++)
                {
                    gl.QuestComplete[9-i] = (int)(quest % 10);
                    quest /= 10;
                }
                gl.User.mna_user_idx = int.Parse(data[idx++]);
                gl.PromotionCard = int.Parse(data[idx++]);
                int temp = int.Parse(data[idx++]);
                gl.IsGetPromotionCardTurn = temp > 0 ? true : false;
                gl.BonusCreditEndTurn = int.Parse(data[idx++]);
                // Only the first `histNum` entries of each 60-long history array are sent. The
                // second loop zeroes the remaining slots so that values from a previous load do
                // not linger.
                int histNum = int.Parse(data[idx++]);
				for (int i = 0; i < histNum; i++) {
					gl.ValueAverageHistory [i] = int.Parse (data [idx++]);
					gl.PassengerAverageHistory [i] = int.Parse (data [idx++]);
					gl.CargoAverageHistory [i] = int.Parse (data [idx++]);
                    gl.TravelerHistory[i] = float.Parse(data[idx++], System.Globalization.CultureInfo.InvariantCulture);
					gl.FuelPriceHistory [i] = float.Parse (data [idx++], System.Globalization.CultureInfo.InvariantCulture);
				}
				for (int i = histNum; i < 60; i++) {
					gl.ValueAverageHistory [i] = 0;
					gl.PassengerAverageHistory [i] = 0;
					gl.CargoAverageHistory [i] = 0;
					gl.TravelerHistory [i] = 0;
					gl.FuelPriceHistory [i] = 0;
				}

				// Number of fresh values per history row. On a redownload, the existing 60 slots
				// of each of the 28 rows are first shifted toward higher indices by this amount.
				int idxOffset = int.Parse(data[idx++]);
				if (is_redownload && idxOffset < 60) {
					for (int a = 0; a < 28; a++) {
						// This copies from the top index downward so each source slot is read
						// before it is overwritten. With an offset of 2, slot 59 takes slot 57 and
						// slot 2 takes slot 0. Slots 0 and 1 are then refilled by the read loop
						// below, so index 0 is always the newest value.
						for (int b = 59; b >= idxOffset; --b) {
							gl.UserHistory [0, a, b] = gl.UserHistory [0, a, b - idxOffset];
						}
					}
				}
				// The data is grouped row by row: all `idxOffset` values for row 0, then all
				// values for row 1, and so on. On a fresh load, slots at or above `idxOffset` keep
				// whatever they already held.
				for (int a = 0; a < 28; a++) {
					for (int b = 0; b < idxOffset; b++) {
						gl.UserHistory[0, a, b] = int.Parse(data[idx++]);
					}
				}

				// All seven cabin-service classes are reset to defaults first, including a point
				// value of 15. A class that is absent from the reply therefore keeps those
				// defaults.
				for (int i = 0; i < 7; i++) {
					gl.UserCabinService [i].idx = 0;
					gl.UserCabinService [i].description = string.Empty;
					gl.UserCabinService [i].meal_count = 0;
					gl.UserCabinService [i].meal_level = 0;
					for (int a = 0; a < 11; a++) {
						gl.UserCabinService [i].supply_goods [a] = 0;
					}
					for (int a = 0; a < 3; a++) {
						gl.UserCabinService [i].cost [a] = 0;
					}
					gl.UserCabinService [i].point = 15;
				}
				// Each record names its own class index, so records can arrive in any order and
				// unsent classes stay at defaults.
				int cs_num = int.Parse (data [idx++]);
				for (int i = 0; i < cs_num; i++) {
					int service_class = int.Parse (data [idx++]);
					gl.UserCabinService [service_class].idx = int.Parse (data [idx++]);
					gl.UserCabinService [service_class].description = data [idx++];
					gl.UserCabinService [service_class].meal_count = int.Parse (data [idx++]);
					gl.UserCabinService [service_class].meal_level = int.Parse (data [idx++]);
					int supply_num = int.Parse (data [idx++]);
					// The supply goods arrive as an 11-bit mask, with bit a mapped to goods[a].
					// For example, a mask of 5 sets goods 0 and 2 to 1 and all others to 0.
					for (int a = 0; a < 11; a++) {
						gl.UserCabinService [service_class].supply_goods [a] = (supply_num >> a) & 0x01;
					}
					for (int a = 0; a < 3; a++) {
						gl.UserCabinService [service_class].cost [a] = int.Parse (data [idx++]);
					}
					gl.UserCabinService [service_class].point = int.Parse (data [idx++]);
				}
				int vip_grade = int.Parse (data[idx++]);
				// Only grades 1 and 2 map to special tiers. Any other value, including 0 and
				// unknown grades, falls back to Normal.
				if (vip_grade == 1)
					gl.UserVIP = Global.VIP.Gold;
				else if (vip_grade == 2)
					gl.UserVIP = Global.VIP.Platinum;
				else
					gl.UserVIP = Global.VIP.Normal;

				for (int i = 0; i < 6; i++)
					gl.PlaneDeliverSecondByLevel[i] = int.Parse (data [idx++]);
				for (int i = 0; i < 6; i++)
					gl.SlotRequestSecondByLevel[i] = int.Parse (data [idx++]);
				gl.AirportBuildTurn = int.Parse (data [idx++]);
				for (int i = 0; i < 2; i++)
					gl.SlotRequestExpressCredit [i] = int.Parse (data [idx++]);			
				gl.FuelTankCredit = int.Parse (data [idx++]);
				gl.MaintenanceCredit = int.Parse (data [idx++]);
				gl.LoungeCredit = int.Parse (data [idx++]);
				gl.OtherCompanyViewCredit = int.Parse (data [idx++]);
				gl.BranchOpenCost = int.Parse (data [idx++]);
				gl.RouteNumForBranchOpen = int.Parse (data [idx++]);
				gl.NameValueForBranchOpen = int.Parse (data [idx++]);
				gl.InvestmentConstValue = float.Parse (data [idx++], System.Globalization.CultureInfo.InvariantCulture);
				gl.NameValueConstValue = float.Parse (data [idx++], System.Globalization.CultureInfo.InvariantCulture);
			} else if (req_idx == REQUEST.LOAD_USER_DATA_2) {
				// Airports and cities are reset for all 487 cities first, because the reply lists
				// only the entries the player holds. A promotion start turn of -120 is the reset
				// value.
				for (int i = 0; i < 487; i++) {
					for (int j = 0; j < 3; j++) {
						gl.UserAirport [i, j].owned_slot = 0;
						gl.UserAirport [i, j].used_slot = 0;
						gl.UserAirport [i, j].request_slot = 0;
						gl.UserAirport [i, j].counter = 0;
						gl.UserAirport [i, j].counter_usage = 0;
						gl.UserAirport [i, j].office = 0;
						gl.UserAirport [i, j].office_usage = 0;
						gl.UserAirport [i, j].lounge = 0;
						gl.UserAirport [i, j].fuel_tank = 0;
						gl.UserAirport [i, j].mnt_depot = 0;
						gl.UserAirport [i, j].warehouse = 0;
						gl.UserAirport [i, j].hotel = 0;
						gl.UserAirport [i, j].travel_agency = 0;
						gl.UserAirport [i, j].limousine = 0;
						gl.UserAirport [i, j].hotel_profit = 0;
						gl.UserAirport [i, j].travel_agency_profit = 0;
						gl.UserAirport [i, j].limousine_profit = 0;
						gl.UserAirport [i, j].promotion = 0;
						gl.UserAirport [i, j].promotion_start_turn = -120;
					}
				}
                // Slot-request timers are cleared here and refilled by the airport loop below
                // through the compact counter `idx2`.
                for (int i = 0; i < 4; i++)
                {
                    gl.RemainSlotRequestSecond[i] = 0;
                    gl.SlotRequestTime[i] = 0;
                }
                for (int i = 0; i < 487; i++)
                {
                    gl.UserCity[0, i].branch = 0;
                    gl.UserCity[0, i].name_value = 0;
                    gl.UserCity[0, i].invest_level = 0;
                    gl.UserCity[0, i].branch_exp = 0;
                    gl.UserCity[0, i].invest_cost = 0;
                }
				// Each airport record carries its own city and airport index, and its fields
				// follow in a fixed order.
				int user_airport_num = int.Parse (data[idx++]);
                int idx2 = 0;
				for (int i = 0; i < user_airport_num; i++) {
					int user_airport_city_idx = int.Parse (data[idx++]);
					int user_airport_airport_idx = int.Parse (data[idx++]);
					gl.UserAirport [user_airport_city_idx, user_airport_airport_idx].owned_slot = int.Parse (data[idx++]);
					gl.UserAirport [user_airport_city_idx, user_airport_airport_idx].used_slot = int.Parse (data[idx++]);
					gl.UserAirport [user_airport_city_idx, user_airport_airport_idx].request_slot = int.Parse (data[idx++]);
					gl.UserAirport [user_airport_city_idx, user_airport_airport_idx].counter = int.Parse (data[idx++]);
					gl.UserAirport [user_airport_city_idx, user_airport_airport_idx].counter_usage = float.Parse (data[idx++], System.Globalization.CultureInfo.InvariantCulture);
					gl.UserAirport [user_airport_city_idx, user_airport_airport_idx].office = int.Parse (data[idx++]);
					gl.UserAirport [user_airport_city_idx, user_airport_airport_idx].office_usage = float.Parse (data[idx++], System.Globalization.CultureInfo.InvariantCulture);
					gl.UserAirport [user_airport_city_idx, user_airport_airport_idx].lounge = int.Parse (data[idx++]);
					gl.UserAirport [user_airport_city_idx, user_airport_airport_idx].fuel_tank = int.Parse (data[idx++]);
					gl.UserAirport [user_airport_city_idx, user_airport_airport_idx].mnt_depot = int.Parse (data[idx++]);
					gl.UserAirport [user_airport_city_idx, user_airport_airport_idx].warehouse = int.Parse (data[idx++]);
					gl.UserAirport [user_airport_city_idx, user_airport_airport_idx].hotel = int.Parse (data[idx++]);
					gl.UserAirport [user_airport_city_idx, user_airport_airport_idx].travel_agency = int.Parse (data[idx++]);
					gl.UserAirport [user_airport_city_idx, user_airport_airport_idx].limousine = int.Parse (data[idx++]);
					gl.UserAirport [user_airport_city_idx, user_airport_airport_idx].hotel_profit = int.Parse (data[idx++]);
					gl.UserAirport [user_airport_city_idx, user_airport_airport_idx].travel_agency_profit = int.Parse (data[idx++]);
					gl.UserAirport [user_airport_city_idx, user_airport_airport_idx].limousine_profit = int.Parse (data[idx++]);
					int prom = int.Parse (data[idx++]);
					int prom_start_turn = int.Parse (data[idx++]);
					// A promotion is city-wide. When its start turn is not negative, it is written
					// to all three airport slots of that city, not only to the airport this record
					// names.
					if (prom_start_turn >= 0) {
						for (int i2 = 0; i2 < 3; i2++) {
							gl.UserAirport [user_airport_city_idx, i2].promotion = prom;
							gl.UserAirport [user_airport_city_idx, i2].promotion_start_turn = prom_start_turn;

						}
					}
					long request_time = long.Parse(data[idx++]);
					// A zero request time means no pending slot request. Non-zero times are packed
					// at the front of `SlotRequestTime` in arrival order, together with the
					// airport they belong to.
					if (request_time != 0) {
						gl.SlotRequestTime [idx2] = request_time;
						gl.SlotRequestAirportIdx [idx2, 0] = user_airport_city_idx;
						gl.SlotRequestAirportIdx [idx2, 1] = user_airport_airport_idx;
						idx2++;
					}
				}


				int user_city_num = int.Parse (data [idx++]);
				for (int i = 0; i < user_city_num; i++) {
					int user_city_city_idx = int.Parse (data[idx++]);
					gl.UserCity[0, user_city_city_idx].branch = int.Parse (data[idx++]);
					gl.UserCity[0, user_city_city_idx].name_value = float.Parse (data[idx++], System.Globalization.CultureInfo.InvariantCulture);
					gl.UserCity[0, user_city_city_idx].invest_level = int.Parse (data[idx++]);
					gl.UserCity[0, user_city_city_idx].branch_exp = int.Parse (data[idx++]);
					gl.UserCity[0, user_city_city_idx].invest_cost = int.Parse (data[idx++]);
				}

			} else if (req_idx == REQUEST.LOAD_USER_DATA_3) {
				// Delivery tracking is rebuilt from scratch. All 6000 plane slots are reset (route
				// index -1, no delivery time) before the player's planes are read into slots 0 to
				// PlaneNum-1.
				gl.PlaneDeliverySecond.Clear ();
				gl.PlaneDeliveryTime.Clear ();
				for (int i = 0; i < 6000; i++) {
					gl.Plane [0, i].idx = 0;
					gl.Plane [0, i].route_idx = -1;
                    gl.Plane[0, i].delivery_time = 0;
				}
				gl.PlaneNum [0] = int.Parse (data[idx++]);
				for (int i = 0; i < gl.PlaneNum [0]; i++) {
					gl.Plane[0, i].idx = int.Parse(data[idx++]);
					gl.Plane[0, i].model = int.Parse(data[idx++]);
					gl.Plane[0, i].order_status = int.Parse(data[idx++]);
					gl.Plane[0, i].value = int.Parse(data[idx++]);
					gl.Plane[0, i].lifetime_left = int.Parse(data[idx++]);
					gl.Plane[0, i].satisfaction = int.Parse(data[idx++]);
					gl.Plane[0, i].engine = int.Parse(data[idx++]);
					gl.Plane[0, i].coating = int.Parse(data[idx++]);
					gl.Plane[0, i].speed = float.Parse(data[idx++], System.Globalization.CultureInfo.InvariantCulture);
					gl.Plane[0, i].flight_range = int.Parse(data[idx++]);
					gl.Plane[0, i].fuel_efficiency = float.Parse(data[idx++], System.Globalization.CultureInfo.InvariantCulture);
					for (int j = 0; j < 3; j++) {
						gl.Plane[0, i].seat_num[j] = int.Parse(data[idx++]);
					}
					for (int j = 0; j < 3; j++) {
						gl.Plane[0, i].seat_pitch[j] = int.Parse(data[idx++]);
					}
					for (int j = 0; j < 3; j++) {
						gl.Plane[0, i].seat_classify[j] = int.Parse(data[idx++]);
					}
					gl.Plane[0, i].route_idx = int.Parse(data[idx++]);
					gl.Plane[0, i].sell_price = int.Parse(data[idx++]);
					gl.Plane[0, i].delivery_time = long.Parse(data[idx++]);
					gl.Plane[0, i].renovated_turn = int.Parse(data[idx++]);
					// The planes' delivery times are collected as a distinct list by linear
					// search. Two planes due at 500 and one at 700 produce the list [500, 700].
					// `PlaneDeliverySecond` gets a parallel 0 for every list entry, so the two
					// lists always have the same length.
					if (gl.Plane [0, i].delivery_time > 0) {
						bool flag = false;
						for (int j = 0; j < gl.PlaneDeliveryTime.Count; j++) {
							if (gl.PlaneDeliveryTime [j] == gl.Plane [0, i].delivery_time) {
								flag = true;
								break;
							}
						}
						if (!flag) {
							gl.PlaneDeliveryTime.Add (gl.Plane [0, i].delivery_time);
							gl.PlaneDeliverySecond.Add (0);
						}
					}
				}
				gl.ResetPlaneArrayIndex(0);
            } else if (req_idx == REQUEST.LOAD_USER_DATA_4) {
				// Only the index of each of the 4000 route slots is reset. The remaining fields
				// are overwritten for the first RouteNum slots.
				for (int i = 0; i < 4000; i++) {
					gl.Route [0, i].idx = 0;
				}

				gl.RouteNum [0] = int.Parse (data[idx++]);
				for (int i = 0; i < gl.RouteNum [0]; i++) {
					gl.Route[0, i].idx = int.Parse(data[idx++]);
					gl.Route[0, i].classify = int.Parse(data[idx++]);
					gl.Route[0, i].cs = int.Parse(data[idx++]);
					// Routes with a positive `cs` carry three extra fields. The other routes get
					// placeholder values, so the number of tokens per route depends on this flag.
					if (gl.Route[0, i].cs > 0) {
						gl.Route[0, i].cs_user_idx = int.Parse(data[idx++]);
						gl.Route[0, i].cs_route_idx = int.Parse(data[idx++]);
						gl.Route[0, i].cs_company_name = data[idx++];
					}
					else {
						gl.Route[0, i].cs_user_idx = 0;
						gl.Route[0, i].cs_route_idx = 0;
						gl.Route[0, i].cs_company_name = " ";
					}
					gl.Route[0, i].stop_over = int.Parse(data[idx++]);
					for (int j = 0; j < 2; j++) {
						gl.Route[0, i].city[j] = int.Parse(data[idx++]);
						gl.Route[0, i].airport[j] = int.Parse(data[idx++]);
					}
					for (int j = 0; j < 5; j++) {
						gl.Route[0, i].plane_idx[j] = int.Parse(data[idx++]);
					}
					for (int j = 0; j < 3; j++) {
						gl.Route[0, i].fare[j] = int.Parse(data[idx++]);
					}
					gl.Route[0, i].schedule = int.Parse(data[idx++]);
					gl.Route[0, i].cabin_service_set = int.Parse(data[idx++]);
					// The previous values for fare, schedule and cabin-service set are sent in the
					// middle of each route record, between the current cabin set and the
					// satisfaction fields, and must be read at exactly this point.
					for (int j = 0; j < 3; j++) {
						gl.RoutePre [0, i].fare [j] = int.Parse (data [idx++]);
					}
					gl.RoutePre [0, i].schedule = int.Parse (data[idx++]);
					gl.RoutePre [0, i].cabin_service_set = int.Parse (data[idx++]);
					gl.Route[0, i].service_satisfaction = int.Parse(data[idx++]);
					gl.Route[0, i].satisfaction = int.Parse(data[idx++]);
					gl.Route[0, i].fare_income = int.Parse(data[idx++]);
					gl.Route[0, i].additional_income = int.Parse(data[idx++]);
					gl.Route[0, i].personal_exp = int.Parse(data[idx++]);
					gl.Route[0, i].depreciation_exp = int.Parse(data[idx++]);
					gl.Route[0, i].flight_exp = int.Parse(data[idx++]);
					gl.Route[0, i].slot_exp = int.Parse(data[idx++]);
					gl.Route[0, i].fuel_exp = int.Parse(data[idx++]);
					gl.Route[0, i].maintenance_exp = int.Parse(data[idx++]);
					for (int j = 0; j < 3; j++) {
						gl.Route [0, i].occupancy_class[j] = int.Parse (data [idx++]);
					}
					for (int j = 0; j < 3; j++) {
						gl.RoutePre [0, i].occupancy_class[j] = int.Parse (data [idx++]);
					}
					for (int j = 0; j < 13; j++) {
						gl.Route [0, i].occupancy[j] = int.Parse (data [idx++]);
					}
					for (int j = 0; j < 13; j++) {
						gl.Route [0, i].passenger[j] = int.Parse (data [idx++]);
					}
					for (int j = 0; j < 13; j++) {
						gl.Route [0, i].profit[j] = int.Parse (data [idx++]);
					}
					gl.Route[0, i].start_turn = int.Parse(data[idx++]);
					gl.Route[0, i].favorite = int.Parse(data[idx++]);
				}
				gl.ResetRouteArrayIndex(0);
			}  else if (req_idx == REQUEST.LOAD_USER_DATA_5) {
				// The server time is adopted only when the client has none yet. An existing
				// `CurrentTime` is kept.
				long curTime = long.Parse (data [idx++]);
				if (gl.CurrentTime == 0)
					gl.CurrentTime = curTime;
				for (int i = 0; i < 487; i++) {
					gl.City[i].hotel_price = int.Parse (data [idx++]);
					gl.City[i].travel_agency_price = int.Parse (data [idx++]);
					gl.City[i].limousine_price = int.Parse (data [idx++]);
				}
				for (int i = 0; i < 487; i++) {
					gl.City [i].exist = int.Parse (data [idx++]);
					gl.City [i].hub = int.Parse (data [idx++]);
					float busi_rate = float.Parse (data [idx++], System.Globalization.CultureInfo.InvariantCulture);
					float tour_rate = float.Parse (data [idx++], System.Globalization.CultureInfo.InvariantCulture);
					float nav_rate = float.Parse (data [idx++], System.Globalization.CultureInfo.InvariantCulture);
					// City demand levels are the product of two rates, truncated toward zero. For
					// example, 2.5 × 3.0 = 7.5 becomes 7.
					gl.City [i].busi_level = (int)(busi_rate * nav_rate);
					gl.City [i].tour_level = (int)(tour_rate * nav_rate);
				}

				// The unread counters and flags are reset before the lists below decide whether to
				// set them again.
				gl.NewNewsCount = 0;
				gl.IsNewAlarm = false;
				gl.IsNewAnnounce = false;

				gl.NewsNum = int.Parse (data[idx++]);
				// At most 30 news entries are read into `gl.News`.
				if (gl.NewsNum > 30)
					gl.NewsNum = 30;
				for (int i = 0; i < gl.NewsNum; i++) {
					gl.News [i].msg_index = int.Parse (data[idx++]);
					for (int j = 0; j < 3; j++) {
						gl.News [i].arg [j] = int.Parse (data[idx++]);
					}
					gl.News [i].arg_str = data [idx++];
					gl.News [i].turn = int.Parse (data [idx++]);
					// A news entry counts as new when its turn equals the current turn, which was
					// stored by stage one.
					if (gl.News [i].turn == gl.TurnNum)
						gl.NewNewsCount++;
				}
				gl.AnnounceNum = int.Parse (data[idx++]);
				for (int i = 0; i < gl.AnnounceNum; i++) {
					gl.AnnounceContentTitle [i] = data [idx++];
					gl.AnnounceContent [i] = data [idx++];
					gl.AnnounceTime [i] = long.Parse (data [idx++]);
				}
				// The newest announcement is marked new when its time differs from the one saved
				// under "ANNOUNCE_TIME" and the interval from `DateFunc.getTimeInterval` to the
				// current time is under 86400. `PlayerPrefs.GetString` returns an empty string
				// when nothing is saved, which never equals a number.
				if (gl.AnnounceNum > 0) {
					string saveAnnounceTime = PlayerPrefs.GetString ("ANNOUNCE_TIME");
					if (!saveAnnounceTime.Equals (gl.AnnounceTime [0].ToString ())
					   && (int)DateFunc.getTimeInterval (gl.AnnounceTime [0], gl.CurrentTime) < 86400) {
						gl.IsNewAnnounce = true;
					}
				}

				gl.AlarmNum = int.Parse (data[idx++]);
				// The count is capped at 50, and the alarm list is rebuilt from empty with a fresh
				// argument array for each entry.
				if (gl.AlarmNum > 50)
					gl.AlarmNum = 50;
				gl.Alarm.Clear ();
				for (int i = 0; i < gl.AlarmNum; i++) {
					Global.alarm alarm1_ = new Global.alarm ();
					alarm1_.idx = int.Parse (data [idx++]);
					alarm1_.msg_index = int.Parse (data [idx++]);
					alarm1_.arg = new int[3];
					for (int j = 0; j < 3; j++) {
						alarm1_.arg [j] = int.Parse (data [idx++]);
					}
					alarm1_.turn = int.Parse (data [idx++]);
					gl.Alarm.Add (alarm1_);
					// Alarms are flagged as new when they belong to the turn just before the
					// current one, not the current turn.
					if (alarm1_.turn == gl.TurnNum - 1)
						gl.IsNewAlarm = true;
				}

				// 얼라이언스
				gl.AllianceNum = int.Parse (data [idx++]);
				for (int i = 0; i < gl.AllianceNum; i++) {
					gl.Alliance [i].idx = int.Parse (data [idx++]);
					gl.Alliance [i].logo_idx = int.Parse (data [idx++]);
					gl.Alliance [i].master_id = int.Parse (data [idx++]);
					gl.Alliance [i].sub_master_id = int.Parse (data [idx++]);
					gl.Alliance [i].name = data [idx++];
					gl.Alliance [i].member_num = int.Parse (data [idx++]);
					for (int j = 0; j < 3; j++) {
						gl.Alliance [i].option [j] = int.Parse (data [idx++]);
					}
					gl.Alliance [i].language = int.Parse (data [idx++]);
				}

				// 딜
				gl.CompanyBidResult.idx = int.Parse (data [idx++]);
				// A bid index of 0 means there is no result, and the six detail fields are then
				// absent from the reply.
				if (gl.CompanyBidResult.idx > 0) {
					gl.CompanyBidResult.mna_company_name = data [idx++];
					gl.CompanyBidResult.user_bid_price = long.Parse (data [idx++]);
					gl.CompanyBidResult.win = int.Parse (data [idx++]);
					gl.CompanyBidResult.bidder_num = int.Parse (data [idx++]);
					gl.CompanyBidResult.win_company_name = data [idx++];
					gl.CompanyBidResult.winner_bid_price = long.Parse (data [idx++]);
				}
			} else if (req_idx == REQUEST.LOAD_USER_DATA_6) {
				// Every airport is reset first, so any airport not listed stays unowned with zero
				// slots and the owner "National". The build-in-progress fields are cleared so that
				// only an entry listed below can set them.
				for (int i = 0; i < 487; i++) {
					for (int j = 0; j < 3; j++) {
						gl.AirportInfo [i, j].own = 0;
						gl.AirportInfo [i, j].level = -3; // 공항이 없다.
                        gl.AirportInfo[i, j].owner = "National";
                        gl.AirportInfo [i, j].used_slot = 0;
						gl.AirportInfo [i, j].total_slot = 0;
					}
				}
                gl.AirportBuildEndTurn = 0;
                gl.AirportBuildCityIdx = 0;
                gl.AirportBuildAirportIdx = 0;
                int airport_info_num = int.Parse(data[idx++]);
				for (int i = 0; i < airport_info_num; i++) {
					int idx_city = int.Parse (data [idx++]);
					int idx_air = int.Parse (data [idx++]);
					int own = int.Parse (data [idx++]);
					// Entries with an owner, or with a non-zero airport index, carry four extra
					// descriptive fields. The entry with own 0 and airport index 0 skips them and
					// keeps the defaults set above.
					if (own > 0 || idx_air > 0) {
                        gl.AirportInfo[idx_city, idx_air].own = own;
                        gl.AirportInfo[idx_city, idx_air].owner = data[idx++];
                        gl.AirportInfo[idx_city, idx_air].name = data[idx++];
                        gl.AirportInfo[idx_city, idx_air].code = data[idx++];
                        gl.AirportInfo[idx_city, idx_air].background_img = int.Parse(data[idx++]);
                    }
                    gl.AirportInfo[idx_city, idx_air].airport_style = int.Parse (data [idx++]);
					// The style is folded to 0 or 1, so a sent value of 3 is stored as 1.
					gl.AirportInfo [idx_city, idx_air].airport_style = gl.AirportInfo [idx_city, idx_air].airport_style % 2;
					gl.AirportInfo[idx_city, idx_air].level = int.Parse(data[idx++]);
					gl.AirportInfo [idx_city, idx_air].runaway_num = int.Parse (data [idx++]);
					gl.AirportInfo[idx_city, idx_air].total_slot = int.Parse(data[idx++]);
					gl.AirportInfo [idx_city, idx_air].used_slot = int.Parse (data [idx++]);
					gl.AirportInfo [idx_city, idx_air].passanger_num = int.Parse (data [idx++]);
					gl.AirportInfo [idx_city, idx_air].cargo_ton = int.Parse (data [idx++]);
					gl.AirportInfo [idx_city, idx_air].route_num = int.Parse (data [idx++]);
					gl.AirportInfo [idx_city, idx_air].slot_cost = int.Parse (data [idx++]);
					gl.AirportInfo [idx_city, idx_air].landing_cost = int.Parse (data[idx++]);
					gl.AirportInfo [idx_city, idx_air].office_cost = int.Parse (data [idx++]);
					gl.AirportInfo [idx_city, idx_air].counter_cost = int.Parse (data [idx++]);
					gl.AirportInfo [idx_city, idx_air].lounge_cost = int.Parse (data [idx++]);
					gl.AirportInfo [idx_city, idx_air].fueltank_cost = int.Parse (data [idx++]);
					gl.AirportInfo [idx_city, idx_air].mnt_depot_cost = int.Parse (data [idx++]);
					gl.AirportInfo [idx_city, idx_air].warehouse_cost = int.Parse (data [idx++]);

                    // The same condition as above adds a trailing block. The block holds a build
                    // end turn, then either 13 cost and income fields when the owner equals the
                    // player's id from stage one, or a single total income field. A later entry
                    // with a positive end turn overwrites an earlier one.
                    if (own > 0 || idx_air > 0)
                    {
                        int turn_end = int.Parse(data[idx++]);
                        if (turn_end > 0)
                        {
                            gl.AirportBuildEndTurn = turn_end;
                            gl.AirportBuildCityIdx = idx_city;
                            gl.AirportBuildAirportIdx = idx_air;
                        }
                        if (gl.AirportInfo[idx_city, idx_air].own == gl.UserIDNum[0])
                        {
                            gl.AirportInfo[idx_city, idx_air].slot_cost_next = int.Parse(data[idx++]);
                            gl.AirportInfo[idx_city, idx_air].office_cost_next = int.Parse(data[idx++]);
                            gl.AirportInfo[idx_city, idx_air].counter_cost_next = int.Parse(data[idx++]);
                            gl.AirportInfo[idx_city, idx_air].lounge_cost_next = int.Parse(data[idx++]);
                            gl.AirportInfo[idx_city, idx_air].warehouse_cost_next = int.Parse(data[idx++]);
                            gl.AirportInfo[idx_city, idx_air].slot_income = int.Parse(data[idx++]);
                            gl.AirportInfo[idx_city, idx_air].office_income = int.Parse(data[idx++]);
                            gl.AirportInfo[idx_city, idx_air].counter_income = int.Parse(data[idx++]);
                            gl.AirportInfo[idx_city, idx_air].lounge_income = int.Parse(data[idx++]);
                            gl.AirportInfo[idx_city, idx_air].storage_income = int.Parse(data[idx++]);
                            gl.AirportInfo[idx_city, idx_air].maintenance_income = int.Parse(data[idx++]);
                            gl.AirportInfo[idx_city, idx_air].fueltank_income = int.Parse(data[idx++]);
                            gl.AirportInfo[idx_city, idx_air].tax_income = int.Parse(data[idx++]);
                        }
                        else
                        {
                            gl.AirportInfo[idx_city, idx_air].total_income = int.Parse(data[idx++]);
                        }
                    }
				}

				// Plane model records update only the listed model indices. All other models keep
				// their previous values.
				int plane_model_num = int.Parse (data [idx++]);
				for (int i = 0; i < plane_model_num; i++) {
					int model_idx = int.Parse (data [idx++]);
					gl.PlaneInfo[model_idx].time_test = int.Parse(data [idx++]);
					gl.PlaneInfo[model_idx].time_production = int.Parse(data [idx++]);
					gl.PlaneInfo[model_idx].time_prod_end = int.Parse(data [idx++]);
					gl.PlaneInfo[model_idx].price = int.Parse(data [idx++]);
					gl.PlaneInfo[model_idx].leasing = int.Parse(data [idx++]) > 0 ? true : false;
					gl.PlaneInfo[model_idx].max_payload = int.Parse(data [idx++]);
					gl.PlaneInfo[model_idx].flight_range = int.Parse(data [idx++]);
					gl.PlaneInfo[model_idx].speed = float.Parse(data [idx++], System.Globalization.CultureInfo.InvariantCulture);
					gl.PlaneInfo[model_idx].fuel_efficiency = float.Parse(data [idx++], System.Globalization.CultureInfo.InvariantCulture);
					gl.PlaneInfo[model_idx].preference = int.Parse(data [idx++]);
				}

				// Three rank lists follow one after another, each preceded by its own count.
				for (int i = 0; i < 3; i++) {
					gl.RankUserNum [i] = int.Parse (data [idx++]);
					for (int j = 0; j < gl.RankUserNum [i]; j++) {
						gl.UserRank[i, j].idx = int.Parse(data[idx++]);
						gl.UserRank[i, j].rank = int.Parse(data[idx++]);
						gl.UserRank[i, j].company_name = data[idx++];
						gl.UserRank[i, j].nick_name = data[idx++];
						gl.UserRank[i, j].route_num = int.Parse(data[idx++]);
						gl.UserRank[i, j].plane_num = int.Parse(data[idx++]);
						gl.UserRank[i, j].country = int.Parse(data[idx++]);
						gl.UserRank[i, j].logo_idx = int.Parse(data[idx++]);
						gl.UserRank[i, j].alliance_id = int.Parse(data[idx++]);
						gl.UserRank[i, j].star = int.Parse(data[idx++]);
						gl.UserRank[i, j].value = long.Parse(data[idx++]);
						gl.UserRank[i, j].pre_rank = int.Parse(data[idx++]);
					}
				}
				int idx2;
				// Packed colours for companies 1 to 19, using the same byte split as stage one.
				// Company 0 was filled by stage one and is not touched here.
				for (int i = 1; i < 20; i++) {
					for (int j = 0; j < 8; j++) {
						idx2 = int.Parse (data [idx++]);
						gl.CompanyPlaneColor [i, j, 0] = idx2 % 256;
						gl.CompanyPlaneColor [i, j, 1] = (idx2/256) % 256;
						gl.CompanyPlaneColor [i, j, 2] = (idx2/65536) % 256;
					}
				}
				gl.MarketUsedPlaneNum = int.Parse (data [idx++]);
            } else if (req_idx == REQUEST.LOAD_USER_DATA_7) {
                // Only the player's summary table `RouteSum[0]` is zeroed across all 487×487 city
                // pairs. `RouteSumOrg` is overwritten only for the pairs sent, and other pairs
                // keep their old values.
                for (int i = 0; i < 487; i++)
                {
                    for (int j = 0; j < 487; j++)
                    {
                        for (int l = 0; l < 2; l++)
                        {
                            gl.RouteSum[0, i, j].company_num[l] = 0;
                            gl.RouteSum[0, i, j].schedule_num[l] = 0;
                        }
                    }
                }
                int org_route_sum_num = int.Parse(data[idx++]);
                for (int i = 0; i < org_route_sum_num; i++)
                {
                    int city_idx1 = int.Parse(data[idx++]);
                    int city_idx2 = int.Parse(data[idx++]);
                    // Each pair arrives once and is mirrored into both directions of both tables,
                    // so the lookup for A to B always matches the lookup for B to A.
                    for (int j = 0; j < 2; j++)
                    {
                        gl.RouteSumOrg[city_idx1, city_idx2].company_num[j] = int.Parse(data[idx++]);
                        gl.RouteSumOrg[city_idx1, city_idx2].schedule_num[j] = int.Parse(data[idx++]);
                        gl.RouteSumOrg[city_idx2, city_idx1].company_num[j] = gl.RouteSumOrg[city_idx1, city_idx2].company_num[j];
                        gl.RouteSumOrg[city_idx2, city_idx1].schedule_num[j] = gl.RouteSumOrg[city_idx1, city_idx2].schedule_num[j];
                        gl.RouteSum[0, city_idx1, city_idx2].company_num[j] = gl.RouteSumOrg[city_idx1, city_idx2].company_num[j];
                        gl.RouteSum[0, city_idx1, city_idx2].schedule_num[j] = gl.RouteSumOrg[city_idx1, city_idx2].schedule_num[j];
                        gl.RouteSum[0, city_idx2, city_idx1].company_num[j] = gl.RouteSumOrg[city_idx1, city_idx2].company_num[j];
                        gl.RouteSum[0, city_idx2, city_idx1].schedule_num[j] = gl.RouteSumOrg[city_idx1, city_idx2].schedule_num[j];
                    }
                }

                // This step depends on stage four having filled `Route[0]` and `RouteNum[0]`. Each
                // scheduled route of the player is subtracted from `RouteSum[0]` in both
                // directions. For example, with 3 companies and 20 schedules on a pair, one route
                // with schedule 5 and cs 0 leaves 2 and 15. Routes with cs equal to 1 reduce only
                // the schedule count.
                for (int i = 0; i < gl.RouteNum[0]; i++)
                {
                    if (gl.Route[0, i].schedule > 0)
                    {
                        if (gl.Route[0, i].cs != 1)
                        {
                            gl.RouteSum[0, gl.Route[0, i].city[0], gl.Route[0, i].city[1]].company_num[gl.Route[0, i].classify]--;
                            gl.RouteSum[0, gl.Route[0, i].city[1], gl.Route[0, i].city[0]].company_num[gl.Route[0, i].classify]--;
                        }
                        gl.RouteSum[0, gl.Route[0, i].city[0], gl.Route[0, i].city[1]].schedule_num[gl.Route[0, i].classify] -= gl.Route[0, i].schedule;
                        gl.RouteSum[0, gl.Route[0, i].city[1], gl.Route[0, i].city[0]].schedule_num[gl.Route[0, i].classify] -= gl.Route[0, i].schedule;
                    }
                }
            }
			return true;

		} else {
			showNetworkErrorMessage (content, false);
			closeLoadingVC();
			return false;
		}
	}

	/// <summary>
	/// Single dispatcher for every reply, selected by the request index sent with the request. Each
	/// branch either starts the next request, which keeps the overlay open, or closes the overlay
	/// before showing a message or changing scene.
	/// </summary>
	protected override void ResponseFromServer(string content, int request_idx)
	{
		if (request_idx == (int)REQUEST.CHECK_VERSION) {
			string[] data = Regex.Split(content, "` "); 
            // Version checks compare this value with the server's mandatory version as plain
            // strings. Both must have five characters, so "1.0.3" against "1.0.4" compares below
            // zero and forces the update message.
            string current_version = "1.0.3"; //이번 버전
            // A valid reply has exactly two tokens: the mandatory version and the maintenance
            // time. Any other shape shows message 75.
            if (data.Length == 2) {
				string mandatory_version = data[0];
                gl.MaintenanceTime = long.Parse(data[1]);
                if (mandatory_version.Length == 5) {
					if (string.Compare(current_version, mandatory_version) < 0) {	
						// 강제 업데이트
						closeLoadingVC();
						showMessageBox(3, 14, mandatory_version, false);
					} else if (string.Compare(mandatory_version, "0.0.0") == 0) {
						// 서버 업데이트
						closeLoadingVC();
						showMessageBox(2, 75);
					} else {
						// The login route is chosen in this order: developer login, then a social
						// id that has not been rejected, then no saved user id, and finally a
						// normal login. A saved id counts only when it has exactly 10 characters.
						// The empty string returned when nothing is saved fails that test and
						// leads to nickname registration.
						string save_user_id = PlayerPrefs.GetString ("CHECK_USER_ID");
						int SOCIAL_REJECTED = PlayerPrefs.GetInt ("SOCIAL_REJECTED");
						if (gl.DeveloperLogin > 0) {
							checkLogin ();
						} else if (Global.SocialID.Length > 0 && SOCIAL_REJECTED == 0) {
							// 소셜 계정
							int check_user_id_mode = 1;
							string content2 = string.Format ("{0}` {1}` {2}` {3}", check_user_id_mode, Global.SocialID, gl.UserID, gl.Passwd);
							RequestToServer ("account/check_account.php", content2, (int)REQUEST.CHECK_ACCOUNT);
						} else if (save_user_id.Length != 10) {
							closeLoadingVC ();
							GameObject g = GameObject.Find ("TitleVC");
							g.SendMessage ("loadRegisterNicknameVC", false, SendMessageOptions.DontRequireReceiver);
						} else {
							checkLogin ();
						}
					}
				} else {
					closeLoadingVC ();
					showMessageBox(2, 75);
				}
			} else {
				closeLoadingVC ();
				showMessageBox(2, 75);
			}
		} else if (request_idx == (int)REQUEST.CHECK_ACCOUNT) {
			string[] data = Regex.Split(content, "` ");
			// Exact-match statuses are tested before the suffix test, so "check_account_ok" is
			// never confused with a multi-token reply. For "exist_social_id", the first token is
			// shown in message 206, whose answer is handled in `closeMessageYes` and
			// `closeMessageNo`.
			if (content.Equals ("check_account_ok")) {
				checkLogin ();
			} else if (data [data.Length - 1].Equals ("exist_social_id")) {
				closeLoadingVC ();
				showMessageBox (3, 206, data [0], false);
			} else if (content.Equals ("empty_social")) {
				closeLoadingVC ();
				string social = "GooglePlay";
				showMessageBox (3, 207, social, false);
			} else if (content.Equals ("no_userid")) {
				closeLoadingVC ();
				GameObject g = GameObject.Find ("TitleVC");
				g.SendMessage ("loadRegisterNicknameVC", true, SendMessageOptions.DontRequireReceiver);
			} else {
				closeLoadingVC ();
				showNetworkErrorMessage (content, false);
			}
		} else if (request_idx == (int)REQUEST.COPY_SOCIAL_ACCOUNT) {
			string[] data = Regex.Split(content, "` ");
			if (data [data.Length - 1].Equals ("copy_account_ok")) {
				// The server returns the user id to use from now on. It is saved under
				// "CHECK_USER_ID" so that the next version check takes the saved-id login path.
				gl.UserID = data [0];
				PlayerPrefs.SetString ("CHECK_USER_ID", gl.UserID);
				PlayerPrefs.Save ();
				checkLogin ();
			} else {
				closeLoadingVC ();
				showNetworkErrorMessage (content, false);
			}
		} else if (request_idx == (int)REQUEST.REGISTER_SOCIAL) {
			if (content.Equals ("register_social_ok")) {
				checkLogin ();
			} else {
				closeLoadingVC ();
				showNetworkErrorMessage (content, false);
			}	
		} else if (request_idx == (int)REQUEST.CHECK_LOGIN) {
			string[] data = Regex.Split(content, "` ");
			// A reply with several tokens always starts with the channel number, which is stored
			// and saved before the last token is examined. A single-token reply can only be the
			// busy notice or an error.
			if (data.Length > 1) {
				gl.ChannelNum = int.Parse (data[0]);
				PlayerPrefs.SetInt ("SAVE_CH", gl.ChannelNum);
				if (data[data.Length-1].Equals("login_ok")) { 
					closeLoadingVC();
					SceneManager.LoadScene("SelectChannel");
				} else if (data[data.Length-1].Equals("login_ok_ch")) {
					closeLoadingVC ();
					SceneManager.LoadScene ("RegisterCompany");
				} else if (data[data.Length-1].Equals("login_ok_ch_co")) {
					closeLoadingVC();
					if (gl.MapType == 0)
						SceneManager.LoadScene ("SelectMainHub_3D");
					else
						SceneManager.LoadScene ("SelectMainHub_2D");
				} else if (data[data.Length-1].Equals("login_ok_ch_hb")) {
					// This status starts a fresh download chain. The flag is cleared explicitly
					// because the same object may have been used for a redownload before.
					is_redownload = false;
					requestUserData(REQUEST.LOAD_USER_DATA_1);
				} else if (data[data.Length-1].Equals("no_userid")) {
					closeLoadingVC ();
					// The saved id is blanked, so later launches also treat the user as
					// unregistered. The nickname screen opens in social mode only when a social id
					// is present.
					PlayerPrefs.SetString ("CHECK_USER_ID", string.Empty);
					GameObject g = GameObject.Find ("TitleVC");
					if (g != null) {
						g.SendMessage ("updateView", SendMessageOptions.DontRequireReceiver);
						// 소셜 닉네임
						if (Global.SocialID.Length == 0)
							g.SendMessage ("loadRegisterNicknameVC", false, SendMessageOptions.DontRequireReceiver);
						else
							g.SendMessage ("loadRegisterNicknameVC", true, SendMessageOptions.DontRequireReceiver);
					}
				} else {
					closeLoadingVC();
					showNetworkErrorMessage (content, false);
				}

			} else {
				if (content.Equals ("server_busy")) {
					closeLoadingVC ();
					showMessageBox (2, 225);
				}
				else {
					closeLoadingVC ();
					showNetworkErrorMessage (content, false);
				}
			}
		} else if (request_idx == (int)REQUEST.LOAD_USER_DATA_1) {
			// Each successful stage starts the next one, and a failure ends the chain, leaving the
			// earlier stages' data in `gl`.
			if (loadUserData (content, REQUEST.LOAD_USER_DATA_1))
				requestUserData (REQUEST.LOAD_USER_DATA_2);
			else {
				showNetworkErrorMessage (content, false);
				closeLoadingVC ();
			}
		} else if (request_idx == (int)REQUEST.LOAD_USER_DATA_2) {
			if (loadUserData (content, REQUEST.LOAD_USER_DATA_2))
				requestUserData (REQUEST.LOAD_USER_DATA_3);
			else {
				showNetworkErrorMessage (content, false);
				closeLoadingVC ();	
			}
		} else if (request_idx == (int)REQUEST.LOAD_USER_DATA_3) {
			if (loadUserData (content, REQUEST.LOAD_USER_DATA_3))
				requestUserData (REQUEST.LOAD_USER_DATA_4);
			else {
				showNetworkErrorMessage (content, false);
				closeLoadingVC ();
			}
		} else if (request_idx == (int)REQUEST.LOAD_USER_DATA_4) {
			if (loadUserData (content, REQUEST.LOAD_USER_DATA_4))
				requestUserData (REQUEST.LOAD_USER_DATA_5);
			else {
				showNetworkErrorMessage (content, false);
				closeLoadingVC ();
			}
		} else if (request_idx == (int)REQUEST.LOAD_USER_DATA_5) {
			if (loadUserData (content, REQUEST.LOAD_USER_DATA_5))
				requestUserData (REQUEST.LOAD_USER_DATA_6);
			else {
				showNetworkErrorMessage (content, false);
				closeLoadingVC ();
			}
		} else if (request_idx == (int)REQUEST.LOAD_USER_DATA_6) {
			if (loadUserData (content, REQUEST.LOAD_USER_DATA_6))
				requestUserData (REQUEST.LOAD_USER_DATA_7);
			else {
				showNetworkErrorMessage (content, false);
				closeLoadingVC ();
			}
		} else if (request_idx == (int)REQUEST.LOAD_USER_DATA_7) {
            if (loadUserData(content, REQUEST.LOAD_USER_DATA_7))
            {
                // The turn state is derived from the turn numbers loaded in stage one.
                gl.IsEndTurn = gl.TurnNum >= gl.EndTurnNum;
                gl.IsEnding = gl.IsEndTurn;

                gl.CurrentRunningPlaneModelNum = 0;
                // Lists the models currently in production: production has started and not ended
                // at the current turn, the model has at least one class, and it is not one of the
                // excluded indices. For example, a model whose production runs from turn 10 to
                // turn 50 is included for turns 10 through 49.
                for (int i = 0; i < 165; i++)
                {
                    if (gl.PlaneInfo[i].time_production <= gl.TurnNum && 
                        gl.PlaneInfo[i].time_prod_end > gl.TurnNum && 
                        gl.PlaneInfo[i].classnum > 0 && 
                        i != GameConstants.Concorde_Idx &&
						i != GameConstants.PlaneModelIdx.DASH8_100 &&
						i != GameConstants.PlaneModelIdx.DASH8_200 &&
						i != GameConstants.PlaneModelIdx.DASH8_300 &&
						i != GameConstants.PlaneModelIdx.DASH8_400 &&
						i != GameConstants.PlaneModelIdx.IL_18D &&
						i != GameConstants.PlaneModelIdx.IL_114 &&
						i != GameConstants.PlaneModelIdx.L_1049G &&
						i != GameConstants.PlaneModelIdx.TU_114 &&
						i != GameConstants.PlaneModelIdx.AN_24 &&
						i != GameConstants.PlaneModelIdx.AN_70 &&
						i != GameConstants.PlaneModelIdx.AN_225)
                    {
                        gl.CurrentRunningPlaneModelIdx[gl.CurrentRunningPlaneModelNum] = i;
                        gl.CurrentRunningPlaneModelNum++;
                    }
                }

                gl.IsNewQuestComplete = false;
                int route_count = 0;
                // The loop bound and the entries read both come from company 0.
                for (int i = 0; i < gl.RouteNum[0]; i++)
                {
                    if (gl.Route[0, i].cs == 0 ||
                        gl.Route[0, i].cs == 3 ||
                        gl.Route[0, i].cs == 4)
                    {
                        route_count++;
                    }
                }
                // Tests five quest tiers across three quest lines. A tier i counts as pending when
                // the stored completion digit minus one is below i; with a digit of 2, tiers 0 and
                // 1 are done and tier 2 is pending. The flag is set as soon as any pending tier's
                // target is reached. The history checks use slot 0, which holds the newest value
                // after stage one.
                for (int i = 0; i < 5; i++)
                {
					if (route_count >= gl.QuestRouteNum[i] && gl.QuestComplete[0] - 1 < i)
                    {
                        gl.IsNewQuestComplete = true;
                        break;
                    }
                    if (gl.UserHistory[0, 1, 0] >= gl.QuestPassengerNum[i] && gl.QuestComplete[1] - 1 < i)
                    {
                        gl.IsNewQuestComplete = true;
                        break;
                    }
                    if (gl.UserHistory[0, 2, 0] >= gl.QuestCargoNum[i] && gl.QuestComplete[2] - 1 < i)
                    {
                        gl.IsNewQuestComplete = true;
                        break;
                    }
                }
                // A first load finishes the progress bar and decides on the tutorial, starting at
                // step 0 when the player has no planes and at step 13 otherwise. A redownload only
                // processes the turn change.
                if (!is_redownload)
                {
                    loading_vc.setProgress(1);
                    gl.TutorialOn = gl.TutorialDone == 0;
                    if (gl.TutorialOn)
                    {
                        gl.TutorialIdx = gl.PlaneNum[0] == 0 ? 0 : 13;
                    }
					g.game_mgr.startGame();
				}
                else
                {
                    g.game_mgr.processTurnOver();
                }
				closeLoadingVC ();

				// The overlay is closed before this call, so `getServerTime` runs without the
				// loading screen in both branches.
				g.game_mgr.getServerTime();
			}
            else
            {
                showNetworkErrorMessage(content, false);
				closeLoadingVC ();
			}
        
		}
	}

	/// <summary>
	/// Transport errors can end any flow, so the overlay is always closed after the base handling.
	/// </summary>
	protected override void ResponseErrorFromServer (string error, int request_idx)
	{
		base.ResponseErrorFromServer (error, request_idx);
		closeLoadingVC ();
	}

	protected override void closeMessageYes(int message_index) {
		base.closeMessageYes(message_index);
		// Message 14 is the forced-update prompt shown from the version check.
		if (message_index == 14) {
			g.game_mgr.updateApp ();
		} else if (message_index == 206) {
			// 계정 합치기
			string save_user_id = PlayerPrefs.GetString ("CHECK_USER_ID");
			// Without a saved 10-character id, the social account is copied straight away.
			// Otherwise a popup lets the user choose, and its answer returns through
			// `OkFromCopySocialAccount` or `CancelFromCopySocialAccount`.
			if (save_user_id.Length != 10) {
				loadLoadingVC();
				int mode = 1;
				string content = string.Format ("{0}` {1}` {2}` {3}", mode, Global.SocialID, gl.UserID, gl.Passwd);
				RequestToServer ("account/copy_social_account.php", content, (int)REQUEST.COPY_SOCIAL_ACCOUNT);
			} else {
				GameObject popup = Instantiate (Resources.Load<GameObject>("SubView/Title/CopySocialAccountVC")) as GameObject;
				CopySocialAccount csa = popup.GetComponent<CopySocialAccount> ();
				csa.Init (0);
			}
		} else if (message_index == 207) {
			loadLoadingVC();
			int mode = 1;
			// This registration request sends 0 as its third field, while the popup path sends 1.
			string content = string.Format ("{0}` {1}` {2}` {3}` {4}", mode, Global.SocialID, 0, gl.UserID, gl.Passwd);
			RequestToServer ("account/register_social.php", content, (int)REQUEST.REGISTER_SOCIAL);
		} else if (message_index == 213) {
			GameObject popup = Instantiate (Resources.Load<GameObject>("SubView/Title/CopySocialAccountVC")) as GameObject;
			CopySocialAccount csa = popup.GetComponent<CopySocialAccount> ();
			csa.Init (1);
		}
	}

	protected override void closeMessageNo(int message_index)
	{
		base.closeMessageNo(message_index);
		if (message_index == 206) {
			// 계정 합치기 취소
			string save_user_id = PlayerPrefs.GetString ("CHECK_USER_ID");
			// Declining the merge without a saved id leads to nickname registration. With a saved
			// id, message 213 offers the popup instead.
			if (save_user_id.Length != 10) {
				closeLoadingVC ();
				GameObject g = GameObject.Find ("TitleVC");
				g.SendMessage ("loadRegisterNicknameVC", false, SendMessageOptions.DontRequireReceiver);
			} else {
				string social = "GooglePlay";
				showMessageBox (3, 213, social, false);
			}
		} else if (message_index == 207 || message_index == 213) {
			// The rejection is persisted, so the social branch of the version check is skipped on
			// later launches, and the login then continues normally.
			PlayerPrefs.SetInt ("SOCIAL_REJECTED", 1);
			PlayerPrefs.Save ();
			GameObject g = GameObject.Find ("TitleVC");
			if (g != null) {
				g.SendMessage ("updateView", SendMessageOptions.DontRequireReceiver);
			}
			loadLoadingVC();
			checkLogin ();
		}
	}

	/// <summary>
	/// Called back by the CopySocialAccount popup with the mode it was opened with: 0 from message
	/// 206 and 1 from message 213. Mode 0 copies the social account, and any other value registers
	/// the social id with 1 as the third field.
	/// </summary>
	public void OkFromCopySocialAccount(int mode)
	{
		loadLoadingVC ();
		int request_mode = 1;
		if (mode == 0) {
			string content = string.Format ("{0}` {1}` {2}` {3}", request_mode, Global.SocialID, gl.UserID, gl.Passwd);
			RequestToServer ("account/copy_social_account.php", content, (int)REQUEST.COPY_SOCIAL_ACCOUNT);
		} else {
			string content = string.Format ("{0}` {1}` {2}` {3}` {4}", request_mode, Global.SocialID, 1, gl.UserID, gl.Passwd);
			RequestToServer ("account/register_social.php", content, (int)REQUEST.REGISTER_SOCIAL);
		}
	}

	/// <summary>
	/// The mode is ignored, and every cancel falls back to a plain login.
	/// </summary>
	public void CancelFromCopySocialAccount(int mode)
	{
		loadLoadingVC ();
		checkLogin ();
	}

	/// <summary>
	/// Creates the overlay only when none exists, so repeated calls within one flow reuse the same
	/// overlay.
	/// </summary>
	void loadLoadingVC()
	{
		if (loading_vc == null) {
			GameObject loading = Instantiate (Resources.Load<GameObject> ("Prefabs/Misc/LoadingVC")) as GameObject;
			loading_vc = loading.GetComponent<LoadingMgr> ();
		}
	}

	/// <summary>
	/// Clears the field after destroying the overlay, so the next `loadLoadingVC` builds a new one
	/// and repeated closes do nothing.
	/// </summary>
	void closeLoadingVC()
	{
		if (loading_vc != null) {
			Destroy (loading_vc.gameObject);
			loading_vc = null;
		}
	}
}
