// Stand-in for the game server (the real one is not here): the endpoints of routes: opening, planes, schedules, fares, service sets, closing, swaps, moves, favourites, competitors, code-shares.
using System;
using System.Collections.Generic;
using System.Linq;
using Mathf = UnityEngine.Mathf;

namespace GameServer
{
	/// <summary>A route's airports, code-share state (0 none, 1 asked for, 2 flown by the partner, 4 shared out), stop-over leg, service set and mark.</summary>
	public partial class Route
	{
		public int Airport0, Airport1, Cs, CsUserIdx, CsRouteIdx, StopOver, CabinSet, Favorite;
		public string CsCompanyName = " ";
	}

	/// <summary>A cabin-service set as the client sends it (load step 1 sends the sets the player changed).</summary>
	public class CabinSet
	{
		public int Idx, MealLevel, MealCount, Goods, Point;
		public int[] Cost;
		public string Memo;
	}

	public partial class World
	{
		/// <summary>The player's edited cabin-service sets, by set number (1 to 6).</summary>
		public SortedDictionary<int, CabinSet> CabinSets = new SortedDictionary<int, CabinSet>();

		/// <summary>Answers this area's endpoints; null for any other.</summary>
		string AnswerRoutes(string endpoint, string[] f)
		{
			switch (endpoint) {
			case "route/get_competitor.php":
			case "route/get_stopover_competitor.php":
			case "route/open_route.php":
			case "route/change_plane.php":
			case "route/change_service_set.php":
			case "route/change_all_fares.php":
			case "route/close_route.php":
			case "route/swap_cities.php":
			case "route/change_favorite.php":
			case "route/change_airport.php":
			case "route/change_cabin_service.php":
			case "alliance/request_code_share.php":
				break;
			default:
				return null;
			}
			if (!Auth(f, f.Length - 2))
				return "userinfo_mismatch";
			int[] n = f.Select(s => int.TryParse(s, out int v) ? v : 0).ToArray();
			// The route a request is about: its idx comes after the request id where the client sends one.
			bool rid = endpoint == "route/change_plane.php" || endpoint == "route/close_route.php" || endpoint == "route/change_service_set.php";
			Route route = Routes.Find(x => x.Idx == n[rid ? 1 : 0]);
			switch (endpoint) {
			case "route/get_competitor.php":
				return Reply(Competitors(n[0], n[1], n[2]).Concat(CodeShareTerms(n[0], n[1], n[2])).Append("load_competitor_ok").ToArray());
			case "route/get_stopover_competitor.php":
				return Reply(new object[] { 0 }.Concat(Competitors(n[0], n[1], n[2])).Concat(Competitors(n[0], n[2], n[3])).Append("get_stopover_competitor_ok").ToArray());
			case "route/open_route.php":
				return OpenRoute(n);
			case "route/change_plane.php":
				if (route == null)
					return "no_route";
				foreach (Route leg in Legs(route)) {
					foreach (Plane p in Planes.Where(p => p.Route == leg.Idx))
						p.Route = -1;
					leg.Planes = n.Skip(2).Take(5).ToArray();
					leg.Schedule = n[7];
				}
				foreach (Plane p in Planes.Where(p => route.Planes.Contains(p.Idx)))
					p.Route = route.Idx;
				route.Fares = n.Skip(8).Take(3).ToArray();
				return "change_plane_ok";
			case "route/change_service_set.php":
				if (route == null)
					return "no_route";
				route.CabinSet = n[2];
				return "change_service_set_ok";
			case "route/change_all_fares.php":
				for (int i = 0; i < n[1]; i++) {
					Route x = Routes.Find(r => r.Idx == n[2 + i * 4]);
					if (x != null && x.Cs != 2)
						x.Fares = n.Skip(3 + i * 4).Take(3).ToArray();
				}
				return "change_all_fares_ok";
			case "route/close_route.php":
				if (route == null)
					return "no_route";
				EndCodeShare(route);
				if (route.Cs == 4) {
					(route.Cs, route.CsUserIdx, route.CsRouteIdx, route.CsCompanyName) = (0, 0, 0, " ");
					return "close_route_ok";
				}
				foreach (Route leg in Legs(route)) {
					foreach (Plane p in Planes.Where(p => p.Route == leg.Idx))
						p.Route = -1;
					Routes.Remove(leg);
				}
				return "close_route_ok";
			case "route/swap_cities.php":
				if (route == null)
					return "no_route";
				(route.City0, route.City1, route.Airport0, route.Airport1) = (route.City1, route.City0, route.Airport1, route.Airport0);
				return "swap_cities_ok";
			case "route/change_favorite.php":
				if (route == null)
					return "no_route";
				route.Favorite = n[1];
				return "change_favorite_ok";
			case "route/change_airport.php":
				if (route == null)
					return "no_route";
				foreach (Route leg in Legs(route)) {
					if (leg.City0 == n[1] && (leg == route || route.StopOver == 2))
						leg.Airport0 = n[2];
					if (leg.City1 == n[1] && (leg == route || route.StopOver == 1))
						leg.Airport1 = n[2];
				}
				return "change_airport_ok";
			case "route/change_cabin_service.php":
				CabinSets[n[1]] = new CabinSet { Idx = n[1], Memo = f[2], MealLevel = n[3], MealCount = n[4], Goods = n[5], Cost = n.Skip(6).Take(3).ToArray(), Point = n[9] };
				return "change_cabin_service_ok";
			case "alliance/request_code_share.php":
				return RequestCodeShare(f[0], n[1], n[2], n[3]);
			}
			return null;
		}

