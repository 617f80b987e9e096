using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>The routes: opening one, its planes, schedule, fares and service set, closing, swapping, moving, marking,
/// browsing, competitors and code-shares, and the cabin-service sets; each from its opener on the main screen.</summary>
[Collection("game")]
public class RoutesTests
{
	readonly GameFixture game;

	public RoutesTests(GameFixture game) { this.game = game; }

	World World => game.Server.World;

	static Global gl => g.gl;

	/// <summary>
	/// Keeps the world's routes, plane ties, airports and cabin sets; Dispose puts them back and logs in again, so
	/// the client reloads what it had. Screens left open go with the logout.
	/// </summary>
	sealed class Saved : IDisposable
	{
		static readonly MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		readonly RoutesTests test;
		readonly List<GameServer.Route> routes;
		readonly Dictionary<int, int> planes;
		readonly List<UserAirport> airports;
		readonly SortedDictionary<int, CabinSet> sets;

		public Saved(RoutesTests test)
		{
			this.test = test;
			routes = test.World.Routes.Select(Copy).ToList();
			planes = test.World.Planes.ToDictionary(p => p.Idx, p => p.Route);
			airports = new List<UserAirport>(test.World.UserAirports);
			sets = new SortedDictionary<int, CabinSet>(test.World.CabinSets);
		}

		static GameServer.Route Copy(GameServer.Route r)
		{
			var c = (GameServer.Route)clone.Invoke(r, null);
			c.Planes = (int[])r.Planes.Clone();
			c.Fares = (int[])r.Fares.Clone();
			return c;
		}

		public void Dispose()
		{
			lock (test.World)
			{
				test.World.Routes.Clear();
				test.World.Routes.AddRange(routes);
				test.World.Planes.ForEach(p => p.Route = planes[p.Idx]);
				test.World.UserAirports.Clear();
				test.World.UserAirports.AddRange(airports);
				test.World.CabinSets = sets;
			}
			while (GameFixture.Find<MessageMgr>() != null)
			{
				GameFixture.Find<MessageMgr>().closeMessage();
				StandInEngine.Frame();
			}
			test.game.LogOut();
			test.game.LogIn();
		}
	}

	Saved Save()
	{
		game.LogIn();
		return new Saved(this);
	}

	/// <summary>Frames until a screen of that type is up.</summary>
	static T Screen<T>() where T : UnityEngine.Object
	{
		Assert.True(StandInEngine.RunUntil(() => GameFixture.Find<T>() != null, 10), "no " + typeof(T).Name);
		StandInEngine.Frame();
		return GameFixture.Find<T>();
	}

	static void Until(Func<bool> done, string what)
	{
		Assert.True(StandInEngine.RunUntil(done, 10), what);
		StandInEngine.Frame();
	}

	/// <summary>From the map: a new route between cities 0 and 1, then the list of its competitors.</summary>
	static void ViewNewRouteCompetitors()
	{
		PlanetManager map = SceneLoader.Pmgr;
		map.TouchCity(0);
		map.TouchCity(1);
		map.OnTouchReadyToMakeRoute(0);
		MakeRoute make = Screen<MakeRoute>();
		// The new route's screen asks for the competitors; its list shows what came.
		Until(() => g.gl.CompetitorRouteNum[0] == 1, "the competitors did not come");
		make.ViewCompetitor(0);
		Screen<CompetitorList>();
	}

	/// <summary>The message box that is up, by its text.</summary>
	static string MessageText()
	{
		return Screen<MessageMgr>().textMessage.text;
	}

	/// <summary>The index of the message box that is up (the shipped texts leave most of this area's empty).</summary>
	static int MessageIndex() => AirportsTests.Box();

	/// <summary>No box is up: no reply was refused or misread on the way.</summary>
	static void NoMessageBox()
	{
		StandInEngine.Run(0.5f);
		Assert.True(GameFixture.Find<MessageMgr>() == null, "a box is up: " + GameFixture.Find<MessageMgr>()?.textMessage.text);
	}

