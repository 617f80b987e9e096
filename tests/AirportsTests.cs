using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Airports and cities: the airport scene, slots, facilities, side businesses, buying, building, upgrading and
/// managing airports, the companies at an airport, promotion, branches and city investment.</summary>
[Collection("game")]
public class AirportsTests
{
	readonly GameFixture game;

	public AirportsTests(GameFixture game) { this.game = game; }

	/// <summary>
	/// The server's own state; this file reads it freely but takes lock(World) around every change
	/// it makes.
	/// </summary>
	GameServer.World World => game.Server.World;

	static T Find<T>() where T : UnityEngine.Object => GameFixture.Find<T>();

	/// <summary>From the main screen: the city's panel on the map (touching the city when none shows it), then its airport's go button.</summary>
	internal static void OpenAirport(int city, int airport)
	{
		// The go button's index is panel * 3 + airport, because each city panel carries three
		// airport buttons: panel 2, airport 1 gives 7.
		PlanetManager planet = Find<PlanetManager>();
		planet.OnGoAirport(CityPanel(city) * 3 + airport);
		// Prefix match because the night scene is named "AirportNight"; airport_ui_manager must
		// also be set, so the scene has finished starting.
		Assert.True(StandInEngine.RunUntil(() => GameFixture.Scene.StartsWith("Airport") && g.airport_ui_manager != null, 10), "the airport scene did not load");
		StandInEngine.Frame();
	}

	/// <summary>The index of the map's city panel that shows the city, touching the city first if none does.</summary>
	static int CityPanel(int city)
	{
		PlanetManager planet = Find<PlanetManager>();
		// FindIndex gives -1 when no active panel shows the city.
		int panel = Array.FindIndex(planet.city_info, c => c.gameObject.activeSelf && c.CityIdx == city);
		// An active panel is only reused while city info is on; a stale panel with info off falls
		// through to a fresh touch.
		if (panel >= 0 && g.gl.CityInfoOn) return panel;
		// Clears an open panel for another city first, so the next touch selects this city alone
		// rather than starting a pair.
		if (g.gl.CityInfoOn) planet.OnTouchRouteInfoClear(0);
		planet.TouchCity(city);
		// Waits for zooming and camera movement to stop as well, since the panel's contents are
		// searched right after.
		Assert.True(StandInEngine.RunUntil(() => g.gl.CityInfoOn && !g.gl.IsZooming && !SceneLoader.Cmgr.GetIsMoving(), 10), "the city panel did not open");
		return Array.FindIndex(planet.city_info, c => c.gameObject.activeSelf && c.CityIdx == city);
	}

	/// <summary>Two cities on the map, then the route button: MakeRoute for a pair the company does not fly, else RouteManagement.</summary>
	static T RouteScreen<T>(int city0, int city1) where T : UnityEngine.Object
	{
		PlanetManager planet = Find<PlanetManager>();
		// Any open city info is cleared so that the two touches below pick city0 then city1 as a
		// route pair.
		if (g.gl.CityInfoOn) planet.OnTouchRouteInfoClear(0);
		planet.TouchCity(city0);
		planet.TouchCity(city1);
		planet.OnTouchReadyToMakeRoute(0);
		return Opened<T>();
	}

	/// <summary>Frames until the airport scene shows the given airport.</summary>
	static void Arrived(int city, int airport)
	{
		Assert.True(StandInEngine.RunUntil(() => GameFixture.Scene.StartsWith("Airport") && g.airport_ui_manager != null, 10), "the airport scene did not load");
		StandInEngine.Frame();
		Assert.Equal((city, airport), (g.gl.SelectedCityforAirport, g.gl.SelectedAirportforAirport));
		// The airport name label reads "name(code)", for example "Incheon(ICN)" for city 0,
		// airport 0.
		Assert.Equal(g.gl.AirportInfo[city, airport].name + "(" + g.gl.AirportInfo[city, airport].code + ")", Find<AirportInfoManager>().textAirportName.text);
	}

	internal static void Back()
	{
		// Returns at once outside the airport scene, so finally blocks may call it even when the
		// airport never opened.
		if (g.airport_ui_manager == null) return;
		g.airport_ui_manager.Back();
		Assert.True(StandInEngine.RunUntil(() => GameFixture.Scene == g.gl.GameMainSceneName && SceneLoader.GameMainScene.gameObject.activeSelf, 10), "Back did not return to the main scene");
	}

