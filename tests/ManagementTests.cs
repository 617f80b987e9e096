using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Company management: staff, service investment, fuel, quests, M&amp;A bids, reports and graphs.</summary>
[Collection("game")]
public class ManagementTests
{
	readonly GameFixture game;

	public ManagementTests(GameFixture game) { this.game = game; }

	static T Find<T>() where T : Object => GameFixture.Find<T>();

	/// <summary>
	/// Fails the test with the given text when the condition is still false after that many seconds
	/// of engine time.
	/// </summary>
	static void Until(Func<bool> done, string what, float seconds = 15) => Assert.True(StandInEngine.RunUntil(done, seconds), what);

	/// <summary>Runs the opener, then frames until its screen has started.</summary>
	static T Open<T>(Action opener) where T : Object
	{
		opener();
		Until(() => Find<T>() != null, "no " + typeof(T).Name);
		// One more frame lets the new screen's startup run, so the fields a test reads are already
		// filled.
		StandInEngine.Frame();
		return Find<T>();
	}

	/// <summary>The company management screen on the given tab (0 staff, 1 investment, 2 M&amp;A).</summary>
	static void OpenManagement(int tab)
	{
		Open<CompanyManagementVC>(g.game_main_vc.Manage);
		// The tab is switched after the screen exists, because OnTab acts on the screen Manage
		// opened.
		g.company_management_vc.OnTab(tab);
		StandInEngine.Frame();
	}

	static void CloseAll()
	{
		// Destroying the root removes a screen together with anything parented under it. Only the
		// first instance of each type is found, so a second copy of the same screen would stay
		// open.
		foreach (Type t in new[] { typeof(MessageMgr), typeof(FuelTradeVC), typeof(AdvertisementVC), typeof(MnABiddingVC), typeof(MnABiddingResultVC),
			typeof(CompanyManagementVC), typeof(Quest), typeof(GraphVC), typeof(ReportVC) })
			if (Object.FindObjectOfType(t) is Component c)
				Object.Destroy(c.transform.root.gameObject);
		// Unity destroys objects at the end of a frame, so this frame makes FindObjectOfType stop
		// returning them.
		StandInEngine.Frame();
	}

	/// <summary>
	/// Throws when no message box is open, so callers wait for one first.
	/// </summary>
	static string Message => Find<MessageMgr>().textMessage.text;

	static void CloseMessage()
	{
		Until(() => Find<MessageMgr>() != null, "no message box");
		// This closes the box through its own close method rather than pressing a button.
		Find<MessageMgr>().closeMessage();
		StandInEngine.Frame();
	}

	[Fact]
	public void StaffChangesAreSavedOnCloseAndLoadedAgain()
	{
		game.LogIn();
		GameServer.World world = game.Server.World;
		try
		{
			OpenManagement(0);
			HumanVC human = Find<HumanVC>();
			// Both rates start at 2, the value the finally block restores. Salary button 0 moves
			// SalaryRate to 1 and rate button 1 moves EmployeeRate to 3.
			human.OnTouchRateButton(1);
			human.OnTouchSalaryButton(0);
			g.company_management_vc.OnClose();
			Until(() => Find<CompanyManagementVC>() == null, "the screen did not close after the save");
			// The world holds the new rates only after OnClose has saved them and the screen has
			// closed.
			Assert.Equal((1, 3), (world.SalaryRate, world.EmployeeRate));

			game.LogOut();
			game.LogIn();
			Assert.Equal((1, 3), (g.gl.SalaryRate, g.gl.EmployeeRate));
		}
		finally
		{
			CloseAll();
			// The chained assignment puts all four values back to 2 on the server and the client.
			world.SalaryRate = world.EmployeeRate = g.gl.SalaryRate = g.gl.EmployeeRate = 2;
		}
	}

	[Fact]
	public void SalaryOverTheBasisAsksFirstAndAFailedSaveRollsBack()
	{
		game.LogIn();
		try
		{
			OpenManagement(0);
			Find<HumanVC>().OnTouchSalaryButton(1);
			Until(() => Find<MessageMgr>() != null, "no confirmation");
			// A salary above the basis first asks with message 99, and the rate stays 2 until yes
			// is pressed.
			Assert.Equal(g.gl.MessageContent[99], Message);
			Assert.Equal(2, g.gl.SalaryRate);
			GameFixture.PressYes();
			Assert.Equal(3, g.gl.SalaryRate);

			// With the server stopped, the save on close fails. After the client's retries an
			// error box appears, the rate rolls back to 2 and the screen stays open.
			game.Server.Stop();
			g.company_management_vc.OnClose();
			Until(() => Find<MessageMgr>() != null, "no error after the retries", 30);
			Assert.Equal(2, g.gl.SalaryRate);
			Assert.NotNull(Find<CompanyManagementVC>());
		}
		finally
		{
			// A new server is started on the same port because the test stopped the fixture's
			// server.
			game.Server = GameServer.Server.Start(game.Port);
			CloseAll();
			g.gl.SalaryRate = 2;
		}
	}