	[Fact]
	public void OpenRouteFromTheMapThroughEveryStep()
	{
		using Saved saved = Save();
		int routes = gl.RouteNum[0];
		int free_plane = gl.getPlaneArrayIndex(4);
		int used_at_seoul = gl.UserAirport[0, 0].used_slot;
		PlanetManager map = SceneLoader.Pmgr;
		map.TouchCity(0);
		map.TouchCity(7);
		map.OnTouchReadyToMakeRoute(0);
		Screen<MakeRoute>();
		Until(() => GameFixture.Find<MakeRoute>().buttonOpen.enabled, "MakeRoute did not allow opening");
		GameFixture.Find<MakeRoute>().OpenRoute();

		SelectPlanes planes = Screen<SelectPlanes>();
		planes.CheckPlane(0);
		Assert.Equal(free_plane, gl.SelectedPlanes[0]);
		planes.Next();

		ScheduleFareVC schedule = Screen<ScheduleFareVC>();
		int max = int.Parse(schedule.textMaxSchedule.text);
		Assert.InRange(max, 1, gl.GetMaxSchedule(0, 7, gl.Plane[0, free_plane].speed));
		schedule.sliderSchedule.value = 3;
		schedule.sliderFare[0].value = 1;   // under the limit: raised to 0.6 times the basic fare
		schedule.OnChangeValue();
		int low = (int)(gl.GetBasicFare(0, 7, 0) * 0.6f);
		Assert.Equal("$" + Currency.currency(low), schedule.textFare[0].text);
		schedule.Next();
		Assert.Equal(3, gl.Schedules);

		SelectServiceVC service = Screen<SelectServiceVC>();
		service.SelectSet(2);
		service.Next();
		Screen<EndMakeRoute>();

		Assert.Equal(routes + 1, gl.RouteNum[0]);
		Global.route route = gl.Route[0, routes];
		Assert.Equal(new[] { 0, 7 }, route.city);
		Assert.Equal(3, route.schedule);
		Assert.Equal(low, route.fare[0]);
		Assert.Equal(2, route.cabin_service_set);
		Assert.Equal(route.idx, gl.Plane[0, free_plane].route_idx);
		Assert.Equal(used_at_seoul + 3, gl.UserAirport[0, 0].used_slot);
		GameServer.Route opened = World.Routes.Last();
		Assert.Equal((0, 7, 3, 2), (opened.City0, opened.City1, opened.Schedule, opened.CabinSet));
		Assert.Equal(opened.Idx, World.Planes.Find(p => p.Idx == 4).Route);
		NoMessageBox();
		GameFixture.Find<EndMakeRoute>().Close();

		// A new login loads it.
		game.LogOut();
		game.LogIn();
		Assert.Equal(routes + 1, gl.RouteNum[0]);
		Assert.Equal(route.idx, gl.Plane[0, gl.getPlaneArrayIndex(4)].route_idx);
	}

	/// <summary>The map's route button on two cities: the route's screen if the player flies the pair already.</summary>
	static RouteManagement OpenFromMap(int city0, int city1)
	{
		PlanetManager map = SceneLoader.Pmgr;
		map.TouchCity(city0);
		map.TouchCity(city1);
		map.OnTouchReadyToMakeRoute(0);
		RouteManagement screen = Screen<RouteManagement>();
		Assert.Null(GameFixture.Find<MakeRoute>());
		return screen;
	}

	[Fact]
	public void OpenAStopOverRouteAsTwoLegs()
	{
		using Saved saved = Save();
		// Sydney gets the player's slots, counter and office, and the long-range plane is freed.
		lock (World)
		{
			World.UserAirports.Add(new UserAirport { City = 6, Index = 0, OwnedSlot = 10, Counter = 1, Office = 1 });
			World.Routes.RemoveAll(r => r.Idx == 2);
			World.Planes.Find(p => p.Idx == 3).Route = -1;
		}
		game.LogOut();
		game.LogIn();
		int routes = gl.RouteNum[0];
		int used_at_singapore = gl.UserAirport[7, 0].used_slot;
		PlanetManager map = SceneLoader.Pmgr;
		map.TouchCity(0);
		map.TouchCity(7);
		map.OnTouchStopOver();
		map.TouchCity(6);
		map.OnTouchReadyToMakeRoute(0);
		Screen<MakeRoute>();
		Until(() => GameFixture.Find<MakeRoute>().buttonOpen.enabled, "MakeRoute did not allow opening");
		GameFixture.Find<MakeRoute>().OpenRoute();
		SelectPlanes planes = Screen<SelectPlanes>();
		Assert.Equal(1, planes.total_item_num);   // only the long-range model may fly a stop-over
		planes.CheckPlane(0);
		planes.Next();
		ScheduleFareVC schedule = Screen<ScheduleFareVC>();
		schedule.sliderSchedule.value = 2;
		schedule.SelectLeg(1);
		schedule.sliderFare[2].value = 0;   // the second leg's first class, at its lowest
		schedule.OnChangeValue();
		schedule.Next();
		Screen<SelectServiceVC>().Next();
		Screen<EndMakeRoute>();

		Assert.Equal(routes + 2, gl.RouteNum[0]);
		Global.route first = gl.Route[0, routes], second = gl.Route[0, routes + 1];
		Assert.Equal((1, 2), (first.stop_over, second.stop_over));
		Assert.Equal((0, 7, 7, 6), (first.city[0], first.city[1], second.city[0], second.city[1]));
		Assert.Equal((int)(gl.GetBasicFare(7, 6, 0) * 5f * 0.6f), second.fare[2]);
		Assert.Equal(gl.GetBasicFare(0, 7, 0) * 5, first.fare[2]);
		Assert.Equal(used_at_singapore + 4, gl.UserAirport[7, 0].used_slot);   // the middle stop lands and leaves
		Assert.Equal(first.idx, gl.Plane[0, gl.getPlaneArrayIndex(3)].route_idx);
		Assert.Equal(new[] { 1, 2 }, World.Routes.Skip(World.Routes.Count - 2).Select(r => r.StopOver));
		NoMessageBox();
		GameFixture.Find<EndMakeRoute>().Close();

		// A new login loads the legs with the service satisfaction they showed, and no class's occupancy below 0.
		int service = first.service_satisfaction;
		game.LogOut();
		game.LogIn();
		Assert.Equal(service, gl.Route[0, routes].service_satisfaction);
		Assert.Equal(new[] { 0, 0, 0 }, gl.Route[0, routes + 1].occupancy_class);
	}