	/// <summary>The open message box's index, once one opens.</summary>
	internal static int Box()
	{
		Assert.True(StandInEngine.RunUntil(() => Find<MessageMgr>() != null, 10), "no message box");
		// The index field is private; reflection reads it so each test can check which message it
		// got, such as 26.
		return (int)typeof(MessageMgr).GetField("index", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<MessageMgr>());
	}

	/// <summary>Waits for message box idx and presses its ok (yes) button, which the box's prefab also wires to closing it.</summary>
	static void Ok(int idx)
	{
		Assert.Equal(idx, Box());
		MessageMgr box = Find<MessageMgr>();
		// Invoking onClick runs the button's listeners as a tap would.
		box.buttonOk.onClick.Invoke();
		StandInEngine.Frame();
		// Closes the box only if it still exists after the frame, so a box that closed itself is
		// not closed twice.
		if (box != null) box.closeMessage();
		StandInEngine.Frame();
	}

	static T Opened<T>() where T : UnityEngine.Object
	{
		// Each wait here and in the other helpers passes 10 as RunUntil's limit; the failure
		// message names the screen type.
		Assert.True(StandInEngine.RunUntil(() => Find<T>() != null, 10), typeof(T).Name + " did not open");
		// One more frame before the screen is returned.
		StandInEngine.Frame();
		return Find<T>();
	}

	/// <summary>Presses a button of the airport screen: it becomes the selected object, as a touch makes it.</summary>
	static void Select(Button button) { button.onClick.Invoke(); }

	/// <summary>
	/// MemberwiseClone is protected on object, so it is called through reflection; the copy is
	/// shallow, sharing any objects the fields refer to.
	/// </summary>
	static T Copy<T>(T x) => (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(x, null);

	/// <summary>
	/// Runs a job from the main screen and leaves everything as it was: back from the airport, the world's company,
	/// airports and cities restored, and a new login that loads them again.
	/// </summary>
	void Job(Action job)
	{
		// The snapshot is taken before the login, from the world as it stands.
		GameServer.World w = World;
		long cash = w.Cash;
		int credit = w.Credit, cards = w.PromotionCard, max = w.RequestSlotMax, seconds = w.SlotRequestSeconds;
		// Copies rather than the lists themselves, so changes the job makes to these objects do
		// not reach the restored values.
		var airports = w.Airports.Select(Copy).ToList();
		var mine = w.UserAirports.Select(Copy).ToList();
		var cities = w.UserCities.Select(Copy).ToList();
		game.LogIn();
		try { job(); }
		finally
		{
			// Closes boxes one at a time with a frame between, so each Find sees the next box
			// rather than the one just closed.
			while (Find<MessageMgr>() != null) { Find<MessageMgr>().closeMessage(); StandInEngine.Frame(); }
			Back();
			// Restored under the world's lock, the same lock the tests take for their own changes
			// to it.
			lock (w)
			{
				w.Cash = cash; w.Credit = credit; w.PromotionCard = cards; w.RequestSlotMax = max; w.SlotRequestSeconds = seconds;
				w.Airports = airports; w.UserAirports = mine; w.UserCities = cities;
			}
			// Logging out and in again makes the client load the restored world instead of keeping
			// what the job left.
			game.LogOut();
			game.LogIn();
		}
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
			// The fuel tank gauge fills with the fuel held, as the slot, counter and office gauges fill with their usage.
			Assert.Equal(0.11 + 0.78 * World.HoldingFuel / (80 * World.UserAirports.Sum(a => a.FuelTank)), g.airport_ui_manager.imageTankPer.fillAmount, 3);
		}
		finally { Back(); }
		// After Back the airport manager reference is gone and the main screen's controller is
		// present again.
		Assert.Null(g.airport_ui_manager);
		Assert.NotNull(g.game_main_vc);
	}

