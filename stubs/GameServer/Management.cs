// Stand-in for the game server (the real one is not here): the endpoints of company management: salaries, service investment, fuel, quests, M&A bids, reports.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class World
	{
		/// <summary>Staff settings (0 to 4 each) and the salary rate staff are content with.</summary>
		public int SalaryBasis = 2, SalaryRate = 2, EmployeeRate = 2;
		/// <summary>Customer service investment level, 0 to 7.</summary>
		public int InvestService = 2;
		/// <summary>Fuel in the tanks (Mℓ) and its average purchase price (K$ a Mℓ).</summary>
		public float HoldingFuel = 40f;
		public int AveFuelPrice = 450;
		/// <summary>Levels claimed of each quest (routes, passengers, cargo; ten places as load step 1 packs them).</summary>
		public int[] QuestComplete = new int[10];
		/// <summary>The company the player has bought at auction (0 = none).</summary>
		public int MnaUserIdx;
		/// <summary>The company up for M&A bidding (its UserIdNum), the lowest bid and the turn the bidding ends (0 = none listed).</summary>
		public int MnaCompany = 2, MnaBidEndTurn = 603;
		public long MnaMinBid = 20000000;
		/// <summary>The player's bid on it (0 = none), and the result load step 5 sends once the bidding has ended (each account its own).</summary>
		public int BidIdx;
		public long BidPrice;
		public object[] BidResult;
		int lastBidIdx;

		/// <summary>Turns of report history before StartTurn; later turns repeat the StartTurn figures (no economy).</summary>
		public const int HistoryTurns = 6;
		/// <summary>Monthly figures at StartTurn by UserHistory row (ReportVC): 1 passengers, 2 cargo, 4-6 traffic, 7-10 income, 11-24 expenses (16 advertisement), 25-26 plane purchase and sales.</summary>
		static readonly int[] HistoryBase = { 0, 54000, 0, 0, 9500, 0, 0, 11700, 0, 800, 0, 300, 2600, 2100, 1400, 650, 1200, 900, 400, 250, 700, 300, 0, 180, 1500, 0, 0, 0 };

		static readonly int[,] QuestGoal = { { 5, 10, 30, 70, 120 }, { 50000, 100000, 150000, 250000, 500000 }, { 5000, 10000, 15000, 25000, 50000 } };
		/// <summary>Quest rewards as QuestVC shows them: credits where QuestCredit is set, else cash (K$).</summary>
		static readonly int[,] QuestReward = { { 10, 100000, 20, 30, 50 }, { 100000, 100000, 100000, 150000, 200000 }, { 40000, 40000, 40000, 60000, 80000 } };
		static readonly bool[,] QuestCredit = { { true, false, true, true, true }, { false, false, false, false, false }, { false, false, false, false, false } };

		/// <summary>One figure of the report history for a turn (0 before the history starts).</summary>
		int History(int row, int turn)
		{
			int age = Math.Max(0, StartTurn - turn);
			if (age >= HistoryTurns) return 0;
			if (row == 0) return (int)(CompanyValue / 1000000) - age;
			return HistoryBase[row] * (100 - 4 * age) / 100;
		}

		long PackedQuests { get { return QuestComplete.Aggregate(0L, (n, d) => n * 10 + d); } }

		int FuelTanks { get { return UserAirports.Sum(a => a.FuelTank); } }

		/// <summary>Fuel's trade price a Mℓ, as FuelTradeVC works it out from the latest price.</summary>
		float FuelTradePrice { get { return FuelPrices[0] * 0.75f; } }

		Company MnaListed { get { return MnaBidEndTurn > 0 ? Companies.FirstOrDefault(c => c.UserIdNum == MnaCompany) : null; } }

		/// <summary>Once the bidding has ended: of the accounts' bids (each at or over the minimum), the highest wins.</summary>
		void ResolveBids()
		{
			Company c = MnaListed;
			if (c == null || Turn < MnaBidEndTurn) return;
			List<World> bidders = Players.Where(p => p.BidIdx > 0).OrderByDescending(p => p.BidPrice).ToList();
			foreach (World p in bidders) {
				p.BidResult = new object[] { p.BidIdx, c.CompanyName, p.BidPrice, p == bidders[0] ? 1 : 2, bidders.Count, bidders[0].CompanyName, bidders[0].BidPrice };
				p.BidIdx = 0;
			}
			if (bidders.Count > 0) {
				bidders[0].Cash -= bidders[0].BidPrice;
				bidders[0].MnaUserIdx = c.UserIdNum;
			}
			MnaBidEndTurn = 0;
		}

		/// <summary>Load step 5's last part: the bid result, sent once.</summary>
		void AddBidResult(List<object> r)
		{
			r.AddRange(BidResult ?? new object[] { 0 });
			BidResult = null;
		}

		/// <summary>Answers this area's endpoints; null for any other.</summary>
		string AnswerManagement(string endpoint, string[] f)
		{
			switch (endpoint) {
			case "invest/change_human.php": {
				if (!Auth(f, 2)) return "userinfo_mismatch";
				int salary = int.Parse(f[0]), employee = int.Parse(f[1]);
				if (salary < 0 || salary > 4 || employee < 0 || employee > 4) return "invalid_rate";
				SalaryRate = salary;
				EmployeeRate = employee;
				return "change_human_ok";
			}
			case "invest/change_service_invest.php": {
				if (!Auth(f, 1)) return "userinfo_mismatch";
				int level = int.Parse(f[0]);
				if (level < 0 || level > 7) return "invalid_level";
				InvestService = level;
				return "change_service_invest_ok";
			}
			case "invest/trade_fuel.php": {
				if (!Auth(f, 3)) return "userinfo_mismatch";
				long amount = long.Parse(f[1]);
				if (amount <= 0) return "invalid_amount";
				if (f[2] == "1") {
					long cost = (int)(amount * FuelTradePrice + 0.5f);
					if (cost > Cash) return "lack_of_cash";
					if (HoldingFuel + amount > FuelTanks * 80) return "lack_of_storage";
					AveFuelPrice = (int)((HoldingFuel * AveFuelPrice + amount * FuelPrices[0] * 0.75f + 0.5f) / (HoldingFuel + amount));
					HoldingFuel += amount;
					Cash -= cost;
				} else {
					if (amount > HoldingFuel) return "lack_of_fuel";
					HoldingFuel -= amount;
					Cash += (int)(amount * FuelPrices[0] * 0.75f * 0.98f + 0.5f);
				}
				return "trade_fuel_ok";
			}
			case "info/complete_quest.php": {
				if (!Auth(f, 2)) return "userinfo_mismatch";
				int quest = int.Parse(f[0]), level = int.Parse(f[1]) - 1;
				if (quest < 0 || quest > 2 || level < 0 || level > 4 || level != QuestComplete[quest]) return "invalid_quest";
				// The route quest counts the routes the company flies or shares out (code-share kinds 0, 3 and 4), as Quest does.
				int done = quest == 0 ? Routes.Count(r => r.Cs == 0 || r.Cs == 3 || r.Cs == 4) : History(quest, Turn);
				if (done < QuestGoal[quest, level]) return "not_enough_value";
				if (QuestCredit[quest, level]) Credit += QuestReward[quest, level];
				else Cash += QuestReward[quest, level];
				QuestComplete[quest] = level + 1;
				return Reply(Cash, CompanyValue, Credit, "complete_quest_ok");
			}
			case "mna/get_mna_list.php": {
				if (!Auth(f, 0)) return "userinfo_mismatch";
				ResolveBids();
				Company c = MnaListed;
				var r = new List<object> { c == null ? 0 : 1 };
				if (c != null)
					r.AddRange(new object[] { c.UserIdNum, c.CompanyName, c.Logo, c.Planes.Count(p => p.Seats.Sum() > 0), c.Planes.Count(p => p.Seats.Sum() == 0),
						c.Routes.Count(x => x.Classify == 0), c.Routes.Count(x => x.Classify == 1), c.Routes.Where(x => x.Classify == 0).Sum(x => x.Passengers),
						c.Routes.Where(x => x.Classify == 1).Sum(x => x.Passengers), c.CompanyValue, c.Routes.Sum(x => x.Profit), MnaMinBid, MnaBidEndTurn, BidIdx > 0 ? 1 : 0 });
				r.Add(BidIdx);
				if (BidIdx > 0)
					r.AddRange(new object[] { MnaCompany, BidPrice });
				r.Add("get_mna_list_ok");
				return Reply(r.ToArray());
			}
			case "mna/bid_company.php":
			case "mna/change_bid_price.php": {
				if (!Auth(f, 3)) return "userinfo_mismatch";
				bool change = endpoint == "mna/change_bid_price.php";
				long price = long.Parse(f[2]);
				if (MnaListed == null || int.Parse(f[1]) != MnaCompany || Turn >= MnaBidEndTurn) return "bid_closed";
				if (change != BidIdx > 0) return change ? "no_bid" : "bid_already";
				if (price < MnaMinBid) return "under_min_bid";
				if (price > Cash) return "lack_of_cash";
				BidPrice = price;
				if (change) return "change_bid_price_ok";
				BidIdx = ++lastBidIdx;
				return Reply(BidIdx, "bid_company_ok");
			}
			case "mna/cancel_bid.php":
				if (!Auth(f, 2)) return "userinfo_mismatch";
				if (BidIdx == 0 || int.Parse(f[1]) != MnaCompany) return "no_bid";
				BidIdx = 0;
				BidPrice = 0;
				return "cancel_bid_ok";
			}
			return null;
		}
	}
}