	[Fact]
	public void RouteNeedsABranchInOneOfItsCities()
	{
		using Saved saved = Save();
		PlanetManager map = SceneLoader.Pmgr;
		map.TouchCity(1);
		map.TouchCity(7);
		map.OnTouchReadyToMakeRoute(0);
		Assert.Equal(226, MessageIndex());
		Assert.Null(GameFixture.Find<MakeRoute>());
	}

	[Fact]
	public void AnAllianceThatForbidsSharingRefusesARouteItsMemberFlies()
	{
		using Saved saved = Save();
		Alliance sky = World.Alliances[0];
		lock (World)
		{
			(World.AllianceId, sky.Option0) = (1, 1);   // the player joins Red Crane Air's alliance, whose option 0 keeps members off each other's pairs
			World.Routes.RemoveAt(0);
			World.Planes.ForEach(p => p.Route = p.Route == 1 ? -1 : p.Route);
		}
		try
		{
			game.LogOut();
			game.LogIn();
			PlanetManager map = SceneLoader.Pmgr;
			map.TouchCity(0);
			map.TouchCity(1);
			map.OnTouchReadyToMakeRoute(0);
			Until(() => gl.CompetitorRouteNum[0] == 1 && gl.CompetitorRoute[0, 0].company_name == "Red Crane Air", "the competitors did not come");
			GameFixture.Find<MakeRoute>().OpenRoute();
			Assert.Equal(154, MessageIndex());
			Assert.Null(GameFixture.Find<SelectPlanes>());
		}
		finally
		{
			GameFixture.Find<MakeRoute>()?.Close();   // a new route's screen left open would keep gl.IsNewRoute
			lock (World)
				(World.AllianceId, sky.Option0) = (0, 0);
		}
	}