		/// <summary>The route and, for a stop-over, its other leg (first leg then second).</summary>
		IEnumerable<Route> Legs(Route route)
		{
			int at = Routes.IndexOf(route);
			if (route.StopOver == 2 && at > 0)
				yield return Routes[at - 1];
			yield return route;
			if (route.StopOver == 1 && at + 1 < Routes.Count)
				yield return Routes[at + 1];
		}

		static bool OnPair(Route r, int classify, int city0, int city1)
		{
			return r.Classify == classify && (r.City0 == city0 && r.City1 == city1 || r.City0 == city1 && r.City1 == city0);
		}

		/// <summary>The other companies' routes on a city pair: the count, then 21 fields each (an applicant is in no alliance yet).</summary>
		List<object> Competitors(int classify, int city0, int city1)
		{
			var r = new List<object>();
			var found = Companies.SelectMany(c => c.Routes.Where(x => OnPair(x, classify, city0, city1)).Select(x => (c, x))).ToList();
			r.Add(found.Count);
			foreach (var (c, x) in found) {
				r.AddRange(new object[] { c.CompanyName, c.Nickname, Math.Max(c.AllianceId, 0), x.Cs, -1, -1, 10.0f, 10.0f });
				r.AddRange(x.Planes.Select(p => (object)(c.Planes.Find(q => q.Idx == p)?.Model ?? -1)));
				r.Add(x.Schedule);
				r.AddRange(x.Fares.Cast<object>());
				r.AddRange(new object[] { 72, x.Occupancy, x.Passengers, x.Profit, x.StopOver });
			}
			return r;
		}

		/// <summary>For the player's route flown by a partner (cs 2): the partner's schedule and fares.</summary>
		List<object> CodeShareTerms(int classify, int city0, int city1)
		{
			Route mine = Routes.Find(x => x.Cs == 2 && OnPair(x, classify, city0, city1));
			if (mine == null)
				return new List<object>();
			Route theirs = Companies.Find(c => c.UserIdNum == mine.CsUserIdx)?.Routes.Find(x => x.Idx == mine.CsRouteIdx);
			return theirs == null ? new List<object> { -1 } : new List<object> { theirs.Schedule }.Concat(theirs.Fares.Cast<object>()).ToList();
		}

		/// <summary>
		/// rid, is_cargo, then city and airport of the three stops (city2 -1 for a direct route), the five planes,
		/// the schedule, three fares a leg, a service set a leg, uid, pw. Answers the first leg's idx.
		/// </summary>
		string OpenRoute(int[] n)
		{
			int[] planes = n.Skip(8).Take(5).ToArray();
			if (planes.Any(p => p >= 0 && !Planes.Any(q => q.Idx == p && q.Route == -1)))
				return "plane_in_use";
			int legs = n[6] < 0 ? 1 : 2;
			int idx = NextRouteIdx();
			for (int i = 0; i < legs; i++)
				Routes.Add(new Route { Idx = idx + i, Classify = n[1], City0 = n[2 + i * 2], Airport0 = n[3 + i * 2], City1 = n[4 + i * 2], Airport1 = n[5 + i * 2],
					StopOver = legs == 1 ? 0 : i + 1, Planes = (int[])planes.Clone(), Schedule = n[13], Fares = n.Skip(14 + i * 3).Take(3).ToArray(), CabinSet = n[20 + i], StartTurn = Turn });
			foreach (Plane p in Planes.Where(p => planes.Contains(p.Idx)))
				p.Route = idx;
			return Reply(idx, "open_route_ok");
		}

