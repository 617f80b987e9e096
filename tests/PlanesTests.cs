using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using WorldPlane = GameServer.Plane;

/// <summary>
/// Planes: ordering and delivery, pending orders, the used market, selling and lease returns, listing on the market,
/// upgrades, renovation, the fleet screens and the auto-replace settings. Each test puts the server's world back
/// and logs in again, so the client holds what a new login loads.
/// </summary>
[Collection("game")]
public class PlanesTests
{
	readonly GameFixture game;

	public PlanesTests(GameFixture game) { this.game = game; }

	GameServer.World World => game.Server.World;

	static T Find<T>() where T : UnityEngine.Object => GameFixture.Find<T>();

	static WorldPlane Copy(WorldPlane p)
	{
		var c = (WorldPlane)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(p, null);
		c.Seats = (int[])p.Seats.Clone();
		c.Pitch = (int[])p.Pitch.Clone();
		c.Classify = (int[])p.Classify.Clone();
		return c;
	}

	/// <summary>Logs in, runs the test, then puts the world's planes, market, cash and settings back and logs in again.</summary>
	void Run(Action test)
	{
		game.LogIn();
		GameServer.World w = World;
		List<WorldPlane> planes = w.Planes.ConvertAll(Copy), market = w.Market.ConvertAll(Copy);
		long cash = w.Cash, rivalCash = w.Companies[0].Cash;
		int credit = w.Credit, max = w.OrderPlaneMax, previous = w.AutoChangePreviousLife, life = w.AutoChangeNewLife, size = w.AutoChangeNewSize;
		bool auto = w.AutoChange;
		try
		{
			test();
		}
		finally
		{
			lock (w)
			{
				w.Planes.Clear();
				w.Planes.AddRange(planes);
				w.Market.Clear();
				w.Market.AddRange(market);
				w.Cash = cash;
				w.Companies[0].Cash = rivalCash;
				w.Credit = credit;
				w.OrderPlaneMax = max;
				w.AutoChange = auto;
				w.AutoChangePreviousLife = previous;
				w.AutoChangeNewLife = life;
				w.AutoChangeNewSize = size;
			}
			MessageMgr box;
			while ((box = Find<MessageMgr>()) != null)
			{
				box.closeMessage();
				StandInEngine.Frame();
			}
			game.LogOut();
			game.LogIn();
		}
	}

	static void Until(Func<bool> done, string what, float seconds = 10)
	{
		Assert.True(StandInEngine.RunUntil(done, seconds), what);
	}

	/// <summary>Frames until a message box shows message n of the message table, then presses its ok (yes) button, which closes it.</summary>
	static void ExpectMessage(int n, bool yes = true)
	{
		Until(() => Find<MessageMgr>() != null, "no message box for msg " + n);
		StandInEngine.Frame();
		MessageMgr box = Find<MessageMgr>();
		string text = g.gl.MessageContent[n];
		Assert.StartsWith(text.Substring(0, text.IndexOf('{') < 0 ? text.Length : text.IndexOf('{')), box.textMessage.text);
		(yes ? box.buttonOk : box.buttonCancel).onClick.Invoke();
		StandInEngine.Frame();
		Assert.True(box == null, "the button left msg " + n + " open");
		StandInEngine.Frame();
	}

	/// <summary>From the main screen to the last page of an order of one model from the shop's buy or lease tab.</summary>
	static ConfirmBuyPlaneVC OpenOrder(int model, int tab)
	{
		g.game_main_vc.OrderPlane();
		Until(() => g.order_plane_vc != null, "the plane shop did not open");
		StandInEngine.Frame();
		g.order_plane_vc.SelectTab(tab);
		g.order_plane_vc.SelectModel(model);
		StandInEngine.Frame();
		Find<PlaneDetail>().NextOrSellThisPlane();
		StandInEngine.Frame();
		Find<SeatConfiguration>().Next();
		StandInEngine.Frame();
		if (tab == OrderPlaneVC.TAB_BUY)
		{
			Find<UpgradePlane>().OnSelectItem(3);
			Find<UpgradePlane>().OnNextOrUpgrade();
			StandInEngine.Frame();
		}
		Until(() => Find<ConfirmBuyPlaneVC>() != null, "the order's last page did not open");
		StandInEngine.Frame();
		return Find<ConfirmBuyPlaneVC>();
	}