	[Fact]
	public void ChangePlanesScheduleAndServiceSetOfARoute()
	{
		using Saved saved = Save();
		RouteManagement screen = OpenFromMap(0, 1);
		Assert.Equal(0, gl.SelectedRoute);
		Global.route route = gl.Route[0, 0];

		screen.SetAirplanes();
		SelectPlanes planes = Screen<SelectPlanes>();
		planes.CheckPlane(2);   // the route's two planes come first, then the idle one
		planes.OnConfirm();
		screen = Screen<RouteManagement>();
		Assert.Equal(new[] { 1, 2, 4, -1, -1 }, route.plane_idx);
		Assert.Equal(1, gl.Plane[0, gl.getPlaneArrayIndex(4)].route_idx);
		Assert.Equal(new[] { 1, 2, 4, -1, -1 }, World.Routes[0].Planes);
		Assert.Equal(1, World.Planes.Find(p => p.Idx == 4).Route);

		int used = gl.UserAirport[0, 0].used_slot - route.schedule;
		screen.SetSchedules();
		ScheduleFareVC schedule = Screen<ScheduleFareVC>();
		schedule.sliderSchedule.value = 10;
		schedule.sliderFare[1].value = 100000;   // over the limit: lowered to 1.4 times the business basic fare
		schedule.OnChangeValue();
		schedule.Confirm();
		screen = Screen<RouteManagement>();
		Assert.Equal(10, route.schedule);
		Assert.Equal(used + 10, gl.UserAirport[0, 0].used_slot);
		Assert.Equal((int)(gl.GetBasicFare(0, 1, 0) * 2.5f * 1.4f), route.fare[1]);
		Assert.Equal(10, World.Routes[0].Schedule);
		Assert.Equal(route.fare[1], World.Routes[0].Fares[1]);

		screen.SetService();
		Screen<SelectServiceVC>().Back();
		Assert.Equal(SceneLoader.GameMainScene.transform, Screen<RouteManagement>().transform.parent);
		Screen<RouteManagement>().SetService();
		SelectServiceVC service = Screen<SelectServiceVC>();
		service.SelectSet(3);
		service.Next();
		Screen<RouteManagement>();
		Assert.Equal(3, route.cabin_service_set);
		Assert.Equal(3, World.Routes[0].CabinSet);
		NoMessageBox();

		// A new login loads the changed business fare.
		int fare = route.fare[1];
		game.LogOut();
		game.LogIn();
		Assert.Equal(fare, gl.Route[0, 0].fare[1]);
	}

	/// <summary>Sorts a route list by city name, each way: every row keeps a place of its own, in the names' order.</summary>
	static void SortByCity(Action<int> sort, int[] route)
	{
		for (int k = 0; k < 2; k++)
		{
			sort(1);
			Assert.Equal(new[] { 0, 1 }, gl.ItemOrder.Take(2).OrderBy(p => p));
			int[] shown = Enumerable.Range(0, 2).OrderBy(i => gl.ItemOrder[i]).Select(i => gl.Route[0, route[i]].idx).ToArray();
			Assert.Equal(gl.RouteListSortUp ? new[] { 1, 4 } : new[] { 4, 1 }, shown);   // Seoul - Tokyo, London - Seoul
		}
	}

	[Fact]
	public void AStopOversSecondLegListedAloneAndGivenPlanes()
	{
		using Saved saved = Save();
		// Singapore - London - Seoul with no planes yet, and the long-range plane freed: Seoul's routes and the
		// favourites hold its second leg without the first.
		lock (World)
		{
			World.Routes.RemoveAll(r => r.Idx == 2);
			World.Planes.Find(p => p.Idx == 3).Route = -1;
			World.Routes[0].Favorite = 1;
			World.Routes.Add(new GameServer.Route { Idx = 3, City0 = 7, City1 = 4, StopOver = 1, Planes = new[] { -1, -1, -1, -1, -1 }, Fares = new int[3] });
			World.Routes.Add(new GameServer.Route { Idx = 4, City0 = 4, City1 = 0, StopOver = 2, Favorite = 1, Planes = new[] { -1, -1, -1, -1, -1 }, Fares = new int[3] });
		}
		game.LogOut();
		game.LogIn();
		(int sort_by, bool sort_up) = (gl.SaveRouteListSortBy, gl.SaveRouteListSortUp);
		try
		{
			AirportsTests.OpenAirport(0, 0);
			g.airport_ui_manager.ViewRoute();
			SortByCity(Screen<RouteListByAirport>().SortItem, GameFixture.Find<RouteListByAirport>().route);
			AirportsTests.Back();

			g.game_main_vc.RouteList();
			RouteList list = Screen<RouteList>();
			list.OnSelectRouteListType(5);
			SortByCity(list.SortItem, list.route);
			list.TabList(1);
			RouteManagement screen = Screen<RouteManagement>();
			Assert.Equal(2, gl.SelectedRoute);
			screen.SetAirplanes();
			SelectPlanes planes = Screen<SelectPlanes>();
			planes.CheckPlane(0);
			planes.OnConfirm();
			Screen<RouteManagement>();
			// Both legs fly the plane at one schedule, as the server keeps them, and take their slots at all three stops.
			int schedule = gl.Route[0, 2].schedule;
			Assert.InRange(schedule, 1, 10);
			Assert.Equal(new[] { 3, -1, -1, -1, -1 }, gl.Route[0, 1].plane_idx);
			Assert.Equal(schedule, gl.Route[0, 1].schedule);
			Assert.Equal(new[] { 3, -1, -1, -1, -1 }, World.Routes.Find(r => r.Idx == 3).Planes);
			int[] used = { gl.UserAirport[0, 0].used_slot, gl.UserAirport[4, 0].used_slot, gl.UserAirport[7, 0].used_slot };
			NoMessageBox();
			game.LogOut();
			game.LogIn();
			Assert.Equal(used, new[] { gl.UserAirport[0, 0].used_slot, gl.UserAirport[4, 0].used_slot, gl.UserAirport[7, 0].used_slot });
		}
		finally
		{
			AirportsTests.Back();
			(gl.SaveRouteListType, gl.RouteListType) = (0, 0);
			(gl.SaveRouteListSortBy, gl.SaveRouteListSortUp) = (sort_by, sort_up);
		}
	}

