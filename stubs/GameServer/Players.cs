// Stand-in for the game server (the real one is not here): the endpoints of new players, channels, company and main-hub registration, Google Play links, withdrawal.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	/// <summary>A channel (game world) a player may join; a star channel takes only players with 10 or more stars. Each plays at the world's turn.</summary>
	public class GameChannel
	{
		public int Idx;
		public bool Star;
	}

	public partial class World
	{
		/// <summary>The Google Play id linked to this player ("" for none), and the stars the player has earned.</summary>
		public string SocialId = "";
		public int Star = 0;

		/// <summary>
		/// The other accounts of the server. Each is a World that only holds that player's own fields (CopyPlayer); the
		/// world's own fields hold the current player's, and a login or request with another account's id switches them over.
		/// </summary>
		public List<World> Accounts = new List<World>();

		/// <summary>The seeded company this account runs (Red Crane Air for its owner), else null. While the account plays, the
		/// company is out of Companies and the world's fields hold its figures; they go back to it when another account plays.</summary>
		public Company Own;

		/// <summary>The seeded channel, where the other companies (Companies) play.</summary>
		const int SeededChannel = 1;

		public List<GameChannel> Channels = new List<GameChannel> {
			new GameChannel { Idx = 1 },
			new GameChannel { Idx = 2 },
			new GameChannel { Idx = 3, Star = true },
		};

		/// <summary>The seeded world; Red Crane Air's owner is its second account.</summary>
		public World()
		{
			Accounts.Add(new World(Companies[0], "secret0002"));
		}

		/// <summary>An account with a new player's own fresh values; with a seeded company, that company's owner in the seeded channel.</summary>
		World(Company own, string password)
		{
			Password = password;
			LeaveChannel();
			if (own == null)
				return;
			Own = own;
			Channel = SeededChannel;
			UserCities.Add(new UserCity { City = own.MainCity, Branch = 1 });
			TakeOver(own);
		}

		/// <summary>The current player and the other accounts.</summary>
		public IEnumerable<World> Players { get { return Accounts.Prepend(this); } }

		static readonly Random random = new Random();

		/// <summary>Answers this area's endpoints; null for any other.</summary>
		string AnswerPlayers(string endpoint, string[] f)
		{
			World player;
			switch (endpoint) {
			case "login/register_user.php":
				// nickname` social id ("" for none)
				if (Players.Any(p => p.Nickname == f[0]) || Companies.Any(c => c.Nickname == f[0]))
					return "existing_nickname";
				player = new World(null, new string(Enumerable.Range(0, 10).Select(i => (char)('a' + random.Next(26))).ToArray()));
				player.UserId = "user" + random.Next(1000000).ToString("D6");
				player.Nickname = f[0];
				player.UserIdNum = Players.Select(p => p.UserIdNum).Concat(Companies.Select(c => c.UserIdNum)).Max() + 1;
				player.SocialId = f.Length > 1 ? f[1] : "";
				Accounts.Add(player);
				return Reply(player.UserId, player.Password, "register_user_ok");
			case "initial_set/channel_info.php":
			case "initial_set/channel_info_all.php":
				if (!Auth(f, 0))
					return "userinfo_mismatch";
				var r = new List<object> { Channels.Count };
				foreach (GameChannel c in Channels)
					r.AddRange(new object[] { c.Idx, Players.Count(p => p.Channel == c.Idx && !Companies.Contains(p.Own)) + (c.Idx == SeededChannel ? Companies.Count : 0), Turn, c.Star ? 1 : 0 });
				r.Add(Star);
				r.Add("get_channel_info_ok");
				return Reply(r.ToArray());
			case "initial_set/select_channel_1.php":
				// rid` channel` uid` pw
				if (!Auth(f, 2))
					return "userinfo_mismatch";
				GameChannel chosen = Channels.Find(c => c.Idx.ToString() == f[1]);
				if (chosen == null || chosen.Star && Star < 10)
					return "not_allowed_channel";
				Channel = chosen.Idx;
				return "channel_sel_ok";
			case "initial_set/register_company.php":
				// company name` country` logo` uid` pw
				if (!Auth(f, 3))
					return "userinfo_mismatch";
				if (Players.Any(p => p.CompanyName == f[0]) || Companies.Any(c => c.CompanyName == f[0]))
					return "existing_company_name";
				CompanyName = f[0];
				Country = int.Parse(f[1]);
				Logo = int.Parse(f[2]);
				TutorialDone = 0;
				return "register_company_ok";
			case "initial_set/select_main_hub.php":
				// rid` city` uid` pw: the new company gets its starting cash and a first airport at its hub
				if (!Auth(f, 2))
					return "userinfo_mismatch";
				int city = int.Parse(f[1]);
				if (CompanyName.Length == 0 || MainCity >= 0 || city < 0 || city >= CityNum)
					return "not_allowed_hub";
				MainCity = city;
				Cash = 30000000;
				if (!HasHub(city))
					Airports.Add(new Airport { City = city, Index = 0, Level = 4, Runways = 2, TotalSlot = 800, Passengers = 20000, CargoTon = 500, SlotCost = 30, LandingCost = 10 });
				UserAirports.Add(new UserAirport { City = city, Index = 0, OwnedSlot = 10, Counter = 1, Office = 1 });
				UserCities.Add(new UserCity { City = city, Branch = 1 });
				return "select_main_hub_ok";
			case "account/check_account.php":
				// 1` social id` uid` pw
				player = Players.FirstOrDefault(p => p.SocialId == f[1]);
				if (player != null)
					return player.UserId == f[2] && player.Password == f[3] ? "check_account_ok" : Reply(player.CompanyName.Length > 0 ? player.CompanyName : player.Nickname, "exist_social_id");
				return FindPlayer(f[2], f[3]) != null ? "empty_social" : "no_userid";
			case "account/copy_social_account.php":
				// 1` social id` uid` pw: this device takes over the linked account, which its password now opens
				player = Players.FirstOrDefault(p => p.SocialId == f[1]);
				if (player == null)
					return "empty_social";
				player.Password = f[3];
				return Reply(player.UserId, "copy_account_ok");
			case "account/register_social.php":
				// 1` social id` flag (1: move the link from the account that holds it)` uid` pw
				player = FindPlayer(f[3], f[4]);
				if (player == null)
					return "userinfo_mismatch";
				World holder = Players.FirstOrDefault(p => p.SocialId == f[1]);
				if (holder != null && holder != player && f[2] != "1")
					return "exist_social_id";
				if (holder != null)
					holder.SocialId = "";
				player.SocialId = f[1];
				return "register_social_ok";
			case "change_user_info/remove_userinfo_in_channel.php":
				// a fixed word` uid` pw
				if (!Auth(f, 1))
					return "userinfo_mismatch";
				LeaveChannel();
				return "remove_ok";
			}
			return null;
		}

		World FindPlayer(string id, string pw)
		{
			return Players.FirstOrDefault(p => p.UserId == id && p.Password == pw);
		}

		/// <summary>Takes the player out of its channel with no company left: the next login answers login_ok.</summary>
		void LeaveChannel()
		{
			Channel = PreChannel = 0;
			CompanyName = "";
			AllianceId = 0;
			MainCity = -1;
			Country = Logo = 0;
			Level = 1;
			Cash = AirportValue = 0;
			Planes = new List<Plane>();
			Routes = new List<Route>();
			UserAirports = new List<UserAirport>();
			UserCities = new List<UserCity>();
			HoldingFuel = AveFuelPrice = 0;
			QuestComplete = new int[10];
			MnaUserIdx = BidIdx = PromotionCard = 0;
			BidPrice = 0;
			BidResult = null;
			CabinSets = new SortedDictionary<int, CabinSet>();
			Own = null;
		}

		/// <summary>Makes the account with this id and password the current player (true), keeping the one before in Accounts.</summary>
		public bool SwitchPlayer(string id, string pw)
		{
			World player = Accounts.Find(p => p.UserId == id && p.Password == pw);
			if (player == null)
				return false;
			Accounts.Remove(player);
			Accounts.Add((World)MemberwiseClone());
			if (Own != null)
				HandBack(Own);
			CopyPlayer(player);
			if (Own != null)
				TakeOver(Own);
			return true;
		}

		/// <summary>The seeded company's figures and what it owns become the player's, and it leaves Companies.</summary>
		void TakeOver(Company c)
		{
			Companies.Remove(c);
			(UserIdNum, UserId, Nickname, CompanyName, Country, Logo, MainCity) = (c.UserIdNum, c.UserId, c.Nickname, c.CompanyName, c.Country, c.Logo, c.MainCity);
			(Level, Cash, AirportValue, AllianceId, Colors, Planes, Routes, UserAirports, Star) = (c.Level, c.Cash, 0, c.AllianceId, c.Colors, c.Planes, c.Routes, c.UserAirports, c.Star);
		}

		/// <summary>The player's figures go back to its seeded company, which is listed in Companies again.</summary>
		void HandBack(Company c)
		{
			(c.Level, c.Cash, c.AllianceId, c.Planes, c.Routes, c.UserAirports, c.LoginTime) = (Level, Cash, AllianceId, Planes, Routes, UserAirports, LoginTime);
			Companies.Insert(Companies.Count(x => x.UserIdNum < c.UserIdNum), c);
		}

		/// <summary>Takes over a player's own fields: the account, the company, what it owns and its settings.</summary>
		public void CopyPlayer(World p)
		{
			UserId = p.UserId; Password = p.Password; Nickname = p.Nickname; SocialId = p.SocialId; Star = p.Star;
			UserIdNum = p.UserIdNum; Channel = p.Channel; PreChannel = p.PreChannel;
			CompanyName = p.CompanyName; MainCity = p.MainCity; Country = p.Country; Logo = p.Logo; Level = p.Level; Credit = p.Credit;
			Cash = p.Cash; AirportValue = p.AirportValue; Planes = p.Planes; Routes = p.Routes; UserAirports = p.UserAirports; UserCities = p.UserCities;
			TutorialDone = p.TutorialDone; AllianceId = p.AllianceId; Own = p.Own; Colors = p.Colors; CabinSets = p.CabinSets;
			SalaryBasis = p.SalaryBasis; SalaryRate = p.SalaryRate; EmployeeRate = p.EmployeeRate; InvestService = p.InvestService;
			HoldingFuel = p.HoldingFuel; AveFuelPrice = p.AveFuelPrice; QuestComplete = p.QuestComplete; PromotionCard = p.PromotionCard;
			MnaUserIdx = p.MnaUserIdx; BidIdx = p.BidIdx; BidPrice = p.BidPrice; BidResult = p.BidResult;
			AutoChange = p.AutoChange; AutoChangePreviousLife = p.AutoChangePreviousLife; AutoChangeNewLife = p.AutoChangeNewLife; AutoChangeNewSize = p.AutoChangeNewSize;
			OrderPlaneMax = p.OrderPlaneMax; RequestSlotMax = p.RequestSlotMax; Package = p.Package; InAppSum = p.InAppSum; Exchanged = p.Exchanged; ExchangeTurn = p.ExchangeTurn;
			LoginTime = p.LoginTime; CompetitorDetailTurn = p.CompetitorDetailTurn;
		}
	}
}
