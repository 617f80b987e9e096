// Stand-in for the game server (the real one is not here): the one seeded world it answers from, and the
// replies of the login and load endpoints, field by field in the order the client's parsers read them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace GameServer
{
	/// <summary>A plane of the player's fleet (load step 3).</summary>
	public partial class Plane
	{
		public int Idx, Model, Value, LifetimeLeft, Satisfaction, FlightRange, Route;
		public float Speed, FuelEfficiency;
		public int[] Seats, Pitch;
	}

	/// <summary>A route of the player (load step 4). Planes hold plane idx values, -1 for an empty place.</summary>
	public partial class Route
	{
		public int Idx, Classify, City0, City1, Schedule, StartTurn;
		public int[] Planes, Fares;
		public int Occupancy, Passengers, Profit;
	}

	/// <summary>An airport of the world (load step 6): a hub from Data/city, owned by the national operator or a company.</summary>
	public partial class Airport
	{
		public int City, Index, Own, Level, Runways, TotalSlot, Passengers, CargoTon, SlotCost, LandingCost;
		public string Name, Code;
	}

	/// <summary>A plane model's figures as the server sends them (load step 6).</summary>
	public class Model
	{
		public int Idx, TimeTest, TimeProduction, TimeProdEnd, Price, MaxPayload, FlightRange, Preference;
		public float Speed, FuelEfficiency;
	}

	/// <summary>The player's presence at an airport (load step 2): slots and facilities.</summary>
	public partial class UserAirport
	{
		public int City, Index, OwnedSlot, Counter, Office, Lounge;
	}

	/// <summary>Another company of the channel, with its own fleet, routes and airports.</summary>
	public partial class Company
	{
		public int UserIdNum, Country, Logo, Level, MainCity;
		public string UserId, Nickname, CompanyName;
		public long Cash;
		public List<Plane> Planes = new List<Plane>();
		public List<Route> Routes = new List<Route>();
		public List<UserAirport> UserAirports = new List<UserAirport>();

		public long CompanyValue { get { return Cash + Planes.Sum(p => (long)p.Value); } }
	}

	public partial class World
	{
		public const int CityNum = 487;
		public string Version = "1.0.3";
		/// <summary>Real seconds between turn-overs; the turn number follows the clock from the server's start.</summary>
		public int TurnSeconds = 600;

		public string UserId = "tester0001", Password = "secret0001", Nickname = "Tester", CompanyName = "Blue Sky Air";
		public int UserIdNum = 1, Channel = 1, PreChannel = 0, MainCity = 0, Country = 0, Logo = 0, Level = 5, Credit = 300;
		public long Cash = 50000000, AirportValue = 1200000;
		public long MaintenanceTime = 0;
		public int StartTurn = 600, EndTurn = 720;
		public DateTime Started = DateTime.UtcNow;
		/// <summary>Fuel price per turn, newest first (K$ per megalitre).</summary>
		public float[] FuelPrices = { 612.5f, 598.0f };
		public int[] Colors = { 0xFFFFFF, 0xC85028, 0xC85028, 0xFFFFFF, 0x303030, 0xC85028, 0xFFFFFF, 0x808080 };

		/// <summary>The player's fleet: each satisfaction is what the client's formula (CabinSatisfaction) gives its cabin at the start turn.</summary>
		public List<Plane> Planes = new List<Plane> {
			new Plane { Idx = 1, Model = 0, Value = 86000, LifetimeLeft = 240, Satisfaction = 202, Speed = 0.785f, FlightRange = 5765, FuelEfficiency = 42.0f, Seats = new[] { 150, 12, 0 }, Pitch = new[] { 31, 42, 0 }, Route = 1 },
			new Plane { Idx = 2, Model = 1, Value = 0, LifetimeLeft = 200, Satisfaction = 210, Speed = 0.78f, FlightRange = 6150, FuelEfficiency = 41.0f, Seats = new[] { 144, 12, 0 }, Pitch = new[] { 31, 42, 0 }, Route = 1 },
			new Plane { Idx = 3, Model = 2, Value = 312000, LifetimeLeft = 260, Satisfaction = 367, Speed = 0.84f, FlightRange = 13650, FuelEfficiency = 37.0f, Seats = new[] { 300, 42, 8 }, Pitch = new[] { 32, 60, 80 }, Route = 2 },
			new Plane { Idx = 4, Model = 0, Value = 84000, LifetimeLeft = 230, Satisfaction = 196, Speed = 0.785f, FlightRange = 5765, FuelEfficiency = 42.0f, Seats = new[] { 162, 0, 0 }, Pitch = new[] { 30, 0, 0 }, Route = -1 },
		};
		public List<Route> Routes = new List<Route> {
			new Route { Idx = 1, Classify = 0, City0 = 0, City1 = 1, Schedule = 14, Planes = new[] { 1, 2, -1, -1, -1 }, Fares = new[] { 250, 620, 0 }, Occupancy = 82, Passengers = 3900, Profit = 850, StartTurn = 540 },
			new Route { Idx = 2, Classify = 0, City0 = 0, City1 = 4, Schedule = 4, Planes = new[] { 3, -1, -1, -1, -1 }, Fares = new[] { 980, 3200, 7800 }, Occupancy = 76, Passengers = 2300, Profit = 1400, StartTurn = 576 },
		};
		public List<Airport> Airports = new List<Airport> {
			new Airport { City = 0, Index = 0, Own = 1, Name = "Incheon", Code = "ICN", Level = 6, Runways = 3, TotalSlot = 1200, Passengers = 71000, CargoTon = 2900, SlotCost = 40, LandingCost = 12 },
			new Airport { City = 1, Index = 0, Own = 1, Name = "Haneda", Code = "HND", Level = 6, Runways = 4, TotalSlot = 1300, Passengers = 85000, CargoTon = 1200, SlotCost = 45, LandingCost = 14 },
			new Airport { City = 2, Index = 0, Name = "John F. Kennedy", Code = "JFK", Level = 6, Runways = 4, TotalSlot = 1250, Passengers = 62000, CargoTon = 1400, SlotCost = 50, LandingCost = 15 },
			new Airport { City = 3, Index = 0, Own = 2, Name = "Los Angeles", Code = "LAX", Level = 6, Runways = 4, TotalSlot = 1250, Passengers = 88000, CargoTon = 2200, SlotCost = 48, LandingCost = 15 },
			new Airport { City = 4, Index = 0, Name = "Heathrow", Code = "LHR", Level = 7, Runways = 2, TotalSlot = 1300, Passengers = 80000, CargoTon = 1700, SlotCost = 60, LandingCost = 18 },
			new Airport { City = 5, Index = 0, Name = "Charles de Gaulle", Code = "CDG", Level = 6, Runways = 4, TotalSlot = 1200, Passengers = 76000, CargoTon = 2100, SlotCost = 50, LandingCost = 15 },
			new Airport { City = 6, Index = 0, Name = "Kingsford Smith", Code = "SYD", Level = 5, Runways = 3, TotalSlot = 1000, Passengers = 44000, CargoTon = 500, SlotCost = 35, LandingCost = 11 },
			new Airport { City = 7, Index = 0, Name = "Changi", Code = "SIN", Level = 6, Runways = 3, TotalSlot = 1100, Passengers = 68000, CargoTon = 2000, SlotCost = 42, LandingCost = 13 },
			new Airport { City = 0, Index = 1, Name = "Gimpo", Code = "GMP", Level = 4, Runways = 2, TotalSlot = 600, Passengers = 24000, CargoTon = 300, SlotCost = 30, LandingCost = 9 },
		};
		public List<UserAirport> UserAirports = new List<UserAirport> {
			new UserAirport { City = 0, Index = 0, OwnedSlot = 30, Counter = 4, Office = 2, Lounge = 1, FuelTank = 2 },
			new UserAirport { City = 1, Index = 0, OwnedSlot = 20, Counter = 2, Office = 1 },
			new UserAirport { City = 4, Index = 0, OwnedSlot = 6, Counter = 1, Office = 1 },
			new UserAirport { City = 7, Index = 0, OwnedSlot = 10, Counter = 1, Office = 1 },
			new UserAirport { City = 0, Index = 1, OwnedSlot = 20, Counter = 1, Office = 1 },
		};
		public List<Model> Models = new List<Model> {
			new Model { Idx = 0, TimeTest = 450, TimeProduction = 459, TimeProdEnd = 720, Price = 106100, MaxPayload = 189, FlightRange = 5765, Speed = 0.785f, FuelEfficiency = 42.0f, Preference = 30 },
			new Model { Idx = 1, TimeTest = 325, TimeProduction = 339, TimeProdEnd = 720, Price = 101000, MaxPayload = 180, FlightRange = 6150, Speed = 0.78f, FuelEfficiency = 41.0f, Preference = 31 },
			new Model { Idx = 2, TimeTest = 517, TimeProduction = 531, TimeProdEnd = 780, Price = 375500, MaxPayload = 550, FlightRange = 13650, Speed = 0.84f, FuelEfficiency = 37.0f, Preference = 36 },
			new Model { Idx = 3, TimeTest = 543, TimeProduction = 573, TimeProdEnd = 743, Price = 445600, MaxPayload = 853, FlightRange = 15200, Speed = 0.85f, FuelEfficiency = 35.0f, Preference = 40 },
			new Model { Idx = 4, TimeTest = 400, TimeProduction = 406, TimeProdEnd = 599, Price = 250000, MaxPayload = 113, FlightRange = 8230, Speed = 0.855f, FuelEfficiency = 5.0f, Preference = 0 },
		};

		/// <summary>The other companies of the channel: a rival flying Seoul to Tokyo too, with a presence at Incheon.</summary>
		public List<Company> Companies = new List<Company> {
			new Company { UserIdNum = 2, UserId = "rival00002", Nickname = "Rival", CompanyName = "Red Crane Air", Country = 1, Logo = 3, Level = 4, MainCity = 1, Cash = 30000000, AllianceId = 1,
				Star = 12, LoginTime = Packed(DateTime.UtcNow.AddHours(-2)),
				Planes = new List<Plane> {
					new Plane { Idx = 101, Model = 1, Value = 90000, LifetimeLeft = 220, Satisfaction = 740, Speed = 0.78f, FlightRange = 6150, FuelEfficiency = 41.0f, Seats = new[] { 156, 12, 0 }, Pitch = new[] { 31, 40, 0 }, Route = 101 },
				},
				Routes = new List<Route> {
					new Route { Idx = 101, Classify = 0, City0 = 1, City1 = 0, Schedule = 10, Planes = new[] { 101, -1, -1, -1, -1 }, Fares = new[] { 240, 600, 0 }, Occupancy = 79, Passengers = 3100, Profit = 640, StartTurn = 560 },
				},
				UserAirports = new List<UserAirport> {
					new UserAirport { City = 1, Index = 0, OwnedSlot = 24, Counter = 2, Office = 1, Promotion = 2, PromotionStartTurn = 599 },
					new UserAirport { City = 0, Index = 0, OwnedSlot = 12, Counter = 1, Office = 1 },
				} },
			// Members of the seeded alliances (Alliances.cs): a sub master and an applicant of Sky Link, the master of Ocean Union.
			new Company { UserIdNum = 3, UserId = "leaf000003", Nickname = "Leaf", CompanyName = "Green Leaf Air", Country = 2, Logo = 4, Level = 3, MainCity = 2, Cash = 12000000, AllianceId = 1, LoginTime = Packed(DateTime.UtcNow.AddDays(-1)) },
			new Company { UserIdNum = 4, UserId = "wing000004", Nickname = "Wing", CompanyName = "Gold Wing Air", Country = 3, Logo = 6, Level = 2, MainCity = 3, Cash = 8000000, AllianceId = -1, LoginTime = Packed(DateTime.UtcNow.AddDays(-3)) },
			new Company { UserIdNum = 5, UserId = "silver0005", Nickname = "Silver", CompanyName = "Silver Jet", Country = 4, Logo = 7, Level = 4, MainCity = 5, Cash = 25000000, AllianceId = 2, Star = 3, LoginTime = Packed(DateTime.UtcNow.AddMinutes(-30)) },
		};

		/// <summary>The turn now: one more every TurnSeconds since the server started, until the game's last, EndTurn.</summary>
		public int Turn { get { return Math.Min(EndTurn, StartTurn + (int)((DateTime.UtcNow - Started).TotalSeconds / TurnSeconds)); } }

		public long NextTurnOverTime { get { return Packed(Started.AddSeconds((Turn - StartTurn + 1) * TurnSeconds)); } }

		public long CompanyValue { get { return Cash + Planes.Sum(p => (long)p.Value) + AirportValue; } }

		/// <summary>A time packed as the client keeps it: yyyyMMddHHmmss (UTC).</summary>
		public static long Packed(DateTime t) { return long.Parse(t.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture)); }

		public static long Now { get { return Packed(DateTime.UtcNow); } }

		/// <summary>A row of one of the game's data files (Resources/Data), split on tabs.</summary>
		public static string[] DataRow(string file, int row)
		{
			return File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Data", file + ".txt")).ElementAt(row).Split('\t');
		}

		/// <summary>
		/// Answers one request: endpoint is the trailing "dir/file.php", f the decoded body split on "` ".
		/// Null means the server has no such page.
		/// </summary>
		public string Answer(string endpoint, string[] f)
		{
			// A request with another account's id and password (a second device) makes that account the current player.
			World sender = Sends(f, this) ? null : Accounts.Find(p => Sends(f, p));
			if (sender != null)
				SwitchPlayer(sender.UserId, sender.Password);
			switch (endpoint) {
			case "login/check_version_1.php":
				return Reply(Version, MaintenanceTime);
			case "login/check_pre_channel.php":
				return Auth(f, 0) && PreChannel > 0 ? "yes_pre_channel" : "no_pre_channel";
			case "login/check_login_1.php":
				if (!Auth(f, 2) && !SwitchPlayer(f[2], f[3]))
					return Reply(0, "no_userid");
				LoginTime = Now;
				if (f[0] != "0")
					return Reply(PreChannel, PreChannel > 0 ? "login_ok_ch_hb" : "login_ok");
				return Reply(Channel, Channel == 0 ? "login_ok" : CompanyName.Length == 0 ? "login_ok_ch" : MainCity < 0 ? "login_ok_ch_co" : "login_ok_ch_hb");
			case "login/get_server_time.php":
				return Auth(f, 0) ? Reply(Now, "get_time_ok") : "userinfo_mismatch";
			case "info/get_turn.php":
				return Auth(f, 0) ? Reply(Turn, NextTurnOverTime, "get_turn_ok") : "userinfo_mismatch";
			case "message/check_message.php":
				return Auth(f, 0) ? Reply(NewMail, NewPost, Now, Version, MaintenanceTime, AllianceId, "mail_check_ok") : "userinfo_mismatch";
			}
			string area = AnswerPlayers(endpoint, f) ?? AnswerRoutes(endpoint, f) ?? AnswerPlanes(endpoint, f) ?? AnswerAirports(endpoint, f)
				?? AnswerManagement(endpoint, f) ?? AnswerAlliances(endpoint, f) ?? AnswerCompanies(endpoint, f) ?? AnswerStore(endpoint, f);
			if (area != null || !endpoint.StartsWith("login/load_user_data"))
				return area;
			if (!Auth(f, 0))
				return "userinfo_mismatch";
			var r = new List<object>();
			switch (endpoint) {
			case "login/load_user_data1_1.php": UserData1(r, int.Parse(f[5])); break;
			case "login/load_user_data2.php": UserData2(r); break;
			case "login/load_user_data3.php": UserData3(r); break;
			case "login/load_user_data4.php": UserData4(r); break;
			case "login/load_user_data5.php": UserData5(r); break;
			case "login/load_user_data6_2.php": UserData6(r); break;
			case "login/load_user_data7.php": UserData7(r); break;
			default: return null;
			}
			r.Add("load_ok");
			return Reply(r.ToArray());
		}

		/// <summary>True when the fields (split on "` " or the store's "`§") carry the player's id followed by its password.</summary>
		static bool Sends(string[] f, World p)
		{
			string[] t = Regex.Split(string.Join("` ", f), "` |`§");
			return Enumerable.Range(1, t.Length - 1).Any(i => t[i - 1] == p.UserId && t[i] == p.Password);
		}

		bool Auth(string[] f, int at)
		{
			return f.Length >= at + 2 && f[at] == UserId && f[at + 1] == Password;
		}

		/// <summary>Fields joined with "` ", numbers written with '.' decimals.</summary>
		public static string Reply(params object[] fields)
		{
			return string.Join("` ", fields.Select(o => Convert.ToString(o, CultureInfo.InvariantCulture)));
		}

		int UsedSlot(UserAirport a)
		{
			return Routes.Where(r => r.Cs != 2).Sum(r => (r.City0 == a.City && r.Airport0 == a.Index ? r.Schedule : 0) + (r.City1 == a.City && r.Airport1 == a.Index ? r.Schedule : 0));
		}

		/// <summary>
		/// Step 1: the company, its settings and the game's constants. clientTurn is -1 on a first download,
		/// else the client's turn, and the history columns it has not seen yet are sent.
		/// </summary>
		void UserData1(List<object> r, int clientTurn)
		{
			ResolveBids();
			int turn = Turn;
			r.AddRange(new object[] { Channel, TutorialDone, CompetitorDetailTurn == turn ? 1 : 0, UserIdNum, NewMail, NewPost, 1, turn, EndTurn, NextTurnOverTime, 0, Nickname, Cash, CompanyValue,
				Level, Credit, CompanyName, Country, Logo, MainCity, AllianceId, AutoChange ? 1 : 0, AutoChangePreviousLife, AutoChangeNewLife, AutoChangeNewSize });
			r.AddRange(Colors.Select(c => (object)((c >> 16) + (c >> 8 & 0xFF) * 256 + (c & 0xFF) * 65536)));
			// service level, invest service, salary basis, salary rate, employee rate, holding fuel, average fuel
			// price, fuel and maintenance savings, airport value, slot request max, order max, an unread int,
			// daily credit, quests, M&A target, promotion cards, card turn, bonus credit end turn
			r.AddRange(new object[] { 62.5f, InvestService, SalaryBasis, SalaryRate, EmployeeRate, HoldingFuel, AveFuelPrice, 0, 0, AirportValue, RequestSlotMax, OrderPlaneMax, 0, 0, PackedQuests, MnaUserIdx, PromotionCard, 0, 0 });
			r.Add(FuelPrices.Length);
			foreach (float fuel in FuelPrices)
				r.AddRange(new object[] { 250000, 41000, 900, 1.05f, fuel });
			int columns = Math.Max(0, Math.Min(60, clientTurn < 0 ? turn - StartTurn + HistoryTurns : turn - clientTurn));
			r.Add(columns);
			for (int row = 0; row < 28; row++)
				for (int c = 0; c < columns; c++)
					r.Add(row >= 4 && row <= 6 ? RankOf(row - 4) : History(row, turn - c));
			CabinSetData(r);   // cabin service sets: those not sent keep the client's defaults
			r.Add(Package);   // VIP grade: the store's package (Store.cs)
			r.AddRange(new object[] { 3600, 3000, 2400, 1800, 1200, 600 });
			r.AddRange(new object[] { 1800, 1500, 1200, 900, 600, 300 });
			// airport build turns, express credits, fuel tank/maintenance/lounge/competitor view credits,
			// branch opening cost, routes and name value it needs, investment and name value constants
			r.AddRange(new object[] { AirportBuildTurns, SlotExpressCredit[0], SlotExpressCredit[1], FuelTankCredit, MaintenanceCredit, LoungeCredit, 10,
				BranchOpenCost, RouteNumForBranchOpen, 10, InvestmentConst, 1.0f });
		}

		/// <summary>Step 2: the player's airports (slots, facilities) and city branches.</summary>
		void UserData2(List<object> r)
		{
			r.Add(UserAirports.Count);
			foreach (UserAirport a in UserAirports)
				r.AddRange(new object[] { a.City, a.Index, a.OwnedSlot, UsedSlot(a), a.RequestSlot, a.Counter, Usage(a, a.Counter, CounterFlights), a.Office, Usage(a, a.Office, OfficeFlights), a.Lounge,
					a.FuelTank, a.MntDepot, a.Warehouse, a.Hotel, a.TravelAgency, a.Limousine, 0, 0, 0, a.Promotion, a.PromotionStartTurn, a.RequestTime });
			r.Add(UserCities.Count);
			foreach (UserCity c in UserCities)
				r.AddRange(new object[] { c.City, c.Branch, c.NameValue, c.InvestLevel, 0, c.InvestCost });
		}

		/// <summary>Step 3: the fleet; the orders whose delivery time has come are delivered first.</summary>
		void UserData3(List<object> r)
		{
			DeliverDue();
			r.Add(Planes.Count);
			foreach (Plane p in Planes)
				r.AddRange(new object[] { p.Idx, p.Model, p.OrderStatus, p.Value, p.LifetimeLeft, p.Satisfaction, p.Engine, p.Coating, p.Speed, p.FlightRange, p.FuelEfficiency,
					p.Seats[0], p.Seats[1], p.Seats[2], p.Pitch[0], p.Pitch[1], p.Pitch[2], p.Classify[0], p.Classify[1], p.Classify[2], p.Route, p.SellPrice, p.DeliveryTime, p.RenovatedTurn });
		}

		/// <summary>Step 4: the routes, 80 fields each (83 with a code share).</summary>
		void UserData4(List<object> r)
		{
			r.Add(Routes.Count);
			foreach (Route x in Routes) {
				r.AddRange(new object[] { x.Idx, x.Classify, x.Cs });
				if (x.Cs > 0)
					r.AddRange(new object[] { x.CsUserIdx, x.CsRouteIdx, x.CsCompanyName });
				r.AddRange(new object[] { x.StopOver, x.City0, x.Airport0, x.City1, x.Airport1 });
				r.AddRange(x.Planes.Cast<object>());
				r.AddRange(x.Fares.Cast<object>());
				r.AddRange(new object[] { x.Schedule, x.CabinSet });
				r.AddRange(x.Fares.Cast<object>());
				r.AddRange(new object[] { x.Schedule, x.CabinSet, ServiceSatisfaction(x), 75 });
				// fare and additional income, personnel, depreciation, flight, slot, fuel, maintenance expenses: the fare
				// income is what leaves the route's profit
				int income = x.Profit * 3;
				int[] expenses = { income / 6, income / 8, income / 5, x.Schedule * 3, income / 6, income / 12 };
				r.AddRange(new object[] { x.Profit + expenses.Sum() - income / 20, income / 20 });
				r.AddRange(expenses.Cast<object>());
				object[] occupancy = { x.Occupancy, x.Fares[1] > 0 ? Math.Max(0, x.Occupancy - 15) : 0, x.Fares[2] > 0 ? Math.Max(0, x.Occupancy - 25) : 0 };
				r.AddRange(occupancy);
				r.AddRange(occupancy);
				r.AddRange(Enumerable.Repeat((object)x.Occupancy, 13));
				r.AddRange(Enumerable.Repeat((object)x.Passengers, 13));
				r.AddRange(Enumerable.Repeat((object)x.Profit, 13));
				r.AddRange(new object[] { x.StartTurn, x.Favorite });
			}
		}

		/// <summary>Step 5: the time, every city's prices and rates (only the hubs' cities exist, each a hub), news, notices and alarms; the alliances; an M&amp;A bid result once the bidding has ended.</summary>
		void UserData5(List<object> r)
		{
			r.Add(Now);
			for (int i = 0; i < CityNum; i++)
				r.AddRange(HasHub(i) ? new object[] { SubBusinessPrice[0], SubBusinessPrice[2], SubBusinessPrice[1] } : new object[] { 0, 0, 0 });
			for (int i = 0; i < CityNum; i++)
				r.AddRange(HasHub(i) ? new object[] { 1, 1, BusinessRate, TourismRate, 1.0f } : new object[] { 0, 0, 0f, 0f, 0f });
			NewsAndAlarms(r);
			AllianceData(r);
			AddBidResult(r);
		}

		bool HasHub(int city)
		{
			return Airports.Any(a => a.City == city);
		}

		/// <summary>Step 6: every airport, the plane models, the three rankings, other companies' colours, used planes.</summary>
		void UserData6(List<object> r)
		{
			r.Add(Airports.Count);
			foreach (Airport a in Airports) {
				bool owned = a.Own > 0 || a.Index > 0;
				r.AddRange(new object[] { a.City, a.Index, a.Own });
				if (owned)
					r.AddRange(new object[] { OwnerName(a.Own), a.Name, a.Code, 0 });
				int used = AirportUsed(a);
				r.AddRange(new object[] { 0, a.Level, a.Runways, a.TotalSlot, used, a.Passengers, a.CargoTon, Routes.Count(x => x.City0 == a.City || x.City1 == a.City) });
				// slot, landing, office, counter, lounge, fuel tank, maintenance depot, warehouse costs
				r.AddRange(new object[] { a.SlotCost, a.LandingCost, OfficeCost, CounterCost, LoungeCost, FuelTankCost, MntDepotCost, WarehouseCost });
				if (!owned)
					continue;
				r.Add(a.Own == UserIdNum ? a.BuildEndTurn : 0);
				if (a.Own == UserIdNum)
					r.AddRange(new object[] { a.SlotCostNext, a.OfficeCostNext, a.CounterCostNext, a.LoungeCostNext, a.WarehouseCostNext, used * a.SlotCost, 400, 250, 120, 0, 0, 0, 900 });
				else
					r.Add(0);
			}
			r.Add(Models.Count);
			foreach (Model m in Models)
				r.AddRange(new object[] { m.Idx, m.TimeTest, m.TimeProduction, m.TimeProdEnd, m.Price, 1, m.MaxPayload, m.FlightRange, m.Speed, m.FuelEfficiency, m.Preference });
			Ranks(r);
			r.AddRange(Enumerable.Repeat((object)0xFFFFFF, 19 * 8));
			r.Add(Listings().Count());
		}

		/// <summary>Step 7: for each city pair with routes (the player's or another company's), the companies and schedules (passenger, cargo).</summary>
		void UserData7(List<object> r)
		{
			var pairs = Routes.Concat(Companies.SelectMany(c => c.Routes)).GroupBy(x => (Math.Min(x.City0, x.City1), Math.Max(x.City0, x.City1))).ToList();
			r.Add(pairs.Count);
			foreach (var p in pairs) {
				r.AddRange(new object[] { p.Key.Item1, p.Key.Item2 });
				for (int c = 0; c < 2; c++)
					r.AddRange(new object[] { p.Count(x => x.Classify == c), p.Where(x => x.Classify == c).Sum(x => x.Schedule) });
			}
		}
	}
}