		/// <summary>Asks a company that flies the pair to share its route: the player gets a route row in state 1, the partner's route state 4.</summary>
		string RequestCodeShare(string partner, int city0, int city1, int classify)
		{
			Company c = Companies.Find(x => x.CompanyName == partner);
			Route theirs = c?.Routes.Find(x => x.Cs == 0 && OnPair(x, classify, city0, city1));
			if (theirs == null)
				return "no_partner_route";
			Routes.Add(new Route { Idx = NextRouteIdx(), Classify = classify, City0 = city0, City1 = city1, Cs = 1, CsUserIdx = c.UserIdNum,
				CsRouteIdx = theirs.Idx, CsCompanyName = c.CompanyName, Planes = new[] { -1, -1, -1, -1, -1 }, Fares = new int[3], StartTurn = Turn });
			// The partner's side: its route is shared out to the player.
			(theirs.Cs, theirs.CsUserIdx, theirs.CsRouteIdx, theirs.CsCompanyName) = (4, UserIdNum, Routes.Last().Idx, CompanyName);
			return Reply(c.UserIdNum, "request_code_share_ok");
		}

		/// <summary>The partner's side of a code-share the player ends on this route, as DropCodeShares ends it: the partner's row
		/// of the player's route (1, 2) goes, the partner's route shared out to the player (3, 4) flies on alone.</summary>
		void EndCodeShare(Route route)
		{
			foreach (List<Route> routes in Companies.Select(c => c.Routes).Concat(Others().Select(p => p.Routes))) {
				routes.RemoveAll(r => (r.Cs == 1 || r.Cs == 2) && r.CsUserIdx == UserIdNum && r.CsRouteIdx == route.Idx);
				foreach (Route r in routes.Where(r => (r.Cs == 3 || r.Cs == 4) && r.CsUserIdx == UserIdNum && r.CsRouteIdx == route.Idx))
					(r.Cs, r.CsUserIdx, r.CsRouteIdx, r.CsCompanyName) = (0, 0, 0, " ");
			}
		}

		/// <summary>One more than the last route's idx, 1 for none.</summary>
		int NextRouteIdx()
		{
			return Routes.Count == 0 ? 1 : Routes.Max(x => x.Idx) + 1;
		}

		/// <summary>The km between two cities as the client's Global.GetDistance works it out from Data/city's locations.</summary>
		static int Distance(int city0, int city1)
		{
			float[] a = DataRow("city", city0).Skip(2).Take(2).Select(float.Parse).ToArray(), b = DataRow("city", city1).Skip(2).Take(2).Select(float.Parse).ToArray();
			float lon = Mathf.Abs(a[0] - b[0]) / 2.0f, lat = Mathf.Abs(a[1] - b[1]) / 2.0f;
			float d = Mathf.Pow(Mathf.Pow(Mathf.Sin(lat), 2.0f) + Mathf.Cos(a[1]) * Mathf.Cos(b[1]) * Mathf.Pow(Mathf.Sin(lon), 2.0f), 0.5f);
			return (int)(12756.0f * Mathf.Asin(d));
		}

		/// <summary>
		/// A route's service satisfaction as the client's Global.getServiceSatisfaction works it out: the set's points
		/// (15 and no meal for a set the player has not changed), less 5 a meal short of the distance's level, against its target.
		/// </summary>
		int ServiceSatisfaction(Route x)
		{
			int dist = Distance(x.City0, x.City1), level = dist <= 5000 ? 1 : dist <= 10000 ? 2 : 3;
			float target = dist <= 5000 ? 55.0f : dist <= 10000 ? 97.0f : 122.0f;
			CabinSets.TryGetValue(x.CabinSet, out CabinSet set);
			int discount = Mathf.Max(0, level - (set?.MealCount ?? 0));
			return Mathf.Clamp((int)(((set?.Point ?? 15) - discount * 5) / target * 100.0f), 0, 100);
		}

		/// <summary>Load step 1's cabin-service sets: the count, then 10 fields each.</summary>
		void CabinSetData(List<object> r)
		{
			r.Add(CabinSets.Count);
			foreach (CabinSet s in CabinSets.Values)
				r.AddRange(new object[] { s.Idx, s.Idx, s.Memo, s.MealCount, s.MealLevel, s.Goods, s.Cost[0], s.Cost[1], s.Cost[2], s.Point });
		}
	}
}
