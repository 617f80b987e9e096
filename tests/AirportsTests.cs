using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Airports and cities: the airport scene, slots, facilities, side businesses, buying, building, upgrading and
/// managing airports, the companies at an airport, promotion, branches and city investment.</summary>
[Collection("game")]
public class AirportsTests
{
	readonly GameFixture game;

	public AirportsTests(GameFixture game) { this.game = game; }

	GameServer.World World => game.Server.World;

	static T Find<T>() where T : UnityEngine.Object => GameFixture.Find<T>();

	/// <summary>From the main screen: touch the city on the map, then its airport's go button.</summary>
	static void OpenAirport(int city, int airport)
	{
		PlanetManager planet = Find<PlanetManager>();
		planet.TouchCity(city);
		Assert.True(StandInEngine.RunUntil(() => g.gl.CityInfoOn && !g.gl.IsZooming && !SceneLoader.Cmgr.GetIsMoving(), 10), "the city panel did not open");
		planet.OnGoAirport(airport);
		Assert.True(StandInEngine.RunUntil(() => GameFixture.Scene.StartsWith("Airport") && g.airport_ui_manager != null, 10), "the airport scene did not load");
		StandInEngine.Frame();
	}

	static void Back()
	{
		if (g.airport_ui_manager == null) return;
		g.airport_ui_manager.Back();
		Assert.True(StandInEngine.RunUntil(() => GameFixture.Scene == g.gl.GameMainSceneName && SceneLoader.GameMainScene.gameObject.activeSelf, 10), "Back did not return to the main scene");
	}

	[Fact]
	public void VisitAnAirportShowsItsFiguresAndBackReturnsToTheMap()
	{
		game.LogIn();
		try
		{
			OpenAirport(0, 0);
			Assert.False(SceneLoader.GameMainScene.gameObject.activeSelf);
			AirportInfoManager info = Find<AirportInfoManager>();
			Assert.Equal("Incheon(ICN)", info.textAirportName.text);
			Assert.Equal("/ 1200", info.textTotalSlot.text);
			Assert.Equal("Blue Sky Air", info.textOwner.text);
		}
		finally { Back(); }
		Assert.Null(g.airport_ui_manager);
		Assert.NotNull(g.game_main_vc);
	}

	[Fact]
	public void AirportListsOpenTheAirportsTheyList()
	{
		game.LogIn();
		g.game_main_vc.AirportList();
		AirportListManager lists = Find<AirportListManager>();
		try
		{
			AirportList withSlots = Find<AirportList>();
			withSlots.SelectUnit(0);
			Assert.True(StandInEngine.RunUntil(() => g.airport_ui_manager != null, 10), "AirportList did not open the airport");
			Assert.Equal(withSlots.ary_idx[0], g.gl.SelectedCityforAirport * 3 + g.gl.SelectedAirportforAirport);
			Back();

			lists.OnTab(1);
			UserAirportList owned = Find<UserAirportList>();
			owned.SelectUnit(0);
			Assert.True(StandInEngine.RunUntil(() => g.airport_ui_manager != null, 10), "UserAirportList did not open the airport");
			Assert.Equal(g.gl.UserIDNum[0], g.gl.AirportInfo[g.gl.SelectedCityforAirport, g.gl.SelectedAirportforAirport].own);
		}
		finally
		{
			Back();
			lists.OnClose();
			StandInEngine.Frame();
		}
	}
}