	[Fact]
	public void ServiceInvestmentIsSavedOnTabChangeAndAdvertisementShowsItsExpense()
	{
		game.LogIn();
		GameServer.World world = game.Server.World;
		try
		{
			OpenManagement(1);
			InvestmentVC investment = Find<InvestmentVC>();
			investment.OnTouchPlusButton();
			// Two presses from 2 reach 4. Changing the tab saves first, and the tab changes only
			// once the save is done.
			investment.OnTouchPlusButton();
			g.company_management_vc.OnTab(0);
			Until(() => Find<HumanVC>() != null, "the tab did not change after the save");
			Assert.Equal(4, world.InvestService);
			Assert.Equal(4, g.gl.InvestService);

			g.company_management_vc.OnTab(1);
			StandInEngine.Frame();
			// The advertisement screen shows the expense for the investment level of 4 just saved.
			AdvertisementVC ad = Open<AdvertisementVC>(Find<InvestmentVC>().OnTouchModify);
			Assert.Equal("$ 1,200", ad.textExpense.text);
			Assert.Equal("+48", ad.textExpenseChange.text);
			ad.OnTouchClose();
		}
		finally
		{
			CloseAll();
			world.InvestService = g.gl.InvestService = 2;
		}
	}

	[Fact]
	public void BuyingAndSellingFuelMovesTanksAveragePriceAndCash()
	{
		game.LogIn();
		GameServer.World world = game.Server.World;
		// The starting cash is kept to work out the expected balances and to restore it
		// afterwards.
		long cash = world.Cash;
		try
		{
			OpenManagement(1);
			FuelTradeVC fuel = Open<FuelTradeVC>(Find<InvestmentVC>().OnTouchTrade);
			// 40 Mℓ held in two tanks of 80: the tank slider's wired handler shows its percentage.
			Assert.Equal("25.0%", fuel.fuelCapacityText.text);
			// Each press adds 1 Mℓ, so ten presses buy 10 Mℓ and the holding goes from 40 to 50.
			for (int i = 0; i < 10; i++) fuel.OnTouchPlus();
			fuel.OnTouchPurchase();
			Until(() => g.gl.HoldingFuel == 50, "the purchase was not applied");
			// 10 Mℓ at 612.5 x 0.75 = 459.375 K$: 4,594 K$; the average of 40 at 450 and 10 at 459.375 is 451.
			Assert.Equal(cash - 4594, g.gl.CompanyCash);
			Assert.Equal(451, g.gl.AveFuelPrice);
			// The server's world must agree with the client on the tank, the average price and the
			// cash.
			Assert.Equal((50f, 451, cash - 4594), (world.HoldingFuel, world.AveFuelPrice, world.Cash));
			CloseMessage();

			// Tab 1 is the sell tab. Five presses sell 5 Mℓ, taking the holding from 50 to 45.
			fuel.SelectTab(1);
			for (int i = 0; i < 5; i++) fuel.OnTouchPlus();
			fuel.OnTouchSell();
			Until(() => g.gl.HoldingFuel == 45, "the sale was not applied");
			// 5 Mℓ at 98 % of the trade price: 2,251 K$.
			Assert.Equal(cash - 4594 + 2251, g.gl.CompanyCash);
			Assert.Equal((45f, g.gl.CompanyCash), (world.HoldingFuel, world.Cash));
			CloseMessage();
		}
		finally
		{
			CloseAll();
			// The tank and price go back to 40 Mℓ at 450, the values the purchase comment starts
			// from.
			world.Cash = g.gl.CompanyCash = cash;
			world.HoldingFuel = g.gl.HoldingFuel = 40;
			world.AveFuelPrice = g.gl.AveFuelPrice = 450;
		}
	}