	[Fact]
	public void OrderedPlaneIsDeliveredWhenItsTimeComes()
	{
		Run(() =>
		{
			Global gl = g.gl;
			int planes = gl.PlaneNum[0], level = gl.User.level, seconds = gl.PlaneDeliverSecondByLevel[level];
			gl.PlaneDeliverSecondByLevel[level] = 3;
			// The mail check (due when the two-minute timer reaches its offset, so in a full run only) sets the clock from
			// the server: mid-order it takes seconds off the countdown or sets order_done before the server's delivery
			// time. Keep it out of this test.
			typeof(GameManager).GetField("mail_timer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(g.game_mgr, 0);
			try
			{
				OpenOrder(0, OrderPlaneVC.TAB_BUY).Confirm();
				Until(() => gl.PlaneNum[0] == planes + 1, "the order was not added");
			}
			finally { gl.PlaneDeliverSecondByLevel[level] = seconds; }
			Global.plane p = gl.Plane[0, planes];
			Assert.Equal(1, p.order_status);
			Assert.Equal(1, p.coating);
			Assert.Null(g.order_plane_vc);
			Assert.Equal(World.Cash, gl.CompanyCash);
			Assert.Equal(World.Credit, gl.Credit);
			Assert.Equal(50000000 - 106100 - gl.BuyPlanePrice, gl.CompanyCash);
			Assert.True(g.game_main_vc.plane_order_buttons[0].gameObject.activeSelf);
			Assert.Equal(1, World.Planes.Last().OrderStatus);

			// The countdown ends: order_done, msg 55, and the plane flies.
			ExpectMessage(55);
			Assert.Equal(0, p.order_status);
			Assert.Equal(0, World.Planes.Last().OrderStatus);
			int satisfaction = p.satisfaction;
			game.LogOut();
			game.LogIn();
			Assert.Equal(planes + 1, gl.PlaneNum[0]);
			Assert.Equal(0, gl.Plane[0, planes].order_status);
			Assert.Equal(0, gl.Plane[0, planes].model);
			Assert.Equal(satisfaction, gl.Plane[0, planes].satisfaction);   // kept by the server
		});
	}

	[Fact]
	public void OrderWithTooLittleCashOrCreditIsRefused()
	{
		Run(() =>
		{
			Global gl = g.gl;
			int planes = World.Planes.Count;
			gl.CompanyCash = 1000;
			ConfirmBuyPlaneVC confirm = OpenOrder(3, OrderPlaneVC.TAB_BUY);
			confirm.Confirm();
			ExpectMessage(44);
			gl.CompanyCash = World.Cash;
			// The coating costs 4 credits on this model; yes opens the store over the order page.
			gl.Credit = 3;
			confirm.Confirm();
			ExpectMessage(58);
			Until(() => Find<InApp>() != null, "yes did not open the store");
			Find<InApp>().OnClose();
			StandInEngine.Run(0.5f);
			Assert.Equal(planes, World.Planes.Count);
			Assert.Equal(planes, gl.PlaneNum[0]);
			Find<ConfirmBuyPlaneVC>().Close();
			StandInEngine.Frame();
			g.order_plane_vc.Close();
			Assert.False(gl.IsOrdering);
		});
	}

	[Fact]
	public void PendingOrdersAreExpandedCancelledAndSpedUp()
	{
		Run(() =>
		{
			Global gl = g.gl;
			int planes = gl.PlaneNum[0];
			g.game_main_vc.ExpandPlaneOrder();
			ExpectMessage(170);
			Until(() => gl.User.order_plane_max == 2, "the order slot was not added");
			Assert.Equal(200, gl.Credit);
			Assert.Equal(2, World.OrderPlaneMax);

			// A lease of two planes skips the upgrades; cancelling it gives the down payment back.
			ConfirmBuyPlaneVC confirm = OpenOrder(1, OrderPlaneVC.TAB_LEASE);
			confirm.PlusCount();
			confirm.Confirm();
			Until(() => gl.PlaneNum[0] == planes + 2, "the lease was not added");
			Assert.Equal(0, gl.Plane[0, planes + 1].value);
			Assert.Equal(50000000 - 2 * (20200 + gl.BuyPlanePrice), World.Cash);
			g.game_main_vc.CancelPlaneOrder(0);
			ExpectMessage(50);
			Until(() => gl.PlaneNum[0] == planes, "the order was not cancelled");
			ExpectMessage(157);
			Assert.Equal(50000000, gl.CompanyCash);
			Assert.Empty(gl.PlaneDeliveryTime);
			Assert.Equal(planes, World.Planes.Count);

			// Express delivery: 1 credit for each 100,000 K$ of the order, plus 1, and the plane comes at once.
			OpenOrder(2, OrderPlaneVC.TAB_BUY).Confirm();
			Until(() => gl.PlaneNum[0] == planes + 1, "the order was not added");
			int credit = gl.Credit;
			g.game_main_vc.ChangePlaneOrderExpress(0);
			ExpectMessage(63);
			Until(() => gl.Credit == credit - 4, "express was not charged");
			ExpectMessage(55);
			Assert.Equal(0, gl.Plane[0, planes].order_status);
			Assert.Equal(0, World.Planes.Last().OrderStatus);
			Assert.Equal(gl.Credit, World.Credit);
		});
	}

	[Fact]
	public void OrdersBeyondTheOrderSlotsAreRefused()
	{
		Run(() =>
		{
			Global gl = g.gl;
			int planes = gl.PlaneNum[0];
			OpenOrder(0, OrderPlaneVC.TAB_LEASE).Confirm();
			Until(() => gl.PlaneNum[0] == planes + 1, "the order was not added");
			// The one slot is taken: the next order offers another slot (msg 170), as the HUD does.
			ConfirmBuyPlaneVC confirm = OpenOrder(1, OrderPlaneVC.TAB_LEASE);
			confirm.Confirm();
			ExpectMessage(170, false);
			// An order past the client's count is refused by the server, whose slots are full too.
			gl.User.order_plane_max = 2;
			confirm.Confirm();
			Until(() => Find<MessageMgr>()?.textMessage.text.Contains("[lack_of_order_slot]") == true, "the server took an order past its slots");
			Find<MessageMgr>().closeMessage();
			Assert.Equal(planes + 1, World.Planes.Count);
			// With a second slot the order is taken; at the most slots, a third is refused before it is sent.
			lock (World)
				World.OrderPlaneMax = 2;
			confirm.Confirm();
			Until(() => gl.PlaneNum[0] == planes + 2, "the second order was not added");
			OpenOrder(0, OrderPlaneVC.TAB_LEASE).Confirm();
			Until(() => Find<MessageMgr>()?.textMessage.text.Contains("[lack_of_order_slot]") == true, "a third order was not refused");
			Assert.Equal((planes + 2, planes + 2), (gl.PlaneNum[0], World.Planes.Count));
			Find<MessageMgr>().closeMessage();
			Find<ConfirmBuyPlaneVC>().Close();
			StandInEngine.Frame();
			g.order_plane_vc.Close();
		});
	}

	[Fact]
	public void UsedPlaneIsBoughtFromTheMarket()
	{
		Run(() =>
		{
			Global gl = g.gl;
			int planes = gl.PlaneNum[0];
			g.game_main_vc.OrderPlane();
			Until(() => g.order_plane_vc != null, "the plane shop did not open");
			StandInEngine.Frame();
			// On a device whose locale writes decimals with a comma, the server's decimals are read as it writes them.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			UsedPlaneList list;
			int listing = -1;
			try
			{
				g.order_plane_vc.SelectTab(OrderPlaneVC.TAB_USED);
				list = Find<UsedPlaneList>();
				Until(() => (listing = Array.FindIndex(list.usedPlane ?? new Global.used_plane[0], u => u.idx == 103)) >= 0, "the used planes were not listed");
			}
			finally { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }
			Assert.Equal((0.84f, 40.7f), (list.usedPlane[listing].speed, list.usedPlane[listing].fuel_efficiency));
			Assert.Equal("Red Crane Air", list.usedPlane[listing].company);
			Assert.Equal(gl.Plane[0, gl.PlaneArrayIndex[0][3]].satisfaction, list.usedPlane[listing].satisfaction);   // plane 3's cabin and lifetime factor
			list.TabList(listing);
			StandInEngine.Frame();
			Assert.Null(g.order_plane_vc);
			PlaneDetail detail = Find<PlaneDetail>();

			// Refused before anything is sent: more than 50 idle planes (msg 192), then too little cash (msg 44).
			gl.PlaneNum[0] = 60;
			detail.NextOrSellThisPlane();
			gl.PlaneNum[0] = planes;
			ExpectMessage(192);
			gl.CompanyCash = 1000;
			detail.NextOrSellThisPlane();
			gl.CompanyCash = World.Cash;
			ExpectMessage(44);
			Assert.Equal(2, World.Market.Count);

			detail.NextOrSellThisPlane();
			ExpectMessage(42);
			Until(() => gl.PlaneNum[0] == planes + 1, "the used plane did not join the fleet");
			ExpectMessage(41);
			Assert.Equal(50000000 - 170000, gl.CompanyCash);
			Assert.Equal(gl.CompanyCash, World.Cash);
			Assert.Equal(2, gl.Plane[0, planes].model);
			Assert.Equal(gl.Plane[0, planes].idx, World.Planes.Last().Idx);
			Assert.Single(World.Market);
			Assert.Equal(30000000 + 170000, World.Companies[0].Cash);
			// Back on the used tab, the plane is no longer listed.
			Until(() => Find<UsedPlaneList>() != null && gl.MarketUsedPlaneNum == 1, "the market was not listed again");
		});
	}

	/// <summary>From the main screen through the fleet list and the model's planes to one plane's detail.</summary>
	static PlaneDetail OpenFleetPlane(int idx)
	{
		Global gl = g.gl;
		g.game_main_vc.PlaneList();
		StandInEngine.Frame();
		PlaneList list = Find<PlaneList>();
		int model = gl.Plane[0, gl.PlaneArrayIndex[0][idx]].model;
		int row = Enumerable.Range(0, 165).First(i => list.inventory[i, 0] == model && list.inventory[i, 1] > 0);
		list.TabList(row);
		StandInEngine.Frame();
		Until(() => Find<PlaneListDetail>() != null && Find<PlaneListDetail>().buttonRenovationAll.activeSelf, "the model's planes were not listed");
		PlaneListDetail detail = Find<PlaneListDetail>();
		detail.TabList(Array.IndexOf(detail.planeArray, gl.PlaneArrayIndex[0][idx]));
		StandInEngine.Frame();
		Until(() => Find<PlaneDetail>() != null, "the plane's detail did not open");
		return Find<PlaneDetail>();
	}

	[Fact]
	public void FleetIsBrowsedDownToOnePlane()
	{
		Run(() =>
		{
			Global gl = g.gl;
			g.game_main_vc.PlaneList();
			StandInEngine.Frame();
			PlaneList list = Find<PlaneList>();
			Assert.Equal("4", list.textAllTotal.text);
			Assert.Equal("1", list.textAllUnused.text);
			Assert.Equal("1", list.textAllLease.text);
			list.Cargo();
			Assert.Equal("0", list.textAllTotal.text);
			list.Passenger();
			list.DetailAll();
			StandInEngine.Frame();
			Until(() => Find<PlaneListDetail>() != null && Find<PlaneListDetail>().buttonRenovationAll.activeSelf, "all planes were not listed");
			PlaneListDetail all = Find<PlaneListDetail>();
			all.SortItem(1);
			all.Back();
			StandInEngine.Frame();
			Find<PlaneList>().Close();
			StandInEngine.Frame();

			PlaneDetail detail = OpenFleetPlane(3);
			Assert.Equal("B777-300ER", detail.textPlaneName.text);
			Assert.Equal("350", detail.textTotalSeatNum.text);
			Assert.Equal(gl.Route[0, gl.getRouteArrayIndex(2)].city[0], gl.Route[0, gl.getRouteArrayIndex(gl.Plane[0, gl.SelectedPlaneIndex].route_idx)].city[0]);
			Assert.True(detail.buttonRouteManagement.enabled);

			// The plane's route, and back to the plane.
			detail.GoRoute();
			StandInEngine.Frame();
			RouteManagement route = Find<RouteManagement>();
			Assert.StartsWith(gl.City[gl.Route[0, gl.getRouteArrayIndex(gl.Plane[0, gl.SelectedPlaneIndex].route_idx)].city[0]].name, route.textStartCity.text);
			Assert.Null(Find<PlaneDetail>());
			route.Back();
			StandInEngine.Frame();
			detail = Find<PlaneDetail>();
			Assert.Equal("B777-300ER", detail.textPlaneName.text);
			detail.Back();
			StandInEngine.Frame();
			Until(() => Find<PlaneListDetail>() != null && Find<PlaneListDetail>().buttonRenovationAll.activeSelf, "back did not list the planes again");
			Find<PlaneListDetail>().Back();
			StandInEngine.Frame();
			Assert.NotNull(Find<PlaneList>());
			Find<PlaneList>().Close();
		});
	}

	/// <summary>Adds idle planes 5 and 6 of model 0 to the world's fleet (value 0 is a lease) and logs in again to load them.</summary>
	void AddIdlePlanes(int value5, int lifetime5, int value6, int lifetime6)
	{
		lock (World)
			foreach (var (idx, value, lifetime) in new[] { (5, value5, lifetime5), (6, value6, lifetime6) })
				World.Planes.Add(new WorldPlane { Idx = idx, Model = 0, Value = value, LifetimeLeft = lifetime, Satisfaction = 600, Speed = 0.785f,
					FlightRange = 5765, FuelEfficiency = 42.0f, Seats = new[] { 162, 0, 0 }, Pitch = new[] { 30, 0, 0 }, Route = -1 });
		game.LogOut();
		game.LogIn();
	}

	[Fact]
	public void PlanesAreSoldInBulkAndALeaseIsReturned()
	{
		Run(() =>
		{
			AddIdlePlanes(50000, 200, 0, 200);
			Global gl = g.gl;

			// The leased plane goes back: msg 64, sell_plane with option 0, msg 65.
			OpenFleetPlane(6).NextOrSellThisPlane();
			ExpectMessage(64);
			Until(() => !gl.PlaneArrayIndex[0].ContainsKey(6), "the lease was not returned");
			ExpectMessage(65);
			Assert.DoesNotContain(World.Planes, p => p.Idx == 6);
			Assert.Equal(50000000, World.Cash);
			Find<PlaneListDetail>().Close();

			// Selling plane 4 in bulk also sells plane 5, idle with less lifetime left, for 60 % of their value.
			OpenFleetPlane(4).NextOrSellThisPlane();
			StandInEngine.Frame();
			SellPlane sell = Find<SellPlane>();
			sell.SellNow();
			sell.SellNowOptionSelect();
			sell.SellNowOptionOK();
			Until(() => gl.PlaneNum[0] == 3, "the planes were not sold");
			ExpectMessage(45);
			Assert.Null(Find<SellPlane>());
			Assert.Equal(50000000 + (long)(134000 * 0.6f), gl.CompanyCash);
			Assert.Equal(gl.CompanyCash, World.Cash);
			Assert.Equal(new[] { 1, 2, 3 }, World.Planes.Select(p => p.Idx));
		});
	}

	[Fact]
	public void PlaneIsListedOnTheMarketAndWithdrawn()
	{
		Run(() =>
		{
			AddIdlePlanes(50000, 1000, 50000, 2000);
			Global gl = g.gl;

			// Too young for the used market: msg 79, nothing is listed.
			OpenFleetPlane(6).NextOrSellThisPlane();
			StandInEngine.Frame();
			Find<SellPlane>().RegisterOnMarket();
			ExpectMessage(79);
			Assert.Equal(0, World.Planes.Single(p => p.Idx == 6).OrderStatus);
			Find<SellPlane>().Close();
			Find<PlaneDetail>().Close();
			StandInEngine.Frame();

			OpenFleetPlane(5).NextOrSellThisPlane();
			StandInEngine.Frame();
			Find<SellPlane>().RegisterOnMarket();
			StandInEngine.Frame();
			SetSellPrice price = Find<SetSellPrice>();
			price.Plus();
			price.Minus();
			price.Minus();
			Assert.Equal(39800, gl.SellPriceOnUsedMarket);
			price.OK();
			Until(() => gl.Plane[0, gl.PlaneArrayIndex[0][5]].order_status == -12, "the plane was not listed");
			ExpectMessage(46);
			WorldPlane listed = World.Planes.Single(p => p.Idx == 5);
			Assert.Equal(-12, listed.OrderStatus);
			Assert.Equal(39800, listed.SellPrice);
			Find<PlaneListDetail>().Close();

			// Withdrawn: flying again.
			OpenFleetPlane(5).NextOrSellThisPlane();
			Until(() => gl.Plane[0, gl.PlaneArrayIndex[0][5]].order_status == 0, "the plane was not withdrawn");
			Assert.Equal(0, listed.OrderStatus);

			// Listed again and bought by another company before the withdrawal: sold_already removes it.
			lock (World)
				World.Planes.Remove(listed);
			gl.Plane[0, gl.PlaneArrayIndex[0][5]].order_status = -12;
			Find<PlaneDetail>().NextOrSellThisPlane();
			Until(() => !gl.PlaneArrayIndex[0].ContainsKey(5), "the sold plane was not removed");
			ExpectMessage(198);
			Assert.Equal(5, gl.PlaneNum[0]);
		});
	}

	[Fact]
	public void PlaneIsUpgradedForCredits()
	{
		Run(() =>
		{
			Global gl = g.gl;
			OpenFleetPlane(1).Uprade();
			StandInEngine.Frame();
			UpgradePlane upgrade = Find<UpgradePlane>();
			upgrade.OnSelectItem(2);
			upgrade.OnSelectItem(3);
			// Super engine (2 units) and coating (1) on a model of 106,100 K$ (3 credits a unit).
			Assert.Equal(9, gl.BuyPlaneTotalCredit);
			upgrade.OnNextOrUpgrade();
			ExpectMessage(21);
			Until(() => gl.Credit == 291, "the upgrade was not charged");
			ExpectMessage(24);
			Global.plane p = gl.Plane[0, gl.PlaneArrayIndex[0][1]];
			WorldPlane w = World.Planes.Single(x => x.Idx == 1);
			Assert.Equal((3, 1), (p.engine, p.coating));
			Assert.Equal((3, 1), (w.Engine, w.Coating));
			Assert.Equal(5765 + 2 * 576, p.flight_range);
			Assert.Equal(p.flight_range, w.FlightRange);
			Assert.InRange(p.speed, 0.863f, 0.864f);
			Assert.InRange(p.fuel_efficiency, 50.39f, 50.41f);
			Assert.Equal(291, World.Credit);
			Assert.NotNull(Find<PlaneDetail>());
		});
	}

	[Fact]
	public void PlanesAreRenovatedInBulkAndOneByOne()
	{
		Run(() =>
		{
			Global gl = g.gl;
			g.game_main_vc.PlaneList();
			StandInEngine.Frame();
			Find<PlaneList>().DetailAll();
			StandInEngine.Frame();
			Until(() => Find<PlaneListDetail>() != null && Find<PlaneListDetail>().buttonRenovationAll.activeSelf, "all planes were not listed");
			Find<PlaneListDetail>().RenovationAll();
			ExpectMessage(119);
			SetRenovation set = Find<SetRenovation>();
			set.updateDoubleHandlesSlider(0);
			Assert.Equal(new[] { "0%", "80%" }, new[] { set.textMinMax[0].text, set.textMinMax[1].text });
			// Lifetime 230 up to 250 (in tenths on the slider): planes 1 and 4, of other cabins.
			set.doubleHandlesSliderLifetime.MinValue = 23;
			set.doubleHandlesSliderLifetime.MaxValue = 26;
			set.updateDoubleHandlesSlider(1);
			set.OnPlusMinusRepeat(6);
			Assert.Equal("2", set.textTotalPlane.text);
			Global.plane one = gl.Plane[0, gl.PlaneArrayIndex[0][1]], four = gl.Plane[0, gl.PlaneArrayIndex[0][4]];
			int[] seeded = { one.satisfaction, four.satisfaction };
			set.OK();
			long cash = gl.CompanyCash;
			ExpectMessage(121);
			Until(() => gl.CompanyCash < cash, "the renovation was not paid");
			ExpectMessage(163);
			Assert.Equal(gl.CompanyCash, World.Cash);
			Assert.Equal(gl.TurnNum, one.renovated_turn);
			Assert.Equal(new[] { 1, 4 }, World.Planes.Where(p => p.RenovatedTurn > 0).Select(p => p.Idx));
			// The seeded satisfactions are what the client works out for the same cabins, and the server keeps each
			// plane's own satisfaction and half its own cost as value.
			Assert.Equal(seeded, new[] { one.satisfaction, four.satisfaction });
			Assert.Equal(new[] { (one.satisfaction, one.value), (four.satisfaction, four.value) },
				World.Planes.Where(p => p.RenovatedTurn > 0).Select(p => (p.Satisfaction, p.Value)));
			Find<PlaneListDetail>().Close();

			// One plane: a new cabin through the seat configuration and the confirmation page.
			OpenFleetPlane(3).Renovate();
			StandInEngine.Frame();
			Find<SeatConfiguration>().MinusSeat(2);
			int first = gl.BuyPlaneSeatNum[2];
			Find<SeatConfiguration>().Next();
			StandInEngine.Frame();
			cash = gl.CompanyCash;
			Find<ConfirmBuyPlaneVC>().Confirm();
			Until(() => gl.CompanyCash < cash, "the cabin was not paid");
			Until(() => Find<PlaneDetail>() != null, "the plane's detail did not come back");
			WorldPlane w = World.Planes.Single(p => p.Idx == 3);
			Assert.Equal(7, first);
			Assert.Equal(first, w.Seats[2]);
			Assert.Equal(first, gl.Plane[0, gl.SelectedPlaneIndex].seat_num[2]);
			// Lifetime 260 takes the lifetime factor's floor (0.85); the server works it out as for a bulk renovation.
			Assert.Equal((int)(gl.BuyPlaneSatisfaction * 0.85f), gl.Plane[0, gl.SelectedPlaneIndex].satisfaction);
			Assert.Equal(gl.Plane[0, gl.SelectedPlaneIndex].satisfaction, w.Satisfaction);
			Assert.Equal(gl.CompanyCash, World.Cash);
		});
	}

	[Fact]
	public void RenovationCabinPriceIsDiscountedOnceHoweverOftenAClassIsEdited()
	{
		Run(() =>
		{
			Global gl = g.gl;
			// A young plane: more than 1800 of lifetime left pays 40 % of the cabin's price.
			gl.Plane[0, gl.PlaneArrayIndex[0][3]].lifetime_left = 2000;
			OpenFleetPlane(3).Renovate();
			StandInEngine.Frame();
			int price = gl.BuyPlanePrice;
			Find<SeatConfiguration>().SelectClass(0);
			Find<SeatDetail>().SelectOption(0);
			Find<SeatDetail>().SelectOption(0);
			// Once, however often the panel refreshes: not 40 % of 40 % of 40 %.
			Assert.Equal((int)(price * 0.4f), gl.BuyPlanePrice);
		});
	}

	[Fact]
	public void AutoReplaceSettingsAreSavedAndLoaded()
	{
		Run(() =>
		{
			g.game_main_vc.Option();
			Until(() => Find<OptionVC>() != null, "the options did not open");
			Find<OptionVC>().OnTouchPlaneAutoReplace();
			StandInEngine.Frame();
			PlaneAutoChangeVC vc = Find<PlaneAutoChangeVC>();
			Assert.Equal("12", vc.textPreviousPlaneLife.text);
			vc.toggleAutoChange.isOn = true;
			vc.OnToggleAutoChange();
			vc.OnPlusMinus(1);
			vc.OnPlusMinus(2);
			vc.OnPlusMinus(5);
			vc.OnPlusMinus(5);
			vc.OnPlusMinus(5);
			vc.OK();
			Until(() => Find<PlaneAutoChangeVC>() == null, "the settings were not saved");
			Find<OptionVC>().OnTouchClose();
			Assert.True(g.gl.IsPlaneAutoChange);
			Assert.Equal((true, 130, 2190, 2), (World.AutoChange, World.AutoChangePreviousLife, World.AutoChangeNewLife, World.AutoChangeNewSize));
			game.LogOut();
			game.LogIn();
			Assert.Equal((true, 130, 2190, 2), (g.gl.IsPlaneAutoChange, g.gl.SetAutoChangePreviousPlaneLife, g.gl.SetAutoChangeNewPlaneLife, g.gl.SetAutoChangeNewPlaneSize));
		});
	}
}