	[Fact]
	public void CloseARouteFreesItsPlanesAndSlots()
	{
		using Saved saved = Save();
		RouteManagement screen = OpenFromMap(0, 4);
		int used = gl.UserAirport[4, 0].used_slot;
		screen.CloseRoute();
		Assert.Equal(34, MessageIndex());
		GameFixture.PressYes();
		Until(() => gl.RouteNum[0] == 1, "the route was not closed");
		Assert.Equal(1, gl.Route[0, 0].idx);
		Assert.Equal(-1, gl.Plane[0, gl.getPlaneArrayIndex(3)].route_idx);
		Assert.Equal(used - 4, gl.UserAirport[4, 0].used_slot);
		Assert.DoesNotContain(World.Routes, r => r.Idx == 2);
		Assert.Equal(-1, World.Planes.Find(p => p.Idx == 3).Route);
		Assert.Equal(35, MessageIndex());
	}

	[Fact]
	public void EndingACodeShareKeepsTheRoute()
	{
		using Saved saved = Save();
		lock (World)
		{
			GameServer.Route shared = World.Routes[0];
			(shared.Cs, shared.CsUserIdx, shared.CsRouteIdx, shared.CsCompanyName) = (4, 2, 101, "Red Crane Air");
		}
		game.LogOut();
		game.LogIn();
		Assert.Equal(4, gl.Route[0, 0].cs);
		OpenFromMap(0, 1).CloseRoute();
		Assert.Equal(129, MessageIndex());
		GameFixture.PressYes();
		Until(() => gl.Route[0, 0].cs == 0, "the code-share did not end");
		Assert.Equal(2, gl.RouteNum[0]);
		Assert.Equal(0, World.Routes[0].Cs);
		Assert.Equal(2, World.Routes.Count);
	}

	[Fact]
	public void SwapARoutesDirection()
	{
		using Saved saved = Save();
		RouteManagement screen = OpenFromMap(0, 1);
		screen.Swap();
		Until(() => gl.Route[0, 0].city[0] == 1, "the cities were not swapped");
		Assert.Equal(0, gl.Route[0, 0].city[1]);
		Assert.Equal((1, 0), (World.Routes[0].City0, World.Routes[0].City1));
		NoMessageBox();
	}

	[Fact]
	public void MoveARouteToTheCitysOtherAirport()
	{
		using Saved saved = Save();
		RouteManagement screen = OpenFromMap(0, 1);
		int used0 = gl.UserAirport[0, 0].used_slot, used1 = gl.UserAirport[0, 1].used_slot;
		screen.SelectChangeAirport(0);   // the start's list of other airports
		GameObject choice = screen.buttonChangeAirportIndex[0].gameObject;
		Assert.True(choice.activeSelf);
		Assert.Equal(("0", "1"), (choice.tag, choice.name));
		screen.buttonChangeAirportIndex[0].onClick.Invoke();   // pressing the choice selects it
		screen.SelectChangeAirport(2);
		Assert.Equal(212, MessageIndex());
		GameFixture.PressYes();
		Until(() => gl.Route[0, 0].airport[0] == 1, "the route did not move");
		Assert.Equal(used0 - 14, gl.UserAirport[0, 0].used_slot);
		Assert.Equal(used1 + 14, gl.UserAirport[0, 1].used_slot);
		Assert.Equal(1, World.Routes[0].Airport0);
		NoMessageBox();
	}