	[Fact]
	public void FuelPlusAndFullStopAtTheTanksRoomAndTheCash()
	{
		// A fresh login lists the seeded alarms again, the fuel alarm among them.
		game.LogOut();
		game.LogIn();
		long cash = g.gl.CompanyCash;
		try
		{
			AlarmVC alarms = Open<AlarmVC>(g.game_main_vc.Alarm);
			// Alarm idx 12 is the fuel alarm. The list fills only after the alarm screen has
			// loaded it.
			Until(() => alarms.alarm_list.Any(a => a.idx == 12), "no fuel alarm");
			alarms.SelectTab(0);
			FuelTradeVC fuel = Open<FuelTradeVC>(() => alarms.OnGoAlarm(alarms.alarm_list.FindIndex(a => a.idx == 12)));
			// Full fills the room left in the tanks, and Plus cannot go past it, so the plus
			// button turns off.
			fuel.OnTouchFull();
			fuel.OnTouchPlus();
			// Two tanks of 80 Mℓ with 40 Mℓ held leave room for 120.
			Assert.Equal("120 Mℓ", fuel.fuelPurchaseCount.text);
			Assert.False(fuel.fuelPurchasePlus.enabled);

			// With 1,000 K$ at 459.375 K$ a Mℓ, only 2 whole Mℓ can be paid for: 1000 / 459.375 =
			// 2.18.
			g.gl.CompanyCash = 1000;
			fuel.OnTouchFull();
			fuel.OnTouchPlus();
			Assert.Equal("2 Mℓ", fuel.fuelPurchaseCount.text);
			Assert.False(fuel.fuelPurchaseFull.enabled);
		}
		finally
		{
			// The alarm screen hangs under the main screen's root.
			if (Find<AlarmVC>() is AlarmVC alarms)
				Object.Destroy(alarms.gameObject);
			CloseAll();
			g.gl.CompanyCash = cash;
		}
	}

	[Fact]
	public void ClaimedQuestPaysItsRewardAndIsLoadedAgain()
	{
		game.LogIn();
		GameServer.World world = game.Server.World;
		long cash = world.Cash;
		try
		{
			Quest quest = Open<Quest>(g.game_main_vc.Quest);
			// Tab 1 shows a quest whose goal is met, so its accept button is shown and enabled.
			quest.Tab(1);
			Assert.True(quest.buttonAccept.gameObject.activeSelf && quest.buttonAccept.enabled);
			quest.Accept();
			Until(() => g.gl.QuestComplete[1] == 1, "the reward was not applied");
			Assert.Equal(cash + 100000, g.gl.CompanyCash);
			Assert.Equal((cash + 100000, 1), (world.Cash, world.QuestComplete[1]));
			// After the reward, the client's current company value equals the one the server
			// worked out.
			Assert.Equal(world.CompanyValue, g.gl.CompanyValue[0]);
			quest.Close();

			game.LogOut();
			game.LogIn();
			Assert.Equal(1, g.gl.QuestComplete[1]);
		}
		finally
		{
			CloseAll();
			world.Cash = cash;
			world.QuestComplete[1] = 0;
			// Logging out leaves the next test to load the restored world on its own login.
			game.LogOut();
		}
	}

	[Fact]
	public void QuestWhoseGoalIsNotMetCannotBeAccepted()
	{
		GameServer.World world = game.Server.World;
		// The original list is kept so the finally block can put it back.
		var routes = world.Routes;
		// Five routes, but two are rows of a partner's route (code-share 1 and 2), which the route quest does not count.
		lock (world)
			world.Routes = routes.Concat(new[] { 4, 1, 2 }.Select(cs => new GameServer.Route { Idx = 90 + cs, City0 = 0, City1 = 5, Cs = cs, CsUserIdx = 2,
				CsRouteIdx = 101, CsCompanyName = "Red Crane Air", Planes = new[] { -1, -1, -1, -1, -1 }, Fares = new int[3] })).ToList();
		// A new login loads the added routes into the client.
		game.LogOut();
		game.LogIn();
		try
		{
			Quest quest = Open<Quest>(g.game_main_vc.Quest);
			// No cargo routes: 0 of 5,000 t.
			quest.Tab(2);
			Assert.False(quest.buttonAccept.gameObject.activeSelf);
			quest.Tab(0);
			Assert.False(quest.buttonAccept.gameObject.activeSelf);
			// Sent all the same, the server counts as the screen does.
			quest.Accept();
			Until(() => Find<MessageMgr>() != null, "the quest was not refused");
			Assert.Contains("not_enough_value", Message);
			Assert.Equal(0, world.QuestComplete[0]);
			quest.Close();
		}
		finally
		{
			CloseAll();
			lock (world)
				world.Routes = routes;
			game.LogOut();
		}
	}

	/// <summary>The M&amp;A tab with its list loaded: Red Crane Air up for bidding.</summary>
	static void OpenMnA()
	{
		OpenManagement(2);
		// The list loads asynchronously; the test waits until it holds exactly one company.
		Until(() => g.mna_vc != null && g.mna_vc.mna_company.Count == 1, "the M&A list did not load");
		Assert.Equal("Red Crane Air", g.mna_vc.mna_company[0].company_name);
	}

