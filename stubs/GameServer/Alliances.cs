// Stand-in for the game server (the real one is not here): the endpoints of alliances: the list, founding, joining, running an alliance, its notice and its board.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	/// <summary>Membership of a company: the alliance's idx, its negative while the application waits, 0 for none; and its last login (packed time).</summary>
	public partial class Company
	{
		public int AllianceId;
		public long LoginTime;
	}

	/// <summary>An alliance of the channel; its members are the companies (and the player) whose alliance id is its idx.</summary>
	public class Alliance
	{
		public int Idx, Logo, MasterId, SubMasterId, SubMasterAuth, Language, Option0, OptionTurn;
		public string Name, Notice;
		public List<Post> Posts = new List<Post>();
		/// <summary>The newest post idx each member had when it last read the board, by member id.</summary>
		public Dictionary<int, long> Read = new Dictionary<int, long>();
	}

	/// <summary>A post of an alliance's board; Date is packed yyyyMMddHHmm as the board shows it.</summary>
	public class Post
	{
		public long Idx, Date;
		public int PostId, UserIdx;
		public string CompanyName, Content;
	}

	public partial class World
	{
		/// <summary>The player's alliance: its idx, negative while applying, 0 for none.</summary>
		public int AllianceId;
		/// <summary>The player's last login (packed time).</summary>
		public long LoginTime;

		public List<Alliance> Alliances = new List<Alliance> {
			new Alliance { Idx = 1, Name = "Sky Link", Logo = 2, MasterId = 2, SubMasterId = 3, SubMasterAuth = 1, Notice = "Fly together, land together.",
				Posts = {
					new Post { Idx = 11, PostId = 1, UserIdx = 2, CompanyName = "Red Crane Air", Content = "Welcome to Sky Link.", Date = 202612010900 },
					new Post { Idx = 12, PostId = 2, UserIdx = 3, CompanyName = "Green Leaf Air", Content = "Who flies to Beijing?", Date = 202612051830 },
				} },
			new Alliance { Idx = 2, Name = "Ocean Union", Logo = 5, MasterId = 5, Language = 1, Notice = "Across the sea." },
		};

		/// <summary>Answers this area's endpoints; null for any other.</summary>
		string AnswerAlliances(string endpoint, string[] f)
		{
			// Every request of the area ends with uid and password.
			if (!endpoint.StartsWith("alliance/"))
				return null;
			if (!Auth(f, f.Length - 2))
				return "userinfo_mismatch";
			Alliance own = Find(Math.Abs(AllianceId));
			switch (endpoint) {
			case "alliance/get_alliance_list.php":
				var list = new List<object> { Alliances.Count };
				// AllianceList ranks the alliances in the order they come: most passengers first.
				foreach (var (a, members) in Alliances.Select(a => (a, Members(a.Idx).Where(m => m.AllianceId > 0).ToList())).OrderByDescending(x => x.Item2.Sum(m => m.Passengers))) {
					list.AddRange(new object[] { a.Idx, a.Name, a.Logo, a.MasterId, Everyone().First(m => m.Id == a.MasterId).Company, members.Count,
						members.Sum(m => m.Passengers), 0, a.Option0, a.OptionTurn, 0, a.Language });
				}
				list.Add("get_alliance_list_ok");
				return Reply(list.ToArray());
			case "alliance/get_alliance_member.php": {
				Alliance a = Find(Math.Abs(int.Parse(f[0])));
				if (a == null)
					return "no_alliance";
				var members = Members(a.Idx);
				var ranked = Everyone().OrderByDescending(m => m.Value).Select(m => m.Id).ToList();
				var r = new List<object> { a.MasterId, a.SubMasterId, a.Notice, a.Option0, a.SubMasterAuth, a.Language, members.Count };
				foreach (Member m in members)
					r.AddRange(new object[] { m.Id, m.AllianceId, m.Company, m.Nick, ranked.IndexOf(m.Id) + 1, m.Value, m.Routes, m.Passengers, 0, m.Login });
				r.Add("load_alliance_member_ok");
				return Reply(r.ToArray());
			}
			case "alliance/create_alliance.php":
				if (Alliances.Any(a => string.Equals(a.Name, f[1].Trim(), StringComparison.OrdinalIgnoreCase)))
					return "existing_alliance_name";
				own = new Alliance { Idx = Alliances.Max(a => a.Idx) + 1, Name = f[1].Trim(), Logo = int.Parse(f[2]), MasterId = UserIdNum, Language = 0, Notice = "" };
				Alliances.Add(own);
				AllianceId = own.Idx;
				Credit -= 40;
				return Reply(own.Idx, "create_alliance_ok");
			case "alliance/join_alliance.php":
				if (f[1] == "1") {
					Alliance a = Find(int.Parse(f[0]));
					if (a == null || AllianceId != 0)
						return "no_alliance";
					if (Members(a.Idx).Count >= 10)
						return "alliance_full";
					AllianceId = -a.Idx;
					Credit -= 20;
				} else {
					if (own == null)
						return "no_alliance";
					if (Members(own.Idx).Count(m => m.AllianceId > 0) < 4 || AllianceId < 0)
						Credit += 20;
					if (own.SubMasterId == UserIdNum)
						own.SubMasterId = 0;
					AllianceId = 0;
					DropCodeShares(UserIdNum);
				}
				return "join_alliance_ok";
			}
			// The rest act on the player's own alliance.
			if (own == null || AllianceId < 0)
				return "no_alliance";
			switch (endpoint) {
			case "alliance/close_alliance.php":
				if (own.MasterId != UserIdNum)
					return "not_master";
				while (Move((id, nick, alliance) => Math.Abs(alliance) == own.Idx, 0)) { }
				Alliances.Remove(own);
				AllianceId = 0;
				Credit += 40;
				return "close_alliance_ok";
			case "alliance/set_alliance_option.php":
				own.Option0 = int.Parse(f[0]);
				own.OptionTurn = int.Parse(f[1]);
				return "set_alliance_option_ok";
			case "alliance/change_alliance_language.php":
				own.Language = int.Parse(f[1]);
				return "change_alliance_language_ok";
			case "alliance/change_alliance_notice.php":
				own.Notice = f[0];
				return "change_alliance_notice_ok";
			case "alliance/approve_alliance_new_member.php":
				if (!Move((id, nick, alliance) => nick == f[0] && alliance == -own.Idx, f[1] == "1" ? own.Idx : 0))
					return "no_applicant";
				return "approve_alliance_new_member_ok";
			case "alliance/ban_alliance_member.php": {
				int member = int.Parse(f[0]);
				if (member == own.MasterId || !Move((id, nick, alliance) => id == member && alliance == own.Idx, 0))
					return "no_member";
				if (own.SubMasterId == member)
					own.SubMasterId = 0;
				DropCodeShares(member);
				return "ban_alliance_member_ok";
			}
			case "alliance/change_member_position.php": {
				int member = int.Parse(f[1]);
				if (f[2] == "2") {
					own.SubMasterId = member;
					own.SubMasterAuth = int.Parse(f[3]);
				} else if (own.SubMasterId == member) {
					own.SubMasterId = 0;
				}
				return "change_member_position_ok";
			}
			case "alliance/get_alliance_board.php": {
				var r = new List<object> { own.Posts.Count };
				own.Read[UserIdNum] = own.Posts.Select(p => p.Idx).DefaultIfEmpty(0).Max();
				foreach (Post p in own.Posts.OrderByDescending(p => p.Idx))
					r.AddRange(new object[] { p.Idx, p.PostId, p.UserIdx, p.CompanyName, p.Content, p.Date });
				r.Add("get_alliance_board_ok");
				return Reply(r.ToArray());
			}
			case "alliance/write_alliance_post.php":
				own.Posts.Add(new Post { Idx = Alliances.SelectMany(a => a.Posts).Select(p => p.Idx).DefaultIfEmpty(10).Max() + 1,
					PostId = own.Posts.Select(p => p.PostId).DefaultIfEmpty(0).Max() + 1, UserIdx = UserIdNum, CompanyName = CompanyName,
					Content = f[1], Date = Now / 100 });
				return "write_alliance_post_ok";
			case "alliance/delete_alliance_post.php":
				var ids = f[2].Split(',').Select(long.Parse).ToList();
				own.Posts.RemoveAll(p => ids.Contains(p.Idx));
				return "delete_alliance_post_ok";
			}
			return null;
		}

		Alliance Find(int idx)
		{
			return Alliances.FirstOrDefault(a => a.Idx == idx);
		}

		/// <summary>Moves the first other company or account of the channel that matches (id, nickname, alliance id) to the alliance
		/// `to`; false when none matches.</summary>
		bool Move(Func<int, string, int, bool> match, int to)
		{
			Company c = Companies.FirstOrDefault(x => match(x.UserIdNum, x.Nickname, x.AllianceId));
			if (c != null)
				c.AllianceId = to;
			World p = c != null ? null : Others().FirstOrDefault(x => match(x.UserIdNum, x.Nickname, x.AllianceId));
			if (p != null)
				p.AllianceId = to;
			return c != null || p != null;
		}

		/// <summary>1 while another company has posted on the player's alliance board since the player last read it (load step 1, check_message).</summary>
		int NewPost
		{
			get {
				Alliance a = AllianceId > 0 ? Find(AllianceId) : null;
				return a != null && a.Posts.Any(p => p.UserIdx != UserIdNum && p.Idx > a.Read.GetValueOrDefault(UserIdNum)) ? 1 : 0;
			}
		}

		/// <summary>A company leaving an alliance ends its code-shares, on its own routes and on its partners', as AllianceManage and
		/// AllianceMemberDetailVC do with the player's: a row of a partner's route (1, 2) goes, a shared route (3, 4) flies on alone.</summary>
		void DropCodeShares(int id)
		{
			var owners = new List<(int, List<Route>)> { (UserIdNum, Routes) };
			owners.AddRange(Companies.Select(c => (c.UserIdNum, c.Routes)));
			owners.AddRange(Others().Select(p => (p.UserIdNum, p.Routes)));
			foreach (var (owner, routes) in owners) {
				routes.RemoveAll(r => (r.Cs == 1 || r.Cs == 2) && (owner == id || r.CsUserIdx == id));
				foreach (Route r in routes.Where(r => (r.Cs == 3 || r.Cs == 4) && (owner == id || r.CsUserIdx == id)))
					(r.Cs, r.CsUserIdx, r.CsRouteIdx, r.CsCompanyName) = (0, 0, 0, " ");
			}
		}

		/// <summary>The other accounts with a company in this channel.</summary>
		IEnumerable<World> Others()
		{
			return Accounts.Where(p => p.Channel == Channel && p.CompanyName.Length > 0 && !Companies.Contains(p.Own));
		}

		/// <summary>A member as the member list shows it.</summary>
		class Member
		{
			public int Id, AllianceId, Routes, Passengers;
			public string Company, Nick;
			public long Value, Login;
		}

		/// <summary>The player and the companies in the alliance idx, applicants included.</summary>
		List<Member> Members(int idx)
		{
			return Everyone().Where(m => Math.Abs(m.AllianceId) == idx).ToList();
		}

		/// <summary>The player, every company and the other accounts of the channel.</summary>
		List<Member> Everyone()
		{
			var all = new List<Member> { Self() };
			all.AddRange(Companies.Select(c => new Member { Id = c.UserIdNum, AllianceId = c.AllianceId, Company = c.CompanyName, Nick = c.Nickname,
				Value = c.CompanyValue, Routes = c.Routes.Count, Passengers = c.Routes.Sum(r => r.Passengers), Login = c.LoginTime }));
			all.AddRange(Others().Select(p => p.Self()));
			return all;
		}

		/// <summary>The player as the member list shows it.</summary>
		Member Self()
		{
			return new Member { Id = UserIdNum, AllianceId = AllianceId, Company = CompanyName, Nick = Nickname, Value = CompanyValue,
				Routes = Routes.Count, Passengers = Routes.Sum(r => r.Passengers), Login = LoginTime };
		}

		/// <summary>Load step 5's alliances: idx, logo, master, sub master, name, members, options and language each.</summary>
		void AllianceData(List<object> r)
		{
			r.Add(Alliances.Count);
			foreach (Alliance a in Alliances)
				r.AddRange(new object[] { a.Idx, a.Logo, a.MasterId, a.SubMasterId, a.Name, Members(a.Idx).Count(m => m.AllianceId > 0), a.Option0, a.OptionTurn, 0, a.Language });
		}
	}
}
