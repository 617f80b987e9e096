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
			if (GameFixture.Find<MessageMgr>() != null)
				GameFixture.Find<MessageMgr>().closeMessage();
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
}