	[Fact]
	public void AtTheCitysNightHoursTheNightSceneShowsNightPlanes()
	{
		game.LogIn();
		// The game clock and the real clock are both saved so the game time can be moved on by the
		// time this test took.
		long saved = g.gl.CurrentTime;
		float start = Time.realtimeSinceStartup;
		// Seoul's hour is the UTC hour; 20:00 yesterday is night there.
		g.gl.CurrentTime = long.Parse(DateTime.UtcNow.AddDays(-1).ToString("yyyyMMdd") + "200000");
		try
		{
			OpenAirport(0, 0);
			Assert.Equal("AirportNight", GameFixture.Scene);
			Assert.NotNull(Find<NightPlane>());
		}
		finally
		{
			Back();
			// Restores the saved game time plus the whole seconds of real time spent; the cast
			// drops the fraction.
			g.gl.CurrentTime = Etc.Classes.Date.DateFunc.getTimeSince(saved, (int)(Time.realtimeSinceStartup - start));
		}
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
			// The list's first entry holds the combined index city * 3 + airport of the airport it
			// opens.
			Assert.Equal(withSlots.ary_idx[0], g.gl.SelectedCityforAirport * 3 + g.gl.SelectedAirportforAirport);
			Back();

			lists.OnTab(1);
			UserAirportList owned = Find<UserAirportList>();
			owned.SelectUnit(0);
			Assert.True(StandInEngine.RunUntil(() => g.airport_ui_manager != null, 10), "UserAirportList did not open the airport");
			// Every airport in the owned tab must belong to the logged-in company's id.
			Assert.Equal(g.gl.UserIDNum[0], g.gl.AirportInfo[g.gl.SelectedCityforAirport, g.gl.SelectedAirportforAirport].own);
		}
		finally
		{
			Back();
			lists.OnClose();
			StandInEngine.Frame();
		}
	}

	[Fact]
	public void RouteScreensAndAnAlarmOpenTheirAirports()
	{
		Job(() =>
		{
			// MakeRoute's airport button: Back returns to MakeRoute.
			RouteScreen<MakeRoute>(0, 7).AirportFromMakeRoute(1);
			Arrived(7, 0);
			Back();
			Opened<MakeRoute>().Close();

			// Cities 0 and 1 give RouteManagement rather than MakeRoute, so this pair is one the
			// company flies.
			RouteManagement route = RouteScreen<RouteManagement>(0, 1);
			route.SelectStartAirport();
			Arrived(0, 0);
			Back();
			route = Opened<RouteManagement>();
			route.SelectEndAirport();
			Arrived(1, 0);
			Back();
			Opened<RouteManagement>().Close();

			// The seeded alarm of too few counters at Incheon.
			g.game_main_vc.Alarm();
			AlarmVC alarms = Opened<AlarmVC>();
			Assert.True(StandInEngine.RunUntil(() => alarms.alarm_list != null && alarms.alarm_list.Count > 0, 10), "no alarms came");
			alarms.SelectTab(0);
			// Picks the alarm by its idx, 7, rather than its position in the list.
			alarms.OnGoAlarm(alarms.alarm_list.FindIndex(a => a.idx == 7));
			Arrived(0, 0);
		});
	}

	[Fact]
	public void SlotRequestIsGrantedWhenItsCountdownEnds()
	{
		Job(() =>
		{
			// A two-second countdown lets the grant come inside the 15 given to RunUntil below.
			World.SlotRequestSeconds = 2;
			OpenAirport(0, 0);
			g.airport_ui_manager.Slot();
			SlotManager slots = Opened<SlotManager>();
			// Three presses request three slots, as the request_slot check below shows.
			slots.OnPlus(); slots.OnPlus(); slots.OnPlus();
			slots.RequestSlot();
			Ok(26);
			Assert.Equal(3, g.gl.UserAirport[0, 0].request_slot);
			Assert.True(g.gl.RemainSlotRequestSecond[0] > 0);
			g.airport_ui_manager.Slot();
			slots = Opened<SlotManager>();
			Assert.Equal("3", slots.textRequestSlotNum.text);
			// When the HUD's countdown ends, GameManager asks request_slot_done and the slots become owned; the open screen follows.
			Assert.True(StandInEngine.RunUntil(() => g.gl.UserAirport[0, 0].owned_slot == 33, 15), "the request was not granted");
			Ok(56);
			Assert.Equal(33, World.UserAirports.First(u => u.City == 0 && u.Index == 0).OwnedSlot);
			Assert.Equal("0", slots.textRequestSlotNum.text);
			slots.Close();
			StandInEngine.Frame();
			// Closing must also remove the request screen's clone from the airport scene.
			Assert.Null(SceneLoader.AirportScene.transform.Find("RequestSlotsVC(Clone)"));
		});
	}

	[Fact]
	public void UrgentSlotRequestIsGrantedAtOnceForCredit()
	{
		Job(() =>
		{
			// From MakeRoute's slot button of the route's first airport, which shows the new free slots.
			MakeRoute route = RouteScreen<MakeRoute>(0, 7);
			route.OnRequestSlot(0);
			SlotManager slots = Opened<SlotManager>();
			// MaxSlot fills in the largest request before the urgent one is sent.
			slots.MaxSlot();
			slots.UrgentRequestSlot();
			Ok(77);
			Ok(56);
			Assert.Equal(55, g.gl.UserAirport[0, 0].owned_slot);
			// The route unit shows free slots, owned less used, so it must follow the new 55.
			Assert.Equal((55 - g.gl.UserAirport[0, 0].used_slot).ToString(), route.make_route_unit[0].textSlotValue.text);
			Assert.Equal(World.Credit, g.gl.Credit);
			// The seeded 300 credit less the urgent request's 10.
			Assert.Equal(300 - 10, World.Credit);
		});
	}

	[Fact]
	public void SlotRequestIsRefusedAtThreeQuartersOwnedAndWhenTheAirportLacksSlots()
	{
		Job(() =>
		{
			OpenAirport(1, 0);
			int owned = g.gl.UserAirport[1, 0].owned_slot;
			// Only the client's copy is raised, so the three-quarters check happens before any
			// request reaches the server; the count is put back right after.
			g.gl.UserAirport[1, 0].owned_slot = 1000;
			g.airport_ui_manager.Slot();
			Ok(215);
			g.gl.UserAirport[1, 0].owned_slot = owned;

			// Another company took the free slots since the company was loaded.
			lock (World) World.Airports.First(a => a.City == 1).TotalSlot = 50;
			g.airport_ui_manager.Slot();
			SlotManager slots = Opened<SlotManager>();
			slots.MaxSlot();
			slots.RequestSlot();
			Ok(97);
			// The refusal also brings the client's used slot count up to the server's figure.
			Assert.Equal(20 + 24, g.gl.AirportInfo[1, 0].used_slot);
			Assert.Equal(0, g.gl.UserAirport[1, 0].request_slot);
		});
	}

	[Fact]
	public void PendingSlotRequestsAreHurriedCancelledAndExpanded()
	{
		Job(() =>
		{
			PlanetManager planet = Find<PlanetManager>();
			// Panel * 3 is the first airport button of city 4's panel.
			planet.OnRequestSlot(CityPanel(4) * 3);
			SlotManager slots = Opened<SlotManager>();
			slots.OnPlus(); slots.OnPlus();
			slots.RequestSlot();
			Ok(26);
			GameMainVC hud = g.game_main_vc;
			// A pending request shows its button on the main screen's HUD.
			Assert.True(hud.slot_request_buttons[0].gameObject.activeSelf);

			// Cancelling asks for confirmation (172) and then reports (27); both client and server
			// must drop the request.
			hud.CancelSlotRequest(0);
			Ok(172);
			Ok(27);
			Assert.Equal(0, g.gl.UserAirport[4, 0].request_slot);
			Assert.Equal(0, World.UserAirports.First(u => u.City == 4).RequestSlot);

			planet.OnRequestSlot(CityPanel(4) * 3);
			slots = Opened<SlotManager>();
			slots.OnPlus();
			slots.RequestSlot();
			Ok(26);
			// Hurrying the pending request costs credit: 300 less 5 is checked below.
			hud.ChangeSlotRequestExpress(0);
			Ok(77);
			Assert.True(StandInEngine.RunUntil(() => g.gl.UserAirport[4, 0].owned_slot == 7, 10), "the hurried request was not granted");
			Ok(56);
			Assert.Equal(300 - 5, World.Credit);

			hud.ExpandSlotRequest();
			Ok(171);
			// Expanding raises the number of requests the company may keep pending; the client's
			// and server's maximum must both reach 3.
			Assert.True(StandInEngine.RunUntil(() => g.gl.User.request_slot_max == 3, 10));
			Assert.Equal(3, World.RequestSlotMax);
		});
	}

	[Fact]
	public void CountersAndFuelTanksAreAdded()
	{
		Job(() =>
		{
			// The counter from MakeRoute's counter button of the route's first airport, the fuel tank from the airport.
			MakeRoute route = RouteScreen<MakeRoute>(0, 7);
			// Unit 1 here is the counter button of the route's first airport.
			route.OnRequestSub(1);
			RequestSubManager sub = Opened<RequestSubManager>();
			sub.OnPlus();
			sub.RequestSub();
			Ok(26);
			Assert.Equal(5, g.gl.UserAirport[0, 0].counter);
			Assert.Equal(5, World.UserAirports[0].Counter);
			// Incheon's 18 weekly flights over what 5 counters serve, as the screen worked it out and as a new login loads it.
			Assert.Equal(100.0 * 18 / (5 * GameServer.World.CounterFlights), g.gl.UserAirport[0, 0].counter_usage, 3);
			float usage = g.gl.UserAirport[0, 0].counter_usage;
			route.Close();
			game.LogOut();
			game.LogIn();
			Assert.Equal(usage, g.gl.UserAirport[0, 0].counter_usage, 3);

			OpenAirport(0, 0);

			int tanks = g.gl.UserAirport[0, 0].fuel_tank;
			// RequestSub adds the facility whose button was selected last, here the fuel tank.
			Select(g.airport_ui_manager.buttonTank);
			g.airport_ui_manager.RequestSub();
			sub = Opened<RequestSubManager>();
			sub.OnPlus();
			sub.RequestSub();
			Ok(26);
			Assert.Equal(tanks + 1, g.gl.UserAirport[0, 0].fuel_tank);
			// 30 credit went on the counter and tank together, as both client and server show.
			Assert.Equal(300 - 30, g.gl.Credit);
			Assert.Equal(300 - 30, World.Credit);
		});
	}

	[Fact]
	public void WarehouseIsBuiltAndNotDemolishedUnderCargoRoutes()
	{
		Job(() =>
		{
			OpenAirport(0, 0);
			Select(g.airport_ui_manager.buttonCargo);
			g.airport_ui_manager.BuildSub();
			Opened<BuildSubManager>().Build();
			Ok(26);
			Assert.Equal(1, g.gl.UserAirport[0, 0].warehouse);
			Assert.Equal(1, World.UserAirports[0].Warehouse);

			// Only the client's route is marked, so the demolish is refused before reaching the
			// server; classify is reset at once because Job restores server state only.
			g.gl.Route[0, 0].classify = 1;
			try
			{
				Select(g.airport_ui_manager.buttonCargo);
				g.airport_ui_manager.BuildSub();
				Opened<BuildSubManager>().Build();
				// A second Build on the built warehouse is refused with box 59, leaving the
				// server's warehouse in place.
				Ok(59);
			}
			finally { g.gl.Route[0, 0].classify = 0; }
			Assert.Equal(1, World.UserAirports[0].Warehouse);
		});
	}

	[Fact]
	public void HotelIsBoughtForTheCity()
	{
		Job(() =>
		{
			OpenAirport(0, 0);
			g.airport_ui_manager.SubBusiness((int)Global.SubBusinessType.Hotel);
			Opened<SubBusinessManager>().OnSetBusiness();
			Ok(30);
			Ok(26);
			// The hotel shows at both airport 0 and airport 2 of the city, as it is bought for the
			// city.
			Assert.Equal(1, g.gl.UserAirport[0, 0].hotel);
			Assert.Equal(1, g.gl.UserAirport[0, 2].hotel);
			// The seeded 50,000,000 cash less the hotel's 20,000.
			Assert.Equal(50000000 - 20000, g.gl.CompanyCash);
			Assert.Equal(1, World.UserAirports[0].Hotel);
			Assert.Equal(World.Cash, g.gl.CompanyCash);
		});
	}

	[Fact]
	public void AirportIsBoughtUnlessAnotherCompanyHoldsItNow()
	{
		Job(() =>
		{
			OpenAirport(2, 0);
			g.airport_ui_manager.BuyAirport();
			BuyAirportManager buy = Opened<BuyAirportManager>();
			// The button starts enabled: the price is in once its text is.
			Assert.True(StandInEngine.RunUntil(() => buy.textCash.text != "", 10), "no price came");
			buy.BuyAirport();
			Ok(124);
			Assert.True(StandInEngine.RunUntil(() => g.gl.AirportInfo[2, 0].own == 1, 10), "the airport was not bought");
			Assert.Equal(1, World.Airports.First(a => a.City == 2).Own);
			Assert.Equal(World.Cash, g.gl.CompanyCash);
			Assert.Equal("Blue Sky Air", Find<AirportInfoManager>().textOwner.text);
			Back();
			// An owned airport's name comes from the server from now on.
			game.LogOut();
			game.LogIn();
			// After a new login the bought airport's name and code are those the server holds.
			Assert.Equal(("John F. Kennedy", "JFK"), (g.gl.AirportInfo[2, 0].name, g.gl.AirportInfo[2, 0].code));

			// The rival bought the next one since the company was loaded.
			lock (World) World.Airports.First(a => a.City == 4).Own = 2;
			OpenAirport(4, 0);
			g.airport_ui_manager.BuyAirport();
			buy = Opened<BuyAirportManager>();
			Assert.True(StandInEngine.RunUntil(() => buy.textCash.text != "", 10), "no price came");
			buy.BuyAirport();
			Ok(124);
			// Box 190 follows the purchase prompt, and the client takes the rival's ownership and
			// name from the reply.
			Ok(190);
			Assert.Equal(2, g.gl.AirportInfo[4, 0].own);
			Assert.Equal("Red Crane Air", g.gl.AirportInfo[4, 0].owner);
		});
	}

	[Fact]
	public void NewAirportIsBuiltAndItsConstructionCancelled()
	{
		Job(() =>
		{
			PlanetManager planet = Find<PlanetManager>();
			planet.OnBuildAirport(CityPanel(2));
			BuildAirport build = Opened<BuildAirport>();
			build.airport_name.text = "Abc";
			build.airport_code.text = "LBT";
			// Three attempts: the name "Abc" gives 107, the taken code "ICN" gives 108 then 189,
			// and "Liberty" with "LBT" gives 108 then 109.
			build.OnTouchBuild();
			Ok(107);
			build.airport_name.text = "Liberty";
			build.airport_code.text = "ICN";
			build.OnTouchBuild();
			Ok(108);
			Ok(189);
			build.airport_code.text = "LBT";
			build.OnTouchBuild();
			Ok(108);
			Ok(109);
			Assert.Equal(World.Turn + GameServer.World.AirportBuildTurns, g.gl.AirportBuildEndTurn);
			// Level -2 marks the site as under construction; cancelling sets it to -3.
			Assert.Equal(-2, g.gl.AirportInfo[2, 1].level);
			Assert.Equal("LBT", World.Airports.Single(a => a.City == 2 && a.Index == 1).Code);
			Assert.True(g.game_main_vc.airport_build_button.gameObject.activeSelf);

			g.game_main_vc.CancelAirportBuild();
			Ok(164);
			Ok(165);
			Assert.Equal(0, g.gl.AirportBuildEndTurn);
			Assert.Equal(-3, g.gl.AirportInfo[2, 1].level);
			Assert.DoesNotContain(World.Airports, a => a.City == 2 && a.Index == 1);
			// Cash is back at the seeded 50,000,000 after the cancellation.
			Assert.Equal(50000000, g.gl.CompanyCash);

			// Another company started building on the site since the company was loaded.
			lock (World) World.Airports.Add(new GameServer.Airport { City = 2, Index = 1, Own = 2, Name = "Newark", Code = "EWR", Level = -2 });
			planet.OnBuildAirport(CityPanel(2));
			// The rival's site gives box 114 as soon as the build screen is asked for.
			Ok(114);
		});
	}

	[Fact]
	public void OwnedAirportIsUpgraded()
	{
		Job(() =>
		{
			OpenAirport(0, 0);
			g.airport_ui_manager.UpgradeAirport();
			UpgradeAirportManager upgrade = Opened<UpgradeAirportManager>();
			// The button starts enabled: the cost is in once its text is, else the upgrade could overtake get_airport_info.
			Assert.True(StandInEngine.RunUntil(() => upgrade.textUpgradeCost.text != "", 10), "no cost came");
			upgrade.UpgradeAirport();
			Ok(115);
			Assert.True(StandInEngine.RunUntil(() => g.gl.AirportInfo[0, 0].level == 7, 10), "the airport was not upgraded");
			// The upgrade takes total slots from the 1200 the visit test shows to 1300.
			Assert.Equal(1300, g.gl.AirportInfo[0, 0].total_slot);
			Assert.Equal(7, World.Airports[0].Level);
			Assert.Equal(World.Cash, g.gl.CompanyCash);
		});
	}

	[Fact]
	public void OwnedAirportFeesNameAndSale()
	{
		Job(() =>
		{
			OpenAirport(0, 0);
			g.airport_ui_manager.AirportManagement();
			AirportManagement manage = Opened<AirportManagement>();
			// One step up the fee makes next turn's slot cost 6.
			manage.OnMinusPlusCost(1);
			manage.OnSetting();
			Ok(26);
			Assert.Equal(6, g.gl.AirportInfo[0, 0].slot_cost_next);
			Assert.Equal(6, World.Airports[0].SlotCostNext);

			g.airport_ui_manager.AirportManagement();
			manage = Opened<AirportManagement>();
			manage.SetAirportName();
			manage.inputAirportName.text = "Inc";
			manage.inputAirportCode.text = "ICX";
			manage.Ok();
			// The name "Inc" with code "ICX" is refused with box 201; the longer name then goes
			// through with the same code.
			Ok(201);
			manage.inputAirportName.text = "Incheon Intl";
			manage.Ok();
			Ok(26);
			Assert.Equal("ICX", g.gl.AirportInfo[0, 0].code);
			Assert.Equal("Incheon Intl", World.Airports[0].Name);

			manage.SellAirport();
			Ok(123);
			Assert.True(StandInEngine.RunUntil(() => g.gl.AirportInfo[0, 0].own == 0, 10), "the airport was not sold");
			Assert.Equal(0, World.Airports[0].Own);
			// Sale price is 1200 × 2000 × 9 / 10 = 2,160,000 in integer steps, added to the seeded
			// 50,000,000.
			Assert.Equal(50000000 + 1200 * 2000 * 9 / 10, g.gl.CompanyCash);
		});
	}

	[Fact]
	public void CompanyListShowsTheCompaniesAtTheAirport()
	{
		Job(() =>
		{
			OpenAirport(0, 0);
			g.airport_ui_manager.CompanyList();
			CompanyList list = Opened<CompanyList>();
			Assert.True(StandInEngine.RunUntil(() => list.airport_company.Count > 0, 10), "no companies came");
			Assert.Equal(new[] { "Blue Sky Air", "Red Crane Air" }, list.airport_company.Select(c => c.company_name));
			// The second company in the list, the rival, holds 12 slots here.
			Assert.Equal(12, list.airport_company[1].owned_slot);
			list.CloseCompanyList();
		});
	}

	[Fact]
	public void CityPromotionStartsAndIsListed()
	{
		Job(() =>
		{
			OpenAirport(0, 0);
			g.airport_ui_manager.Promotion();
			Opened<Promotion>().OnBasicPromotion();
			Ok(186);
			Ok(26);
			// The promotion flag is read at index [0, 1] of UserAirport.
			Assert.Equal(1, g.gl.UserAirport[0, 1].promotion);
			Assert.Equal(1, g.gl.PromotionCard);
			Assert.Equal(1, World.UserAirports[0].Promotion);
			Assert.Equal(World.Cash, g.gl.CompanyCash);
			Back();

			Find<PlanetManager>().OnStartPromotion(CityPanel(1));
			Opened<Promotion>().OnBasicPromotion();
			Ok(186);
			Ok(26);
			// Both promotions together use up the company's promotion cards on the server.
			Assert.Equal(0, World.PromotionCard);

			g.game_main_vc.Promotion();
			CurrentPromotionVC current = Opened<CurrentPromotionVC>();
			// The current promotions list both cities in start order.
			Assert.Equal(new[] { g.gl.City[0].name, g.gl.City[1].name }, current.textCityName.Select(t => t.text));
			current.Close();
		});
	}

	[Fact]
	public void BranchOpensAndInvestmentNeedsARoute()
	{
		Job(() =>
		{
			PlanetManager planet = Find<PlanetManager>();
			planet.OnInvestCity(CityPanel(1));
			// Tokyo is a hub city: its branch button is on, and "Not a hub" is hidden with its frame.
			Assert.True(Opened<CityInvestmentVC>().buttonBranch.enabled);
			// activeInHierarchy is false when the text or its frame is hidden.
			Assert.False(Find<CityInvestmentVC>().textNonHub.gameObject.activeInHierarchy);
			Find<CityInvestmentVC>().OnBranchOpen();
			Ok(219);
			Assert.True(StandInEngine.RunUntil(() => g.gl.UserCity[0, 1].branch == 1, 10), "the branch did not open");
			// The seeded 50,000,000 cash less 100,000 for the branch.
			Assert.Equal(50000000 - 100000, g.gl.CompanyCash);
			Assert.Equal(1, World.UserCities.First(c => c.City == 1).Branch);

			planet.OnInvestCity(CityPanel(1));
			CityInvestmentVC invest = Opened<CityInvestmentVC>();
			invest.OnPlus();
			invest.OnPlus();
			// Two presses give investment level 2, shown as "$800K" and stored as 800 on both
			// client and server.
			Assert.Equal("$800K", invest.textInvestmentCost.text);
			invest.OnConfirm();
			Assert.True(StandInEngine.RunUntil(() => g.gl.UserCity[0, 1].invest_level == 2, 10), "the investment was not set");
			Assert.Equal((2, 800), (World.UserCities.First(c => c.City == 1).InvestLevel, World.UserCities.First(c => c.City == 1).InvestCost));
			Assert.Equal(800, g.gl.UserCity[0, 1].invest_cost);

			// JFK's city has no route of the company.
			OpenAirport(2, 0);
			g.airport_ui_manager._CityInfoManager.OnCityInvestment();
			invest = Opened<CityInvestmentVC>();
			invest.OnPlus();
			invest.OnConfirm();
			// City 2 has no route of the company, so the investment is refused with box 223 and no
			// city record is created.
			Ok(223);
			Assert.DoesNotContain(World.UserCities, c => c.City == 2);
			invest.OnClose();
		});
	}

	[Fact]
	public void CityInvestmentListOpensACity()
	{
		Job(() =>
		{
			// The company management screen's investment tab.
			g.game_main_vc.Manage();
			Opened<CompanyManagementVC>().OnTab(1);
			StandInEngine.Frame();
			Find<InvestmentVC>().OnCityInvestment();
			CityInvestmentListVC list = Opened<CityInvestmentListVC>();
			list.SelectUnit(1);
			Opened<CityInvestmentVC>();
			// Unit 1 of the list must select the city at position 1 of CurrentCityList.
			Assert.Equal(list.CurrentCityList[1], g.gl.SelectedInvestmentCityIdx);
			Find<CityInvestmentVC>().OnClose();
			list.OnClose();
			g.company_management_vc.OnClose();
		});
	}

	/// <summary>On the flat map a city whose airports are all full shows its dot red; after a slot frees up, the turn-over's
	/// reload shows it plain again.</summary>
	[Fact]
	public void AFullCitysDotTurnsPlainOnceASlotFrees()
	{
		GameServer.Airport heathrow = World.Airports.Single(a => a.City == 4);
		int total = heathrow.TotalSlot;
		// The map settings are saved because this test switches to the flat map; it uses no Job,
		// so its finally block undoes its own changes.
		var map = (g.gl.MapType, g.gl.GameMainSceneName);
		Color Dot()
		{
			// city_symbols is private to MapManager2D; element 4 is city 4's symbol, whose public
			// color field gives the dot's colour.
			object symbol = ((Array)typeof(MapManager2D).GetField("city_symbols", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SceneLoader.Mmgr)).GetValue(4);
			return (Color)symbol.GetType().GetField("color").GetValue(symbol);
		}
		try
		{
			// Setting total slots to the slots the company owns leaves the city's one airport with
			// none free.
			lock (World) heathrow.TotalSlot = World.UserAirports.Single(u => u.City == 4).OwnedSlot;
			game.LogOut();
			(g.gl.MapType, g.gl.GameMainSceneName) = (1, "GameMain_2D");
			// The login loads the flat map scene set just above.
			game.LogIn();
			Assert.True(SceneLoader.Mmgr is MapManager2D);
			Assert.Equal(g.gl.Red, Dot());

			lock (World) heathrow.TotalSlot = total;
			// Asks for the user data again, as the turn-over does, so the freed slots reach the
			// client.
			g.game_mgr.GetComponent<Login>().startRequestLoadUserData(true);
			Assert.True(StandInEngine.RunUntil(() => g.gl.AirportInfo[4, 0].total_slot == total, 10), "the reload did not come");
			// One more frame after the data arrives before the dot's colour is read.
			StandInEngine.Frame();
			Assert.Equal(Color.white, Dot());
		}
		finally
		{
			lock (World) heathrow.TotalSlot = total;
			// Closes the turn-over screen if the reload left one open.
			Find<TurnOverVC>()?.OnTouchDestroy();
			game.LogOut();
			(g.gl.MapType, g.gl.GameMainSceneName) = map;
			game.LogIn();
		}
	}
}