	static MnABiddingVC OpenBidding()
	{
		OpenMnA();
		return Open<MnABiddingVC>(() => g.mna_vc.OnBidCompany(0));
	}

	[Fact]
	public void CompanyUpForBidIsViewedAsAnMnAUser()
	{
		game.LogIn();
		try
		{
			OpenMnA();
			g.mna_vc.OnViewCompany(0);
			Until(() => Find<MessageMgr>() != null, "the company's data did not load");
			Assert.Equal(g.gl.MessageContent[70], Message);
			Assert.Equal(2, g.gl.UserIDNum[1]);
			CloseMessage();
			g.game_main_vc.ChangeCompany();
			// ChangeCompany shows the other company on the HUD, with M&A User in place of its
			// value.
			Assert.Equal(("Red Crane Air", "M&A User"), (Find<MoneyVC>().textCompanyName.text, Find<MoneyVC>().textCompanyValue.text));
			// The route quest counts the player's two routes while the other company's one is shown.
			Quest quest = Open<Quest>(g.game_main_vc.Quest);
			quest.Tab(0);
			// The objective count is wrapped in colour tags, and its 2 is the player's own count.
			Assert.StartsWith("<color=#ef1b4dff>2</color>", quest.textObjectiveCount.text);
			quest.Close();
		}
		finally
		{
			CloseAll();
			g.game_main_vc.showCompanyChange(false);
			// The view flag is reset so later tests see the player's company as a normal user.
			g.gl.OtherUser.is_mna_user = false;
		}
	}

	static void Price(MnABiddingVC bid, long price)
	{
		bid.inputFieldBidPrice.text = price.ToString();
		// updatePrice is the handler the input field runs when its text changes, so it is called
		// by hand after setting the text.
		bid.updatePrice();
	}

	[Fact]
	public void BidIsPlacedChangedAndCancelled()
	{
		game.LogIn();
		GameServer.World world = game.Server.World;
		try
		{
			MnABiddingVC bid = OpenBidding();
			Price(bid, 25000000);
			bid.OnBidding();
			GameFixture.PressYes();
			// A bid exists once the server has given it an idx above 0.
			Until(() => g.gl.CompanyBid.idx > 0, "the bid was not placed");
			Assert.Equal((world.BidIdx, 25000000L), (g.gl.CompanyBid.idx, world.BidPrice));
			Assert.Equal(2, g.gl.CompanyBid.company_id);

			Price(bid, 30000000);
			// Changing a bid asks for no confirmation.
			bid.OnBidChange();
			Until(() => g.gl.CompanyBid.bid_price == 30000000, "the bid was not changed");
			Assert.Equal(30000000, world.BidPrice);

			bid.OnBidCancel();
			Assert.Equal(g.gl.MessageContent[222], Message);
			GameFixture.PressYes();
			Until(() => Find<MnABiddingVC>() == null, "the cancel did not close the screen");
			Assert.Equal((0, 0), (g.gl.CompanyBid.idx, world.BidIdx));
			MnAUnit row = g.mna_vc.scrollView.rectTrScrollLayer.GetChild(0).GetComponent<MnAUnit>();
			// After the cancel, the list row no longer shows the bidding icon and offers bidding
			// again.
			Assert.Equal((false, true), (row.iconBidding.gameObject.activeSelf, row.objBidding.activeSelf));
		}
		finally
		{
			CloseAll();
			world.BidIdx = g.gl.CompanyBid.idx = 0;
		}
	}

	[Fact]
	public void BidUnderTheMinimumOrOverTheCashIsNotSent()
	{
		game.LogIn();
		try
		{
			MnABiddingVC bid = OpenBidding();
			Price(bid, 1000);
			// A price below the minimum only disables the bid button and shows no message.
			Assert.False(bid.buttonBidding.enabled);

			// A price over the cash shows message 44 as soon as the price is entered, and bidding
			// anyway shows it again without sending anything.
			Price(bid, g.gl.CompanyCash + 1);
			Assert.Equal(g.gl.MessageContent[44], Message);
			CloseMessage();
			bid.OnBidding();
			Assert.Equal(g.gl.MessageContent[44], Message);
			Assert.Equal(0, game.Server.World.BidIdx);
		}
		finally
		{
			CloseAll();
		}
	}