	[Fact]
	public void MarkAFavouriteFromTheRouteTheListAndTheAirport()
	{
		using Saved saved = Save();
		RouteManagement screen = OpenFromMap(0, 1);
		screen.TabFavorite();
		Assert.True(screen.FrameRouteMarking.activeSelf);
		screen.OnSetFavoriteMarking(2);
		Until(() => gl.Route[0, 0].favorite == 2, "the mark was not set");
		Assert.Equal(2, World.Routes[0].Favorite);
		screen.Close();

		g.game_main_vc.RouteList();
		RouteList list = Screen<RouteList>();
		list.TabFavorite(0, Vector2.zero);   // a marked route: the mark goes at once
		Until(() => gl.Route[0, 0].favorite == 0, "the mark was not cleared");
		Assert.Equal(0, World.Routes[0].Favorite);
		list.Back();

		// The airport's route list: an unmarked row opens the marks, and a mark closes them.
		AirportsTests.OpenAirport(0, 0);
		try
		{
			g.airport_ui_manager.ViewRoute();
			RouteListByAirport by_airport = Screen<RouteListByAirport>();
			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(RouteListByAirportUnit)).Length);   // Seoul's two routes
			by_airport.TabFavorite(1, Vector2.zero);
			Assert.True(by_airport.FrameRouteMarking.activeSelf);
			int marked = gl.SelectedRoute;
			by_airport.OnSetFavoriteMarking(3);
			Until(() => gl.Route[0, marked].favorite == 3, "the mark was not set from the airport");
			Assert.False(by_airport.FrameRouteMarking.activeSelf);
			Assert.Equal(3, World.Routes.Find(r => r.Idx == gl.Route[0, marked].idx).Favorite);
			NoMessageBox();
			by_airport.TabList(0);   // the route opens over the airport, where the list was
			Assert.Equal(by_airport.transform.parent, Screen<RouteManagement>().transform.parent);
			GameFixture.Find<RouteManagement>().Close();
			by_airport.Back();
		}
		finally { AirportsTests.Back(); }
	}

	[Fact]
	public void BrowseRoutesSortFilterAndSetAllFares()
	{
		using Saved saved = Save();
		g.game_main_vc.RouteList();
		RouteList list = Screen<RouteList>();
		Assert.Equal(2, list.TotalItemNum);
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(RouteListUnit)).Length);   // no template row
		Assert.Equal("2 Routes", list.textRouteNum.text);
		list.OnSelectRouteListType(5);   // favourites: none yet
		Assert.Equal(0, list.TotalItemNum);
		list.OnSelectRouteListType(0);
		list.SortItem(1);
		int fare_type = list.FareType;
		list.Fare();
		Assert.Equal((1 - fare_type, 1 - fare_type), (list.FareType, PlayerPrefs.GetInt("FARE_TYPE", 0)));
		list.Fare();

		list.SetAllRoute();
		Assert.False(list.gameObject.activeSelf);
		SetAllRouteVC all = Screen<SetAllRouteVC>();
		all.sliderFareRate.value = 120;
		all.Confirm();
		Until(() => list.gameObject.activeSelf, "setting all fares did not return to the list");
		Assert.Null(GameFixture.Find<SetAllRouteVC>());
		int basic = gl.GetBasicFare(0, 4, 0);
		Assert.Equal(new[] { (int)(basic * 1.2f), (int)(basic * 2.5f * 1.2f), (int)(basic * 5f * 1.2f) }, gl.Route[0, 1].fare);
		Assert.Equal(gl.Route[0, 1].fare, World.Routes[1].Fares);
		Assert.Equal(0, gl.Route[0, 0].fare[2]);   // route 1's planes have no first class

		list.TabList(0);
		RouteManagement screen = Screen<RouteManagement>();
		Assert.Equal(0, gl.SelectedRoute);
		screen.RouteTrend();
		Assert.Equal(gl.Route[0, 0].occupancy_class[0] + "%", Screen<RouteTrend>().textEcoPer.text);
		GameFixture.Find<RouteTrend>().Close();
		screen.OnProfitDetail();
		RouteProfitDetail detail = Screen<RouteProfitDetail>();
		Assert.Equal(Currency.currency(gl.Route[0, 0].profit[0]) + "K", detail.textNetProfit.text);   // the detail adds up to the route's profit
		detail.OnClose();
		screen.Back();
		Until(() => list.gameObject.activeSelf, "back did not show the list");
		NoMessageBox();
	}

	[Fact]
	public void CompetitorsOfARouteAndACodeShareWithTheRival()
	{
		using Saved saved = Save();
		OpenFromMap(0, 1).ViewCompetitor();
		Screen<CompetitorList>();
		Until(() => gl.CompetitorRouteNum[0] == 2, "the competitors did not come");
		Assert.Equal(gl.CompanyName[0], gl.CompetitorRoute[0, 0].company_name);
		Assert.Equal("Red Crane Air", gl.CompetitorRoute[0, 1].company_name);
		Assert.Equal(10, gl.CompetitorRoute[0, 1].schedule);
		Assert.Equal(1, gl.CompetitorRoute[0, 1].model[0]);
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(CompetitorListUnit)).Length);

		// A member of Sky Link, with its Seoul-Tokyo route closed, plans it anew: the row of Red Crane Air, Sky Link's
		// master, offers the code-share.
		GameServer.Route theirs = World.Companies[0].Routes[0];
		string id = World.UserId, pw = World.Password;
		try
		{
			lock (World)
			{
				World.AllianceId = 1;
				World.Routes.RemoveAll(r => r.Idx == 1);
				World.Planes.ForEach(p => p.Route = p.Route == 1 ? -1 : p.Route);
			}
			game.LogOut();
			game.LogIn();
			int routes = gl.RouteNum[0];
			void Request()
			{
				ViewNewRouteCompetitors();
				CompetitorListUnit row = UnityEngine.Object.FindObjectsOfType(typeof(CompetitorListUnit)).Cast<CompetitorListUnit>().Single(u => u.textCompany.text == "Red Crane Air");
				Assert.True(row.buttonCodeShare.gameObject.activeSelf);
				row.RequestCodeShare();
				Assert.Equal(143, MessageIndex());
				GameFixture.PressYes();
				Until(() => gl.RouteNum[0] == routes + 1, "no code-share route");
			}
			Request();
			Global.route shared = gl.Route[0, routes];
			Assert.Equal((1, 2), (shared.cs, shared.cs_user_idx));
			Assert.Equal(new[] { 0, 1 }, shared.city);
			GameServer.Route asked = World.Routes.Last();
			Assert.Equal((1, 2, 101, "Red Crane Air"), (asked.Cs, asked.CsUserIdx, asked.CsRouteIdx, asked.CsCompanyName));
			Assert.Equal(144, MessageIndex());

			// A new login loads the code-share row with its partner; the master's account sees its route shared out.
			GameFixture.PressYes();
			game.LogOut();
			game.LogIn();
			Assert.Equal(routes + 1, gl.RouteNum[0]);
			Assert.Equal("Red Crane Air", gl.Route[0, routes].cs_company_name);
			game.LogInAs("rival00002", "secret0002");
			Assert.Equal(("Red Crane Air", 4, 1), (gl.CompanyName[0], gl.Route[0, 0].cs, gl.Route[0, 0].cs_user_idx));

			// The master ends the code-share: the player's row of it goes too. Asked again, the player closes its row: the
			// master's route is no longer shared out.
			OpenFromMap(0, 1).CloseRoute();
			GameFixture.PressYes();
			Until(() => gl.Route[0, 0].cs == 0, "the code-share did not end");
			game.LogInAs(id, pw);
			Assert.Equal(routes, gl.RouteNum[0]);
			Request();
			GameFixture.PressYes();
			OpenFromMap(0, 1).CloseRoute();
			GameFixture.PressYes();
			Until(() => gl.RouteNum[0] == routes, "the request was not closed");
			Assert.Equal((0, 0), (theirs.Cs, theirs.CsUserIdx));
		}
		finally
		{
			game.LogInAs(id, pw);
			lock (World)
			{
				World.AllianceId = 0;
				(theirs.Cs, theirs.CsUserIdx, theirs.CsRouteIdx, theirs.CsCompanyName) = (0, 0, 0, " ");
			}
		}
	}

	[Fact]
	public void CodeShareNeedsThePartnerOnThePair()
	{
		using Saved saved = Save();
		int routes = World.Routes.Count;
		OpenFromMap(0, 4).ViewCompetitor();
		CompetitorList competitors = Screen<CompetitorList>();
		Until(() => gl.CompetitorRouteNum[0] == 1 && gl.CompetitorRoute[0, 0].company_name == gl.CompanyName[0], "the competitors did not come");   // only the player
		competitors.SelectCodeShare(0);
		GameFixture.PressYes();
		Until(() => MessageText().Contains("no_partner_route"), "the code-share was not refused");
		Assert.Equal(routes, World.Routes.Count);
	}

	/// <summary>A new route's first row is a competitor: it shows that company's promotions, not the player's at the route seen before.</summary>
	[Fact]
	public void ANewRoutesFirstCompetitorShowsNoneOfThePlayersPromotions()
	{
		using Saved saved = Save();
		UserAirport at4 = World.UserAirports.Find(a => a.City == 4);
		try
		{
			lock (World)
			{
				(at4.Promotion, at4.PromotionStartTurn) = (1, World.Turn);
				World.Routes.RemoveAll(r => r.Idx == 1);
				World.Planes.ForEach(p => p.Route = p.Route == 1 ? -1 : p.Route);
			}
			game.LogOut();
			game.LogIn();
			OpenFromMap(0, 4).Back();
			ViewNewRouteCompetitors();
			CompetitorListUnit row = GameFixture.Find<CompetitorListUnit>();
			Assert.Equal("Red Crane Air", row.textCompany.text);
			Assert.False(row.buttonPromo.gameObject.activeSelf);
			GameFixture.Find<CompetitorList>().Back();
			Screen<MakeRoute>().Close();
		}
		finally
		{
			lock (World) (at4.Promotion, at4.PromotionStartTurn) = (0, -120);
		}
	}

	[Fact]
	public void EditACabinServiceSetFromARoutesService()
	{
		using Saved saved = Save();
		OpenFromMap(0, 1).SetService();
		SelectServiceVC service = Screen<SelectServiceVC>();
		service.SelectSet(2);
		int before = gl.ServiceSatisfaction[0];
		service.ChangeSet();
		CabinServiceVC cabin = Screen<CabinServiceVC>();
		cabin.SelectSet(2);
		cabin.SelectMeal(2);
		cabin.PlusMealCount();
		cabin.PlusMealCount();
		cabin.SelectGoods(0);
		cabin.SelectGoods(3);
		cabin.inputFieldMemo.text = "Gold`class";
		cabin.InputEndMemo();
		cabin.Confirm();
		Until(() => GameFixture.Find<CabinServiceVC>() == null, "the set was not saved");
		Global.user_cabin_service set = gl.UserCabinService[2];
		Assert.Equal(("Gold class", 2, 2, 1, 1), (set.description, set.meal_level, set.meal_count, set.supply_goods[0], set.supply_goods[3]));
		Assert.Equal(set.cost[0] + 15, set.point);
		Assert.True(set.point > 15);
		Assert.True(gl.ServiceSatisfaction[0] > before, "the route's satisfaction with the set did not rise");
		CabinSet saved_set = World.CabinSets[2];
		Assert.Equal(("Gold class", 2, 2, 9, set.point), (saved_set.Memo, saved_set.MealLevel, saved_set.MealCount, saved_set.Goods, saved_set.Point));

		game.LogOut();
		game.LogIn();
		Assert.Equal("Gold class", gl.UserCabinService[2].description);
		Assert.Equal(1, gl.UserCabinService[2].supply_goods[3]);
		NoMessageBox();
	}

	[Fact]
	public void EditACabinServiceSetFromInvestmentChangesTheRoutesUsingIt()
	{
		using Saved saved = Save();
		lock (World)
			World.Routes[0].CabinSet = 1;
		game.LogOut();
		game.LogIn();
		int other = gl.Route[0, 1].service_satisfaction;
		g.game_main_vc.Manage();
		Screen<CompanyManagementVC>().OnTab(1);
		InvestmentVC investment = Screen<InvestmentVC>();
		investment.OnTouchSetService();
		CabinServiceVC cabin = Screen<CabinServiceVC>();   // on set 1
		cabin.SelectMeal(1);
		cabin.PlusMealCount();
		cabin.SelectGoods(2);
		cabin.inputFieldMemo.text = "Snack";
		cabin.InputEndMemo();
		cabin.Confirm();
		Until(() => GameFixture.Find<CabinServiceVC>() == null, "the set was not saved");
		Assert.Equal(("Snack", 1), (gl.UserCabinService[1].description, gl.UserCabinService[1].meal_level));
		Assert.Equal("Snack", investment.textSettingMemo[0].text);
		Assert.Equal(gl.getServiceSatisfaction(0, 1, 1), gl.Route[0, 0].service_satisfaction);
		Assert.NotEqual(70, gl.Route[0, 0].service_satisfaction);
		Assert.Equal(other, gl.Route[0, 1].service_satisfaction);   // on another set
		Assert.Equal("Snack", World.CabinSets[1].Memo);
		NoMessageBox();
		g.company_management_vc.OnClose();

		// A new login loads the route's satisfaction with the changed set.
		int shown = gl.Route[0, 0].service_satisfaction;
		game.LogOut();
		game.LogIn();
		Assert.Equal(shown, gl.Route[0, 0].service_satisfaction);
	}
}
