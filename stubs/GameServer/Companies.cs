// Stand-in for the game server (the real one is not here): the endpoints of other companies, rankings, alarms, mail, news, the tutorial.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	/// <summary>A rival's looks and figures that the rival view (get_other_company_data) carries, and the stars its owner has earned.</summary>
	public partial class Company
	{
		public int[] Colors = { 0xFFFFFF, 0x2850C8, 0x2850C8, 0xFFFFFF, 0x303030, 0x2850C8, 0xFFFFFF, 0x808080 };
		public float ServiceLevel = 58.0f;
		public int Star;
	}

	/// <summary>A mail in a mailbox: To is the receiver's nickname.</summary>
	public class Mail
	{
		public int Idx, Type;
		public string To, From, Text;
		public long Time;
		public bool Read;
	}

	/// <summary>An alarm (load step 5) of the given turns ago, with its message kind and three arguments.</summary>
	public class Alarm
	{
		public int Idx, MsgIndex, Age;
		public int[] Args;
	}

	/// <summary>A news record (load step 5) of the given turns ago; Age 0 is news of this turn.</summary>
	public class NewsItem
	{
		public int MsgIndex, Age;
		public int[] Args;
		public string ArgStr;
	}

	/// <summary>An operator notice (load step 5).</summary>
	public class Announcement
	{
		public string Title, Content;
		public long Time;
	}

	/// <summary>One of the player's finished games (get_finish_history).</summary>
	public class FinishRecord
	{
		public int Channel, Rank, Planes, Routes, Point;
		public string CompanyName;
		public long Value, Date;
	}

	public partial class World
	{
		/// <summary>The credit a paid look at a rival's lists costs, as load step 1 sends it (OtherCompanyViewCredit).</summary>
		public const int OtherCompanyViewCredit = 10;
		/// <summary>The turn the player last paid for that look; load step 1 allows it for the rest of that turn.</summary>
		public int CompetitorDetailTurn;

		/// <summary>0 while the player has not finished the tutorial (load step 1).</summary>
		public int TutorialDone = 1;

		public List<Mail> Mails = new List<Mail> {
			new Mail { Idx = 1, To = "Tester", From = "Rival", Type = 0, Text = "Welcome to the Seoul - Tokyo market.", Time = Packed(DateTime.UtcNow) },
		};
		public List<Alarm> Alarms = new List<Alarm> {
			new Alarm { Idx = 11, MsgIndex = 7, Args = new[] { 0, 0, 0 }, Age = 1 },
			new Alarm { Idx = 12, MsgIndex = 2, Args = new[] { 0, 0, 0 }, Age = 2 },
			new Alarm { Idx = 13, MsgIndex = 12, Args = new[] { 0, 0, 0 }, Age = 3 },
			new Alarm { Idx = 14, MsgIndex = 10, Args = new[] { 0, 0, 0 }, Age = 4 },
		};
		public List<NewsItem> News = new List<NewsItem> {
			new NewsItem { MsgIndex = 3, Args = new[] { 1, 0, 0 }, ArgStr = "Red Crane Air", Age = 0 },
			new NewsItem { MsgIndex = 1, Args = new[] { 0, 1, 0 }, ArgStr = "Blue Sky Air", Age = 1 },
		};
		public List<Announcement> Announcements = new List<Announcement> {
			new Announcement { Title = "Maintenance", Content = "The server will be down for an hour next week.", Time = Packed(DateTime.UtcNow) },
			new Announcement { Title = "Welcome", Content = "Channel 1 is open.", Time = Packed(DateTime.UtcNow.AddDays(-3)) },
		};
		public List<FinishRecord> FinishHistory = new List<FinishRecord> {
			new FinishRecord { Channel = 3, CompanyName = "Blue Sky Air", Rank = 4, Value = 812000000, Planes = 38, Routes = 21, Point = 6, Date = 20261020120000 },
		};

		/// <summary>Answers this area's endpoints; null for any other.</summary>
		string AnswerCompanies(string endpoint, string[] f)
		{
			switch (endpoint) {
			case "info/get_other_company_data.php":
				if (!Auth(f, 1))
					return "userinfo_mismatch";
				// Another account of the channel is shown from its own company.
				Company c = Companies.Find(x => x.CompanyName == f[0]) ?? Others().Where(p => p.CompanyName == f[0]).Select(p => new Company { UserIdNum = p.UserIdNum,
					CompanyName = p.CompanyName, Level = p.Level, Logo = p.Logo, MainCity = p.MainCity, Cash = p.Cash, Planes = p.Planes, Routes = p.Routes,
					UserAirports = p.UserAirports }).FirstOrDefault();
				return c == null ? "no_company" : Reply(OtherCompanyData(c).ToArray());
			case "info/allow_competitor_detail.php":
				if (!Auth(f, 0))
					return "userinfo_mismatch";
				if (Credit < OtherCompanyViewCredit)
					return "lack_of_credit";
				Credit -= OtherCompanyViewCredit;
				CompetitorDetailTurn = Turn;
				return Reply(OtherCompanyViewCredit, "allow_competitor_detail_ok");
			case "info/get_finish_history.php":
				if (!Auth(f, 0))
					return "userinfo_mismatch";
				var h = new List<object> { FinishHistory.Count };
				foreach (FinishRecord x in FinishHistory)
					h.AddRange(new object[] { x.Channel, x.CompanyName, x.Rank, x.Value, x.Planes, x.Routes, x.Point, x.Date });
				h.Add("get_finish_history_ok");
				return Reply(h.ToArray());
			case "info/get_other_rank_history.php":
				if (!Auth(f, 2))
					return "userinfo_mismatch";
				int at = Rankers(int.Parse(f[1])).FindIndex(x => x.Nick == f[0]);
				if (at < 0)
					return "no_userid";
				// No past turns are kept: each of the 60 months carries today's rank.
				return Reply(Enumerable.Repeat((object)(at + 1), 60).Append("get_other_rank_history_ok").ToArray());
			case "info/remove_alarm.php":
				if (!Auth(f, 1))
					return "userinfo_mismatch";
				int idx = int.Parse(f[0]);
				Alarms.RemoveAll(a => idx == -1 || a.Idx == idx);
				return "remove_alarm_ok";
			case "message/get_message_list.php":
				if (!Auth(f, 0))
					return "userinfo_mismatch";
				var m = new List<object>();
				List<Mail> box = Mails.Where(x => x.To == Nickname).OrderByDescending(x => x.Idx).ToList();
				m.Add(box.Count);
				foreach (Mail x in box) {
					m.AddRange(new object[] { x.Idx, x.From, x.Type, x.Text, x.Time });
					x.Read = true;
				}
				m.Add("get_message_list_ok");
				return Reply(m.ToArray());
			case "message/send_message.php":
				if (!Auth(f, 3))
					return "userinfo_mismatch";
				// "admin" is the operator, whom the rival view's mail button writes to.
				if (f[0] != "admin" && !Players.Any(p => p.Nickname == f[0]) && !Companies.Any(x => x.Nickname == f[0]))
					return "no_userid";
				Mails.Add(new Mail { Idx = Mails.Count == 0 ? 1 : Mails.Max(x => x.Idx) + 1, To = f[0], From = Nickname, Type = int.Parse(f[1]), Text = f[2], Time = Now });
				return "send_message_ok";
			case "initial_set/complete_tutorial.php":
				if (!Auth(f, 0))
					return "userinfo_mismatch";
				TutorialDone = 1;
				return "complete_tutorial_ok";
			}
			return null;
		}

		/// <summary>1 while the player has mail not yet listed (load step 1, check_message).</summary>
		int NewMail { get { return Mails.Any(x => x.To == Nickname && !x.Read) ? 1 : 0; } }

		/// <summary>A company of the channel as the rankings list it.</summary>
		class Ranker
		{
			public int IdNum, Routes, Planes, Country, Logo, Alliance, Star;
			public string Name, Nick;
			public long[] Values;
		}

		/// <summary>The player, the other accounts of the channel and the other companies, best first in a rank category (0 value, 1 passengers, 2 assets).</summary>
		List<Ranker> Rankers(int category)
		{
			var all = Others().Prepend(this).Select(p => new Ranker { IdNum = p.UserIdNum, Name = p.CompanyName, Nick = p.Nickname, Routes = p.Routes.Count, Planes = p.Planes.Count,
				Country = p.Country, Logo = p.Logo, Alliance = Math.Max(p.AllianceId, 0), Star = p.Star, Values = new[] { p.CompanyValue, p.Routes.Sum(x => (long)x.Passengers), p.CompanyValue + p.Cash } }).ToList();
			foreach (Company c in Companies)
				all.Add(new Ranker { IdNum = c.UserIdNum, Name = c.CompanyName, Nick = c.Nickname, Routes = c.Routes.Count, Planes = c.Planes.Count, Country = c.Country, Logo = c.Logo,
					Alliance = Math.Max(c.AllianceId, 0), Star = c.Star, Values = new[] { c.CompanyValue, c.Routes.Sum(x => (long)x.Passengers), c.CompanyValue + c.Cash } });
			return all.OrderByDescending(x => x.Values[category]).ToList();
		}

		/// <summary>The player's rank in a category, for the history rows 4 to 6 of load step 1.</summary>
		int RankOf(int category)
		{
			return Rankers(category).FindIndex(x => x.IdNum == UserIdNum) + 1;
		}

		/// <summary>Load step 6's three rankings.</summary>
		void Ranks(List<object> r)
		{
			for (int i = 0; i < 3; i++) {
				List<Ranker> list = Rankers(i);
				r.Add(list.Count);
				for (int n = 0; n < list.Count; n++) {
					Ranker x = list[n];
					r.AddRange(new object[] { x.IdNum, n + 1, x.Name, x.Nick, x.Routes, x.Planes, x.Country, x.Logo, x.Alliance, x.Star, x.Values[i], n + 1 });
				}
			}
		}

		/// <summary>Load step 5's news, notices and alarms, newest first.</summary>
		void NewsAndAlarms(List<object> r)
		{
			int turn = Turn;
			r.Add(News.Count);
			foreach (NewsItem n in News)
				r.AddRange(new object[] { n.MsgIndex, n.Args[0], n.Args[1], n.Args[2], n.ArgStr, turn - n.Age });
			r.Add(Announcements.Count);
			foreach (Announcement a in Announcements.OrderByDescending(x => x.Time))
				r.AddRange(new object[] { a.Title, a.Content, a.Time });
			r.Add(Alarms.Count);
			foreach (Alarm a in Alarms.OrderBy(x => x.Age))
				r.AddRange(new object[] { a.Idx, a.MsgIndex, a.Args[0], a.Args[1], a.Args[2], turn - a.Age });
		}

		/// <summary>The rival view's reply: the company, its routes (77 fields), planes (21), promotions, branches and history.</summary>
		List<object> OtherCompanyData(Company c)
		{
			var r = new List<object> { c.UserIdNum, c.CompanyValue, c.Level, Rankers(0).FindIndex(x => x.IdNum == c.UserIdNum) + 1, c.Logo, c.MainCity };
			r.AddRange(c.Colors.Select(k => (object)((k >> 16) + (k >> 8 & 0xFF) * 256 + (k & 0xFF) * 65536)));
			int passengers = c.Routes.Sum(x => x.Passengers);
			r.AddRange(new object[] { c.ServiceLevel, c.Routes.Count, passengers, 0 });
			r.Add(c.Routes.Count);
			foreach (Route x in c.Routes) {
				r.AddRange(new object[] { x.Idx, x.Classify, x.Cs, x.StopOver, x.City0, x.Airport0, x.City1, x.Airport1 });
				r.AddRange(x.Planes.Cast<object>());
				r.AddRange(x.Fares.Cast<object>());
				r.AddRange(new object[] { x.Schedule, 0 });
				r.AddRange(x.Fares.Cast<object>());
				r.AddRange(new object[] { x.Schedule, 0, 72 });
				int income = x.Profit * 3;
				r.AddRange(new object[] { income, income / 20, income / 6, income / 8, income / 5, x.Schedule * 3, income / 6, income / 12 });
				r.AddRange(Enumerable.Repeat((object)x.Occupancy, 6));
				r.AddRange(Enumerable.Repeat((object)x.Occupancy, 13));
				r.AddRange(Enumerable.Repeat((object)x.Passengers, 13));
				r.AddRange(Enumerable.Repeat((object)x.Profit, 13));
			}
			r.Add(c.Planes.Count);
			foreach (Plane p in c.Planes)
				r.AddRange(new object[] { p.Idx, p.Model, 0, p.Value, p.LifetimeLeft, p.Satisfaction, 0, 0, p.Speed, p.FlightRange, p.FuelEfficiency,
					p.Seats[0], p.Seats[1], p.Seats[2], p.Pitch[0], p.Pitch[1], p.Pitch[2], 0, 0, 0, p.Route });
			// The cities it promotes, with the promotion's kind.
			var promoted = c.UserAirports.Where(a => a.Promotion > 0).GroupBy(a => a.City).ToList();
			r.Add(promoted.Count);
			foreach (var p in promoted)
				r.AddRange(new object[] { p.Key, p.First().Promotion });
			r.Add(c.UserAirports.Count);
			foreach (UserAirport a in c.UserAirports)
				r.AddRange(new object[] { a.City, 1, 10.0f });
			r.AddRange(new object[] { 2, 0, c.CompanyValue / 1000000, c.CompanyValue / 1000000, 1, passengers, passengers });
			r.Add("get_other_company_data_ok");
			return r;
		}
	}
}
