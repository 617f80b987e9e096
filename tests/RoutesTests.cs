using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine;
using UnityEngine.EventSystems;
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
		readonly SortedDictionary<int, CabinSet> sets;

		public Saved(RoutesTests test)
		{
			this.test = test;
			routes = test.World.Routes.Select(Copy).ToList();
			planes = test.World.Planes.ToDictionary(p => p.Idx, p => p.Route);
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

	/// <summary>The message box that is up, by its text.</summary>
	static string MessageText()
	{
		return Screen<MessageMgr>().textMessage.text;
	}

	static string Msg(int idx) => gl.MessageContent[idx];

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
	public void RouteNeedsABranchInOneOfItsCities()
	{
		using Saved saved = Save();
		PlanetManager map = SceneLoader.Pmgr;
		map.TouchCity(1);
		map.TouchCity(7);
		map.OnTouchReadyToMakeRoute(0);
		Assert.StartsWith(Msg(226), MessageText());
		Assert.Null(GameFixture.Find<MakeRoute>());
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
		SelectServiceVC service = Screen<SelectServiceVC>();
		service.SelectSet(3);
		service.Next();
		Screen<RouteManagement>();
		Assert.Equal(3, route.cabin_service_set);
		Assert.Equal(3, World.Routes[0].CabinSet);
	}

	[Fact]
	public void CloseARouteFreesItsPlanesAndSlots()
	{
		using Saved saved = Save();
		RouteManagement screen = OpenFromMap(0, 4);
		int used = gl.UserAirport[4, 0].used_slot;
		screen.CloseRoute();
		Assert.StartsWith(Msg(34), MessageText());
		GameFixture.PressYes();
		Until(() => gl.RouteNum[0] == 1, "the route was not closed");
		Assert.Equal(1, gl.Route[0, 0].idx);
		Assert.Equal(-1, gl.Plane[0, gl.getPlaneArrayIndex(3)].route_idx);
		Assert.Equal(used - 4, gl.UserAirport[4, 0].used_slot);
		Assert.DoesNotContain(World.Routes, r => r.Idx == 2);
		Assert.Equal(-1, World.Planes.Find(p => p.Idx == 3).Route);
		Assert.StartsWith(Msg(35), MessageText());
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
		EventSystem.current.SetSelectedGameObject(choice);
		screen.SelectChangeAirport(2);
		Assert.StartsWith(Msg(212), MessageText());
		GameFixture.PressYes();
		Until(() => gl.Route[0, 0].airport[0] == 1, "the route did not move");
		Assert.Equal(used0 - 14, gl.UserAirport[0, 0].used_slot);
		Assert.Equal(used1 + 14, gl.UserAirport[0, 1].used_slot);
		Assert.Equal(1, World.Routes[0].Airport0);
	}

	[Fact]
	public void MarkAFavouriteAndClearItFromTheList()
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
	}
}