	[Fact]
	public void WonBidIsShownAtTheTurnOver()
	{
		game.LogIn();
		GameServer.World world = game.Server.World;
		long cash = world.Cash;
		int end = world.MnaBidEndTurn;
		try
		{
			MnABiddingVC bid = OpenBidding();
			Price(bid, 25000000);
			bid.OnBidding();
			GameFixture.PressYes();
			Until(() => world.BidIdx > 0, "the bid was not placed");
			CloseAll();

			// The bidding ends with the next turn; the turn-over reloads the company as GameManager does.
			world.MnaBidEndTurn = world.Turn + 1;
			// Moving the start back by one turn's length puts the server a turn ahead, so the
			// bidding has ended by the next load.
			world.Started -= TimeSpan.FromSeconds(world.TurnSeconds);
			g.game_mgr.GetComponent<Login>().startRequestLoadUserData(true);
			// Every frame closes any turn-over screen in the way, until the bid result screen
			// appears.
			Until(() => { Find<TurnOverVC>()?.OnTouchDestroy(); return Find<MnABiddingResultVC>() != null; }, "no bid result");
			StandInEngine.Frame();
			MnABiddingResultVC result = Find<MnABiddingResultVC>();
			Assert.Equal("Red Crane Air", result.textCompanyName.text);
			Assert.Equal("Blue Sky Air", result.textBidCompany.text);
			// The won bid's price has been taken from the cash.
			Assert.Equal(cash - 25000000, g.gl.CompanyCash);
			Assert.Equal(2, g.gl.User.mna_user_idx);
			result.OnClose();
		}
		finally
		{
			CloseAll();
			// The clock shift is undone so later turns count from the fixture's start again.
			world.Started += TimeSpan.FromSeconds(world.TurnSeconds);
			world.Cash = cash;
			world.MnaBidEndTurn = end;
			world.MnaUserIdx = world.BidIdx = 0;
			world.BidResult = null;
			game.LogOut();
		}
	}

	[Fact]
	public void ReportShowsTheLoadedHistoryByMonthAndQuarterAndItsGraphs()
	{
		game.LogIn();
		try
		{
			ReportVC report = Open<ReportVC>(g.game_main_vc.Report);
			Assert.Equal("54,000", report.passenger.text);
			report.selectTab(1);
			Assert.Equal("$ 11,700", report.passengerIncome.text);
			report.OnPreviousReport();
			Assert.Equal("$ 11,232", report.passengerIncome.text);
			report.OnNextReport();
			Assert.Equal("$ 11,700", report.passengerIncome.text);
			report.OnChangeReportType();
			Assert.Equal("$ 33,696", report.passengerIncome.text);
			report.OnSelectDate(1);
			Assert.Equal("$ 29,484", report.passengerIncome.text);

			GraphVC graph = Open<GraphVC>(() => report.OnTouchGraph(1));
			// A tenth of a second lets the graph draw its grid before the test reads it.
			StandInEngine.Run(0.1f);
			// Six months of passengers, oldest first.
			Assert.Equal(new long[] { 43200, 45360, 47520, 49680, 51840, 54000 }, new[] { 0, 1, 2, 3, 4, 5 }.Select(i => g.gl.GraphData[0, i]));
			Assert.NotNull(GameObject.Find("Label Y Grid"));
			graph.OnTouchClose();
			report.OnTouchClose();
		}
		finally
		{
			CloseAll();
		}
	}

	[Fact]
	public void OldestQuarterAtTurn61AndTheFuelGraphsKeepThePricesDecimals()
	{
		game.LogIn();
		// The turn is saved so the finally block can put the client's clock back.
		int turn = g.gl.TurnNum;
		try
		{
			// At turn 61 the oldest whole quarter ends on history month 59 (turn 61 skips one month).
			g.gl.TurnNum = 61;
			ReportVC report = Open<ReportVC>(g.game_main_vc.Report);
			report.selectTab(1);
			report.OnChangeReportType();
			// Twenty presses step back through every quarter; the oldest whole quarter is shown
			// once no earlier one is left.
			for (int i = 0; i < 20; i++) report.OnPreviousReport();
			Assert.Equal("1960.2/4", report.reportDateFinancial.text);

			// 612.5 K$ a Mℓ is charted as 612,500.
			GraphVC graph = Open<GraphVC>(() => report.OnTouchGraph(4));
			StandInEngine.Run(0.1f);
			Assert.Equal(612500, g.gl.GraphData[0, 1]);
			graph.OnTouchClose();
			report.OnTouchClose();
			OpenManagement(1);
			Open<FuelTradeVC>(Find<InvestmentVC>().OnTouchTrade);
			// The fuel trade screen fills the graph data the same way, so the price keeps its
			// decimals there too.
			Assert.Equal(612500, g.gl.GraphData[0, 1]);
		}
		finally
		{
			CloseAll();
			g.gl.TurnNum = turn;
		}
	}
}
