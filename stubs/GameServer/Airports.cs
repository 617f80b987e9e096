// Stand-in for the game server (the real one is not here): the endpoints of airports and cities: slots, facilities, side businesses, buying, building, upgrading and managing airports, promotion, branches, city investment.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Airport
	{
		/// <summary>The fees the owner set for next month (load step 6 order: slot, office, counter, lounge, warehouse).</summary>
		public int SlotCostNext = 5, OfficeCostNext = 25, CounterCostNext = 20, LoungeCostNext = 60, WarehouseCostNext = 40;
		/// <summary>The turn a new airport's construction ends; 0 when it is built.</summary>
		public int BuildEndTurn;
	}

	public partial class UserAirport
	{
		public int RequestSlot, FuelTank, MntDepot, Warehouse, Hotel, TravelAgency, Limousine, Promotion, PromotionStartTurn = -120;
		/// <summary>When the pending slot request is granted (packed time); 0 for none.</summary>
		public long RequestTime;
	}

	/// <summary>The player's standing in a city (load step 2): branch, name value and investment.</summary>
	public class UserCity
	{
		public int City, Branch, InvestLevel, InvestCost;
		public float NameValue;
	}

	public partial class World
	{
		public int RequestSlotMax = 2, PromotionCard = 2;
		/// <summary>Real seconds a normal slot request waits before it is granted.</summary>
		public int SlotRequestSeconds = 1200;
		public const int AirportBuildTurns = 12, FuelTankCredit = 30, MaintenanceCredit = 30, LoungeCredit = 30, BranchOpenCost = 100000,
			RouteNumForBranchOpen = 2, NewAirportCost = 3000000, NewAirportCredit = 100;
		/// <summary>Every airport's monthly facility fees (load step 6).</summary>
		public const int OfficeCost = 300, CounterCost = 120, LoungeCost = 200, FuelTankCost = 150, MntDepotCost = 250, WarehouseCost = 180;
		public static readonly int[] SlotExpressCredit = { 5, 10 };
		/// <summary>Each city's side business prices, by Global.SubBusinessType: hotel, limousine, travel agency.</summary>
		public static readonly int[] SubBusinessPrice = { 20000, 3000, 5000 };
		/// <summary>Weekly flights one counter, and one office, serves: its usage is the flights at the airport over what the count serves.</summary>
		public const int CounterFlights = 8, OfficeFlights = 16;
		/// <summary>A hub city's business and tourism rates (load step 5), and the investment cost's constant (load step 1).</summary>
		public const float BusinessRate = 8.0f, TourismRate = 6.0f, InvestmentConst = 10.0f;
		/// <summary>The share of the investment constant each level costs, as the client's Global.InvestmentCostPercent holds it.</summary>
		static readonly float[] InvestmentCostPercent = { 0.0f, 0.18f, 0.40f, 0.67f, 1.00f, 1.50f, 2.50f, 4.00f, 6.00f, 9.00f };

		public List<UserCity> UserCities = new List<UserCity> {
			new UserCity { City = 0, Branch = 1, NameValue = 12.5f, InvestLevel = 1, InvestCost = 400 },
			new UserCity { City = 1, NameValue = 6.0f },
		};

		string OwnerName(int own)
		{
			return own == UserIdNum ? CompanyName : Companies.FirstOrDefault(c => c.UserIdNum == own)?.CompanyName ?? "National";
		}

		/// <summary>The slots every company holds or has asked for at an airport.</summary>
		int AirportUsed(Airport a)
		{
			return UserAirports.Concat(Companies.SelectMany(c => c.UserAirports)).Where(u => u.City == a.City && u.Index == a.Index)
				.Sum(u => u.OwnedSlot + Math.Max(0, u.RequestSlot));
		}

		/// <summary>A facility's usage in percent: the player's flights at the airport over what count facilities serve.</summary>
		float Usage(UserAirport a, int count, int flights)
		{
			return count == 0 ? 0f : 100f * UsedSlot(a) / (count * flights);
		}

		/// <summary>A city's monthly investment cost (K$) at a level, as CityInvestmentVC works it out for a hub city.</summary>
		static int InvestmentCost(UserCity c, int level)
		{
			return (int)(InvestmentCostPercent[level] * InvestmentConst * (float)Math.Pow(c.NameValue + 10f, 0.8f) * ((int)BusinessRate * 2 + (int)TourismRate) * 0.01f) * 100;
		}

		/// <summary>A price to buy (and, at 90 %, to sell) an airport: cash, and credit.</summary>
		static int AirportPrice(Airport a) { return a.TotalSlot * 2000; }

		static int AirportCreditPrice(Airport a) { return 50 + a.Level * 10; }

		static int UpgradeCost(Airport a) { return (a.Level + 1) * 500000; }

		Airport FindAirport(string city, string index)
		{
			return Airports.FirstOrDefault(a => a.City == int.Parse(city) && a.Index == int.Parse(index));
		}

		/// <summary>The player's entry at an airport, made when the player first takes a slot or a facility there.</summary>
		UserAirport PlayerAt(string city, string index)
		{
			UserAirport u = UserAirports.FirstOrDefault(x => x.City == int.Parse(city) && x.Index == int.Parse(index));
			if (u == null)
				UserAirports.Add(u = new UserAirport { City = int.Parse(city), Index = int.Parse(index) });
			return u;
		}

		UserCity PlayerIn(int city)
		{
			UserCity c = UserCities.FirstOrDefault(x => x.City == city);
			if (c == null)
				UserCities.Add(c = new UserCity { City = city });
			return c;
		}

		/// <summary>Answers this area's endpoints; null for any other.</summary>
		string AnswerAirports(string endpoint, string[] f)
		{
			int at = endpoint switch {
				"airport/request_slot_done.php" or "airport/cancel_airport_build.php" => 0,
				"airport/expand_slot_request.php" => 1,
				"airport/check_new_airport.php" or "airport/request_slot_change_express.php" or "airport/get_airport_users.php" or "airport/promote_city.php" => 2,
				"airport/get_airport_info.php" or "airport/buy_airport.php" or "airport/upgrade_airport.php" or "airport/sell_airport.php"
					or "airport/request_cancel_slot.php" or "airport/open_branch_1.php" or "invest/change_city_invest.php" => 3,
				"airport/rename_airport.php" or "airport/buy_subbiz.php" or "airport/sell_subbiz.php" => 4,
				"airport/build_airport.php" or "airport/request_facility.php" => 5,
				"airport/manage_airport.php" or "airport/request_slot.php" or "airport/request_slot_express.php" => 7,
				_ => -1,
			};
			if (at < 0)
				return null;
			if (!Auth(f, at))
				return "userinfo_mismatch";
			Airport a;
			UserAirport u;
			switch (endpoint) {
			case "airport/get_airport_info.php":
				a = FindAirport(f[0], f[1]);
				return f[2] == "1" ? Reply(UpgradeCost(a), a.TotalSlot + 100, "get_airport_info_ok")
					: Reply(AirportPrice(a), 0, 0, AirportCreditPrice(a), "get_airport_info_ok");
			case "airport/buy_airport.php":
				a = FindAirport(f[1], f[2]);
				if (a.Own != 0)
					return Reply(a.Own, OwnerName(a.Own), "holding_by_user");
				a.Own = UserIdNum;
				Cash -= AirportPrice(a);
				Credit -= AirportCreditPrice(a);
				a.SlotCostNext = a.SlotCost;
				a.OfficeCostNext = OfficeCost;
				a.CounterCostNext = CounterCost;
				a.LoungeCostNext = LoungeCost;
				a.WarehouseCostNext = WarehouseCost;
				return "buy_airport_ok";
			case "airport/upgrade_airport.php":
				a = FindAirport(f[1], f[2]);
				Cash -= UpgradeCost(a);
				a.TotalSlot += 100;
				a.Level++;
				a.Runways = a.Level >= 5 ? 3 : a.Level >= 2 ? 2 : 1;
				return "upgrade_airport_ok";
			case "airport/manage_airport.php":
				a = FindAirport(f[0], f[1]);
				a.SlotCostNext = int.Parse(f[2]);
				a.CounterCostNext = int.Parse(f[3]);
				a.OfficeCostNext = int.Parse(f[4]);
				a.WarehouseCostNext = int.Parse(f[5]);
				a.LoungeCostNext = int.Parse(f[6]);
				return "manage_airport_ok";
			case "airport/rename_airport.php":
				a = FindAirport(f[0], f[1]);
				a.Name = f[2];
				a.Code = f[3];
				return "rename_airport_ok";
			case "airport/sell_airport.php":
				a = FindAirport(f[1], f[2]);
				Cash += (int)(AirportPrice(a) * 0.9);
				a.Own = 0;
				return "sell_airport_ok";
			case "airport/check_new_airport.php":
				return FindAirport(f[0], f[1]) != null ? "occupied" : Reply(NewAirportCost, NewAirportCredit, "empty");
			case "airport/build_airport.php":
				if (FindAirport(f[1], f[2]) != null)
					return "existing_airport";
				if (Airports.Any(x => x.Code == f[4]))
					return "existing_airport_code";
				a = new Airport { City = int.Parse(f[1]), Index = int.Parse(f[2]), Own = UserIdNum, Name = f[3], Code = f[4], Level = -2, Runways = 1,
					TotalSlot = 300, SlotCost = 30, LandingCost = 10, BuildEndTurn = Turn + AirportBuildTurns };
				Airports.Add(a);
				Cash -= NewAirportCost;
				Credit -= NewAirportCredit;
				return Reply(a.BuildEndTurn, "build_airport_ok");
			case "airport/cancel_airport_build.php":
				a = Airports.FirstOrDefault(x => x.Own == UserIdNum && x.BuildEndTurn > 0);
				if (a == null)
					return "no_airport_build";
				Airports.Remove(a);
				Cash += NewAirportCost;
				Credit += NewAirportCredit;
				// The site goes back to having no airport: no name or code, and for a city's first airport no level either.
				return a.Index == 0 ? Reply(Cash, Credit, "", "", -3, 0, "cancel_airport_build_ok") : Reply(Cash, Credit, "", "", "cancel_airport_build_ok");
			case "airport/request_slot.php":
			case "airport/request_slot_express.php":
				a = FindAirport(f[1], f[2]);
				int slots = int.Parse(f[3]);
				if (slots > a.TotalSlot - AirportUsed(a))
					return Reply(AirportUsed(a), "lack_of_slot");
				u = PlayerAt(f[1], f[2]);
				if (f[4] == "1") u.Counter = 1;
				if (f[5] == "1") u.Office = 1;
				if (f[6] == "1") u.Warehouse = 1;
				if (endpoint == "airport/request_slot.php") {
					// The tutorial opens its first route right after its slot request (steps 19 to 30).
					int wait = slots > 0 && TutorialDone == 1 ? SlotRequestSeconds : 1;
					u.RequestSlot = slots;
					u.RequestTime = Packed(DateTime.UtcNow.AddSeconds(wait));
					return Reply(wait, "request_ok");
				}
				int charged = slots > 0 ? SlotExpressCredit[slots <= 10 ? 0 : 1] : 0;
				u.OwnedSlot += slots;
				Credit -= charged;
				return Reply(charged, "request_ok");
			case "airport/request_cancel_slot.php":
				u = PlayerAt(f[1], f[2]);
				u.RequestSlot = 0;
				u.RequestTime = 0;
				return "request_cancel_ok";
			case "airport/request_slot_change_express.php":
				u = PlayerAt(f[0], f[1]);
				int express = SlotExpressCredit[u.RequestSlot <= 10 ? 0 : 1];
				Credit -= express;
				u.RequestTime = Now;
				return Reply(express, "request_slot_change_express_ok");
			case "airport/expand_slot_request.php":
				Credit -= RequestSlotMax == 2 ? 50 : 100;
				RequestSlotMax++;
				return "expand_slot_request_ok";
			case "airport/request_slot_done.php":
				// The client asks when its countdown ends, which may be a moment before the server's clock.
				long due = Packed(DateTime.UtcNow.AddSeconds(2));
				foreach (UserAirport x in UserAirports.Where(x => x.RequestTime != 0 && x.RequestTime <= due)) {
					x.OwnedSlot += x.RequestSlot;
					x.RequestSlot = 0;
					x.RequestTime = 0;
				}
				return "request_done_ok";
			case "airport/request_facility.php":
				u = PlayerAt(f[1], f[2]);
				int count = int.Parse(f[4]), used = 0;
				switch (f[3]) {
				case "1": u.Counter = count; break;
				case "2": u.Office = count; break;
				case "3": used = Math.Max(0, count - u.FuelTank) * FuelTankCredit; u.FuelTank = count; break;
				case "4": u.Warehouse = count; break;
				case "5": used = count * MaintenanceCredit; u.MntDepot = count; break;
				case "6": used = count * LoungeCredit; u.Lounge = count; break;
				}
				Credit -= used;
				return Reply(used, "request_ok");
			case "airport/buy_subbiz.php":
			case "airport/sell_subbiz.php":
				int type = int.Parse(f[3]), flag = endpoint == "airport/buy_subbiz.php" ? 1 : 0;
				PlayerAt(f[1], f[2]);
				foreach (UserAirport x in UserAirports.Where(x => x.City == int.Parse(f[1]))) {
					if (type == 0) x.Hotel = flag;
					else if (type == 1) x.Limousine = flag;
					else x.TravelAgency = flag;
				}
				Cash += flag == 1 ? -SubBusinessPrice[type] : (int)(SubBusinessPrice[type] * 0.9f);
				return flag == 1 ? "buy_ok" : "sell_ok";
			case "airport/get_airport_users.php":
				int city = int.Parse(f[0]), index = int.Parse(f[1]);
				var users = new List<object>();
				u = UserAirports.FirstOrDefault(x => x.City == city && x.Index == index && x.OwnedSlot > 0);
				if (u != null)
					users.AddRange(new object[] { Nickname, CompanyName, u.OwnedSlot, UsedSlot(u) });
				foreach (Company c in Companies)
					foreach (UserAirport x in c.UserAirports.Where(x => x.City == city && x.Index == index))
						users.AddRange(new object[] { c.Nickname, c.CompanyName, x.OwnedSlot, c.Routes.Where(r => r.City0 == city || r.City1 == city).Sum(r => r.Schedule) });
				return Reply(new object[] { users.Count / 4 }.Concat(users).Append("get_airport_users_ok").ToArray());
			case "airport/promote_city.php":
				int promoted = int.Parse(f[0]), kind = int.Parse(f[1]);
				if (PromotionCard <= 0)
					return "no_promotion_card";
				int routes = Routes.Count(r => r.Classify == 0 && (r.City0 == promoted || r.City1 == promoted));
				Cash -= 3000 + routes * new[] { 500, 800, 550, 600 }[kind - 1];
				PromotionCard--;
				if (!UserAirports.Any(x => x.City == promoted))
					PlayerAt(f[0], "0");
				foreach (UserAirport x in UserAirports.Where(x => x.City == promoted)) {
					x.Promotion = kind;
					x.PromotionStartTurn = Turn;
				}
				return "promote_city_ok";
			case "airport/open_branch_1.php":
				UserCity branch = PlayerIn(int.Parse(f[1]));
				if (f[2] == "1" && branch.Branch == 0)
					Cash -= BranchOpenCost;
				branch.Branch = int.Parse(f[2]);
				return "open_branch_ok";
			case "invest/change_city_invest.php":
				int invested = int.Parse(f[1]);
				if (!Routes.Any(r => r.City0 == invested || r.City1 == invested))
					return "no_route_in_city";
				UserCity target = PlayerIn(invested);
				target.InvestLevel = int.Parse(f[2]);
				target.InvestCost = InvestmentCost(target, target.InvestLevel);
				return "change_city_invest_ok";
			}
			return null;
		}
	}
}
