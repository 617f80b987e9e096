/*
 * Checks, through the client's screens, what the player sees of rival companies, the rankings,
 * alarms and notices, mail, news, the tutorial, notification settings and the player's own card.
 * Results are checked both in the client's Global (g.gl) and in the server's world. Each test logs
 * in and opens screens with Open, which calls an opener and then runs frames until the screen
 * exists. Server answers are awaited with StandInEngine.RunUntil. A viewed rival is loaded into
 * slot 1 of the client's per-company arrays, while the player stays in slot 0. All tests share one
 * fixture, so each finally block closes the screens it may have left and puts back the world and
 * client values it changed.
 */
using System;
using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Other companies, rankings, alarms and notices, mail, news, the tutorial, notification settings and the player's card.</summary>
[Collection("game")]
public class CompaniesTests
{
	readonly GameFixture game;

	public CompaniesTests(GameFixture game) { this.game = game; }

	/// <summary>
	/// The server's world: read back to check requests, and changed directly to set up cases.
	/// </summary>
	World world => game.Server.World;

	/// <summary>Runs the opener, then frames until its screen is there.</summary>
	static T Open<T>(Action opener) where T : Component
	{
		// An empty opener, () => { }, only waits for a screen that an earlier step already opened.
		// One more frame runs after the screen appears, before it is used. If it has not appeared
		// within 5, the failure names the type.
		opener();
		Assert.True(StandInEngine.RunUntil(() => GameFixture.Find<T>() != null, 5), typeof(T).Name + " did not open");
		StandInEngine.Frame();
		return GameFixture.Find<T>();
	}

	static void Close<T>() where T : Component
	{
		// Destroys each live T's own GameObject, not its root. The frame lets Unity finish the
		// destruction, which it defers to the frame's end. With no T open, only the frame runs.
		foreach (Object o in Object.FindObjectsOfType(typeof(T)))
			Object.Destroy(((T)o).gameObject);
		StandInEngine.Frame();
	}

	static void CloseMessageBox()
	{
		// Does nothing but run the frame when no box is open, so it is harmless in finally blocks.
		if (GameFixture.Find<MessageMgr>() != null) GameFixture.Find<MessageMgr>().closeMessage();
		StandInEngine.Frame();
	}

	/// <summary>The ranking row (display position) of a company in the open RankVC.</summary>
	static int RowOf(Rank rank, int userIdNum)
	{
		// sortArray maps a display row to an index into UserRank for the current rank_category,
		// and the first row whose entry has the company's idx is returned. First throws if the
		// company is not ranked. For example, RowOf(rank, 1) + 1 == 1 means the player is on the
		// top row.
		return Enumerable.Range(0, g.gl.RankUserNum[rank.rank_category]).First(i => g.gl.UserRank[rank.rank_category, rank.sortArray[i]].idx == userIdNum);
	}

	[Fact]
	public void ViewingTheRivalFromTheRankingsLoadsItsCompanyAndPaidDetailCostsCredit()
	{
		game.LogIn();
		Global gl = g.gl;
		// Credit is read before the paid detail, so the charge can be measured and the credit
		// restored.
		int credit = gl.Credit;
		// The rival's first route is changed in place, and finally sets it back.
		Route route = world.Companies[0].Routes[0];
		// Its route to Seoul's second airport (Gimpo), shared out.
		(route.Airport1, route.Cs) = (1, 4);
		// The mails are copied so that finally can drop the notify mail sent below.
		var mails = world.Mails.ToList();
		try
		{
			Rank rank = Open<Rank>(g.game_main_vc.Rank);
			// The view is chosen by display row. The rival's data arrives with a message box, and
			// the rankings close.
			rank.SelectView(RowOf(rank, 2));
			Assert.True(StandInEngine.RunUntil(() => gl.RouteNum[1] == 1 && GameFixture.Find<MessageMgr>() != null, 10), "get_other_company_data was not applied");
			CloseMessageBox();
			Assert.Null(GameFixture.Find<Rank>());
			Assert.Equal("Red Crane Air", gl.CompanyName[1]);
			Assert.Equal(2, gl.UserIDNum[1]);
			// The route, airports, code-share, promotion, plane and branch asserted here are what
			// the client holds in slot 1 after the answer.
			Assert.Equal(new[] { 1, 0 }, gl.Route[1, 0].city);
			Assert.Equal((0, 1, 4), (gl.Route[1, 0].airport[0], gl.Route[1, 0].airport[1], gl.Route[1, 0].cs));
			Assert.Equal(2, gl.OtherUserPromotion[1]);
			Assert.Equal(1, gl.PlaneNum[1]);
			Assert.Equal(101, gl.Plane[1, 0].idx);
			Assert.Equal(1, gl.UserCity[1, 1].branch);

			// Switches the main screen to the viewed company, slot 1.
			g.game_main_vc.ChangeCompany();
			Assert.Equal(1, gl.CompanyIndex);

			// The rival view's mail to the operator names the company viewed.
			SendMessageVC notify = Open<SendMessageVC>(SceneLoader.MoneyVCmgr.OnTouchOtherCompanyNotify);
			notify.inputContent.text = "Unfair fares.";
			notify.Send();
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Find<SendMessageVC>() == null, 10), "send_message was not applied");
			// The mail goes to "admin", with the viewed company's name in brackets before the
			// text.
			Assert.Equal(("admin", "[Red Crane Air] Unfair fares."), (world.Mails.Last().To, world.Mails.Last().Text));
			CloseMessageBox();

			// Too little credit: msg 58 and no request.
			gl.Credit = World.OtherCompanyViewCredit - 1;
			g.game_main_vc.PlaneList();
			GameFixture.PressYes();
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Find<MessageMgr>() != null, 3), "no msg 58");
			Assert.Equal(gl.MessageContent[58], GameFixture.Find<MessageMgr>().textMessage.text);
			CloseMessageBox();
			Assert.False(gl.IsCompetitorDetail);
			Assert.Equal(300, world.Credit);

			gl.Credit = credit;
			// With the credit put back, the yes charges OtherCompanyViewCredit on both sides.
			g.game_main_vc.PlaneList();
			GameFixture.PressYes();
			Assert.True(StandInEngine.RunUntil(() => gl.IsCompetitorDetail, 10), "allow_competitor_detail was not applied");
			Assert.Equal(credit - World.OtherCompanyViewCredit, gl.Credit);
			Assert.Equal(300 - World.OtherCompanyViewCredit, world.Credit);

			g.game_main_vc.ChangeCompany();
			Assert.Equal(0, gl.CompanyIndex);
			// Paid for the rest of the turn: a new login keeps it.
			Close<PlaneList>();
			game.LogOut();
			game.LogIn();
			Assert.True(gl.IsCompetitorDetail);
		}
		finally
		{
			Close<PlaneList>();
			Close<SendMessageVC>();
			g.game_main_vc.showCompanyChange(false);
			CloseMessageBox();
			world.Mails = mails;
			// 300 is the world credit the test checked as its start. Setting CompetitorDetailTurn
			// to 0 clears the paid turn, so later tests start unpaid.
			world.Credit = 300;
			world.CompetitorDetailTurn = 0;
			gl.Credit = credit;
			(route.Airport1, route.Cs) = (0, 0);
		}
	}

	/// <summary>Runs an opener of the rival view, then waits for get_other_company_data and its notice (msg 70), and leaves the view.</summary>
	static void ViewsTheRival(Action opener)
	{
		// Cleared so that the wait is met only by this opener's answer, once slot 1 holds user 2.
		g.gl.UserIDNum[1] = 0;
		opener();
		Assert.True(StandInEngine.RunUntil(() => g.gl.UserIDNum[1] == 2 && GameFixture.Find<MessageMgr>() != null, 10), "get_other_company_data was not applied");
		Assert.Equal("Red Crane Air", g.gl.CompanyName[1]);
		Assert.Equal(g.gl.MessageContent[70], GameFixture.Find<MessageMgr>().textMessage.text);
		CloseMessageBox();
		// Hides the company switch that the rival view shows, before the next view.
		g.game_main_vc.showCompanyChange(false);
	}

	[Fact]
	public void TheRivalIsViewedFromARoutesCompetitorsAnAirportsCompaniesTheAllianceAndMnA()
	{
		game.LogIn();
		Global gl = g.gl;
		PlanetManager map = SceneLoader.Pmgr;
		try
		{
			// A route's competitors (RouteManagement.ViewCompetitor).
			if (gl.CityInfoOn) map.OnTouchRouteInfoClear(0);
			// Route info is cleared first if it is shown. Touching cities 0 and 1 and then the
			// make-route button opens RouteManagement for that pair, and the empty opener below
			// only waits for it.
			map.TouchCity(0);
			map.TouchCity(1);
			map.OnTouchReadyToMakeRoute(0);
			Open<RouteManagement>(() => { }).ViewCompetitor();
			CompetitorList competitors = Open<CompetitorList>(() => { });
			// Two competitor routes come for the pair; row 1 is the one viewed.
			Assert.True(StandInEngine.RunUntil(() => gl.CompetitorRouteNum[0] == 2, 10), "the competitors did not come");
			ViewsTheRival(() => competitors.SelectView(1));
			// Viewing a competitor closes the route screen.
			Assert.Null(GameFixture.Find<RouteManagement>());

			// The companies at an airport: the list closes the airport scene and the main screen asks.
			map = SceneLoader.Pmgr;
			// The map is read again from SceneLoader, and any shown route info is cleared, before
			// the city is touched.
			if (gl.CityInfoOn) map.OnTouchRouteInfoClear(0);
			map.TouchCity(0);
			// The argument is the index of the active city_info entry for city 0, multiplied by 3.
			map.OnGoAirport(Array.FindIndex(map.city_info, c => c.gameObject.activeSelf && c.CityIdx == 0) * 3);
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Scene.StartsWith("Airport") && g.airport_ui_manager != null, 10), "the airport did not open");
			g.airport_ui_manager.CompanyList();
			CompanyList companies = Open<CompanyList>(() => { });
			// Two companies are listed. After the view, the main game scene is current again.
			Assert.True(StandInEngine.RunUntil(() => companies.airport_company.Count == 2, 10), "the companies did not come");
			ViewsTheRival(() => companies.SelectView(1));
			Assert.Equal(gl.GameMainSceneName, GameFixture.Scene);

			// A member of the player's alliance.
			world.AllianceId = gl.User.alliance_id = 1;
			// The alliance is set on both the world and the client so the screen opens on alliance
			// 1. The member count is zeroed so that the wait meets the new answer.
			gl.AllianceMemberNum = 0;
			g.game_main_vc.Alliance();
			Open<AllianceManage>(() => { });
			Assert.True(StandInEngine.RunUntil(() => gl.AllianceMemberNum > 0, 10), "the members did not come");
			// FindIndex over the client's member array gives the rival's row.
			int member = Array.FindIndex(gl.AllianceMember, m => m.company_name == "Red Crane Air");
			ViewsTheRival(() => GameFixture.Find<AllianceManage>().viewOtherCompany(member));
			Assert.Null(GameFixture.Find<AllianceManage>());

			// A company up for takeover.
			Open<CompanyManagementVC>(g.game_main_vc.Manage).OnTab(2);
			// Tab 2 of company management lists one company. Viewing it marks the loaded user with
			// is_mna_user.
			Assert.True(StandInEngine.RunUntil(() => g.mna_vc != null && g.mna_vc.mna_company.Count == 1, 10), "the M&A list did not come");
			ViewsTheRival(() => g.mna_vc.OnViewCompany(0));
			Assert.True(gl.OtherUser.is_mna_user);
		}
		finally
		{
			CloseMessageBox();
			Close<CompanyManagementVC>();
			Close<AllianceVC>();
			Close<CompetitorList>();
			Close<RouteManagement>();
			// The alliance is reset on both sides, since the test set it on both.
			world.AllianceId = gl.User.alliance_id = 0;
			gl.OtherUser.is_mna_user = false;
			g.game_main_vc.showCompanyChange(false);
		}
	}

	[Fact]
	public void RankingsSortGraphFinishHistoryAndMail()
	{
		game.LogIn();
		Global gl = g.gl;
		string id = world.UserId, pw = world.Password;
		try
		{
			Rank rank = Open<Rank>(g.game_main_vc.Rank);
			// The first ranking counts each company in the world plus the player.
			Assert.Equal(1 + world.Companies.Count, gl.RankUserNum[0]);
			Assert.Equal(1, RowOf(rank, 1) + 1);
			// Each company's own alliance and stars.
			Global.rank_unit rival = gl.UserRank[0, rank.sortArray[RowOf(rank, 2)]];
			// The rival's row carries alliance_id 1 and 12 stars.
			Assert.Equal((1, 12), (rival.alliance_id, rival.star));
			// SortUnit(1) switches to rank_category 1, which the RowOf calls below then use.
			rank.SortUnit(1);
			Assert.Equal(1, rank.rank_category);

			// Own graph is local; the rival's comes from get_other_rank_history.
			rank.SelectUserRankGraph(RowOf(rank, 1));
			// The player's graph opens at once from local history, with GraphIndex 5. The rival's
			// graph opens only after the server answers, with GraphIndex 6 and the rival's id 2
			// kept in selectedUserRankGraph[5].
			Assert.Equal(5, gl.GraphIndex);
			Assert.NotNull(GameFixture.Find<RankGraphVC>());
			Close<RankGraphVC>();
			rank.SelectUserRankGraph(RowOf(rank, 2));
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Find<RankGraphVC>() != null, 10), "get_other_rank_history was not applied");
			Assert.Equal(6, gl.GraphIndex);
			Assert.Equal(2, rank.selectedUserRankGraph[5]);
			Close<RankGraphVC>();

			rank.OnFinishHisotry();
			// The ?. keeps the wait false while the history screen is not open yet.
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Find<FinishHistoryVC>()?.FinishHistory.Count == 1, 10), "get_finish_history was not applied");
			Assert.Equal(world.FinishHistory[0].Value, GameFixture.Find<FinishHistoryVC>().FinishHistory[0].value);
			GameFixture.Find<FinishHistoryVC>().Back();

			rank.SelectMail(RowOf(rank, 2));
			// Mail from a ranking row is addressed to that company's nickname.
			Assert.Equal("Rival", GameFixture.Find<SendMessageVC>().textReceiver.text);
			Close<SendMessageVC>();

			rank.CloseRank();
			StandInEngine.Frame();
			Assert.Null(g.rank_vc);
			Assert.Null(GameFixture.Find<Rank>());

			// On Red Crane Air's device Blue Sky Air ranks too, and its own row carries its stars.
			game.LogInAs("rival00002", "secret0002");
			// On the second account's device, the player's company appears exactly once, and the
			// rival's own row still has 12 stars.
			var rows = Enumerable.Range(0, g.gl.RankUserNum[0]).Select(i => g.gl.UserRank[0, i]).ToList();
			Assert.Equal((1, 12), (rows.Count(r => r.idx == 1), rows.Single(r => r.idx == 2).star));
		}
		finally
		{
			Close<RankGraphVC>();
			Close<FinishHistoryVC>();
			Close<SendMessageVC>();
			Close<Rank>();
			// Logs back in as the player only if a failure left the second account logged in.
			if (world.UserId != id)
				game.LogInAs(id, pw);
		}
	}

	[Fact]
	public void OwnRankGraphLeavesAnUnrankedNewestMonthOutOfItsAxis()
	{
		game.LogIn();
		Global gl = g.gl;
		// The history value the test blanks, saved so that finally can restore it.
		int newest = gl.UserHistory[0, 5, 0];
		try
		{
			Rank rank = Open<Rank>(g.game_main_vc.Rank);
			rank.SortUnit(1);
			// Rank 0 is no rank: the month is not drawn, and the axis starts at the best rank of the others, not below 1.
			gl.UserHistory[0, 5, 0] = 0;
			rank.SelectUserRankGraph(RowOf(rank, 1));
			Assert.Equal("1", GameObject.Find("y grid 0").GetComponent<UnityEngine.UI.Text>().text);
		}
		finally
		{
			gl.UserHistory[0, 5, 0] = newest;
			Close<RankGraphVC>();
			Close<Rank>();
		}
	}

	[Fact]
	public void AlarmsAreOpenedAndDeletedAndTheNoticesTabSavesTheTime()
	{
		game.LogIn();
		Global gl = g.gl;
		// The alarms are copied so that finally can restore the world after the deletions.
		var alarms = world.Alarms.ToList();
		try
		{
			AlarmVC vc = Open<AlarmVC>(g.game_main_vc.Alarm);
			// The list must hold as many alarms as the world does.
			Assert.True(StandInEngine.RunUntil(() => vc.alarm_list != null && vc.alarm_list.Count == alarms.Count, 3), "the alarms were not listed");
			// A new notice opens the notices tab, which saves the newest notice's time.
			Assert.True(vc.frameNotice.activeSelf);
			// The saved time is the newest announcement's Time as a string. Once it is saved,
			// IsNewAnnounce is off.
			Assert.Equal(world.Announcements.Max(a => a.Time).ToString(), PlayerPrefs.GetString("ANNOUNCE_TIME"));
			Assert.False(gl.IsNewAnnounce);

			vc.SelectTab(0);
			Assert.True(vc.frameAlarm.activeSelf);
			// Each alarm's go button: a model's planes, management, fuel, and an airport, from which the alarms are returned to.
			int planeAlarm = vc.alarm_list.FindIndex(a => a.idx == 2);
			// The plane alarm sets IsPlaneListDetailFromAlarm and selects the model named by its
			// first arg before the detail opens.
			vc.OnGoAlarm(planeAlarm);
			Assert.True(gl.IsPlaneListDetailFromAlarm);
			Assert.Equal(gl.Alarm[planeAlarm].arg[0], gl.SelectedModelIndex);
			Open<PlaneListDetail>(() => { }).Close();
			// The alarms with idx 10 and 12 open management and fuel trading, and each is closed
			// with its own button.
			Open<CompanyManagementVC>(() => vc.OnGoAlarm(vc.alarm_list.FindIndex(a => a.idx == 10))).OnClose();
			Open<FuelTradeVC>(() => vc.OnGoAlarm(vc.alarm_list.FindIndex(a => a.idx == 12))).OnTouchClose();
			vc.OnGoAlarm(vc.alarm_list.FindIndex(a => a.idx == 7));
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Scene.StartsWith("Airport") && g.airport_ui_manager != null, 10), "the airport did not open");
			// Alarm 7 opens the airport scene at city 0, airport 0. Back must return to the main
			// scene with the same AlarmVC object.
			Assert.Equal((0, 0), (gl.SelectedCityforAirport, gl.SelectedAirportforAirport));
			g.airport_ui_manager.Back();
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Scene == gl.GameMainSceneName && GameFixture.Find<AlarmVC>() == vc, 10), "the alarms were not returned to");

			// OnTips' output is captured by swapping Console.Out for a StringWriter, which is put
			// back in a finally even if OnTips throws. The captured text must name the manual
			// page.
			var console = Console.Out;
			var url = new System.IO.StringWriter();
			Console.SetOut(url);
			try { vc.OnTips(); }
			finally { Console.SetOut(console); }
			Assert.Contains("ato_manual_en.html", url.ToString());

			// The first alarm's idx is kept so that its removal from the world can be checked.
			int first = gl.Alarm[0].idx;
			vc.OnDeleteAlarm(0);
			Assert.True(StandInEngine.RunUntil(() => gl.AlarmNum == alarms.Count - 1, 10), "remove_alarm was not applied");
			Assert.DoesNotContain(world.Alarms, a => a.Idx == first);
			Assert.Equal(alarms.Count - 1, vc.alarm_list.Count);

			// Remove-all, after a yes, empties both the client's list and the world's.
			vc.OnRemoveAll();
			GameFixture.PressYes();
			Assert.True(StandInEngine.RunUntil(() => gl.AlarmNum == 0, 10), "remove_alarm -1 was not applied");
			Assert.Empty(world.Alarms);

			vc.OnTouchClose();
			StandInEngine.Frame();
			Assert.Null(GameFixture.Find<AlarmVC>());
		}
		finally
		{
			Close<PlaneListDetail>();
			Close<CompanyManagementVC>();
			Close<FuelTradeVC>();
			Close<AlarmVC>();
			world.Alarms = alarms;
		}
	}

	[Fact]
	public void AlarmsReceivedOldestFirstAreOpenedAndDeletedAsShownAndTheTurnEndOpensTheNotices()
	{
		game.LogIn();
		Global gl = g.gl;
		var alarms = world.Alarms.ToList();
		// The received alarm list and both new-item flags are saved so that finally can put them
		// back.
		var received = gl.Alarm;
		(bool newAlarm, bool newAnnounce) = (gl.IsNewAlarm, gl.IsNewAnnounce);
		try
		{
			// Alarms received oldest first, the plane alarm naming model 1: the list shows them newest first.
			gl.Alarm = alarms.OrderByDescending(a => a.Age).Select(a => new Global.alarm { idx = a.Idx, msg_index = a.MsgIndex,
				arg = a.MsgIndex == 2 ? new[] { 1, 0, 0 } : (int[])a.Args.Clone(), turn = gl.TurnNum - a.Age }).ToList();
			// Each alarm's turn is TurnNum minus its Age, so the oldest alarm has the smallest
			// turn. AlarmNum is set to match the new list.
			gl.AlarmNum = alarms.Count;
			AlarmVC vc = Open<AlarmVC>(g.game_main_vc.Alarm);
			Assert.True(StandInEngine.RunUntil(() => vc.alarm_list != null && vc.alarm_list.Count == alarms.Count, 3), "the alarms were not listed");
			vc.SelectTab(0);
			// The plane alarm is chosen by idx, not by position, and must select model 1 despite
			// the changed order.
			vc.OnGoAlarm(vc.alarm_list.FindIndex(a => a.idx == 2));
			Assert.Equal(1, gl.SelectedModelIndex);
			Open<PlaneListDetail>(() => { }).Close();

			// The idx of the row shown first is kept before that row is deleted.
			int shown = vc.alarm_list[0].idx;
			vc.OnDeleteAlarm(0);
			Assert.True(StandInEngine.RunUntil(() => gl.AlarmNum == alarms.Count - 1, 10), "remove_alarm was not applied");
			Assert.DoesNotContain(world.Alarms, a => a.MsgIndex == shown);
			Assert.DoesNotContain(gl.Alarm, a => a.msg_index == shown);
			vc.OnTouchClose();
			StandInEngine.Frame();

			// While the turn ends, the view opens on the notices.
			gl.IsEndTurn = true;
			// With IsEndTurn set, the view opens on the notices frame rather than the alarms.
			vc = Open<AlarmVC>(g.game_main_vc.Alarm);
			Assert.True(StandInEngine.RunUntil(() => !vc.frameAlarm.activeSelf && vc.frameNotice.activeSelf, 3), "the notices did not open");
		}
		finally
		{
			gl.IsEndTurn = false;
			Close<PlaneListDetail>();
			Close<AlarmVC>();
			world.Alarms = alarms;
			gl.Alarm = received;
			gl.AlarmNum = received.Count;
			(gl.IsNewAlarm, gl.IsNewAnnounce) = (newAlarm, newAnnounce);
		}
	}

	[Fact]
	public void MailIsFlaggedReadRepliedToAndSent()
	{
		game.LogIn();
		Global gl = g.gl;
		var mails = world.Mails.ToList();
		try
		{
			// A new mail to the player from Rival, stamped with the server's current time.
			world.Mails.Add(new Mail { Idx = 99, To = world.Nickname, From = "Rival", Text = "Shall we share the route?", Time = World.Now });
			// The next second's check_message reports the new mail.
			gl.IsNewMail = false;
			// The private mail_timer is set, by reflection, one below mail_check_time_offset, so
			// the check runs on the next tick rather than after its full interval. If either field
			// is renamed, GetField returns null and this line fails.
			FieldInfo timer = typeof(GameManager).GetField("mail_timer", BindingFlags.Instance | BindingFlags.NonPublic);
			FieldInfo offset = typeof(GameManager).GetField("mail_check_time_offset", BindingFlags.Instance | BindingFlags.NonPublic);
			timer.SetValue(g.game_mgr, (int)offset.GetValue(g.game_mgr) - 1);
			Assert.True(StandInEngine.RunUntil(() => gl.IsNewMail, 5), "check_message did not report the mail");
			Assert.True(g.game_main_vc.buttonMailInstant.gameObject.activeSelf);

			// Opening the mail box clears the flag and hides the instant mail button. After the
			// list answer, each mail to the player is marked read in the world.
			MessageVC box = Open<MessageVC>(g.game_main_vc.Mail);
			Assert.False(gl.IsNewMail);
			Assert.False(g.game_main_vc.buttonMailInstant.gameObject.activeSelf);
			Assert.True(StandInEngine.RunUntil(() => box.mail_list.Count == mails.Count(m => m.To == world.Nickname) + 1, 10), "get_message_list was not applied");
			Assert.All(world.Mails.Where(m => m.To == world.Nickname), m => Assert.True(m.Read));
			// Row 0 is the new mail.
			box.OnRead(0);
			Assert.Equal("Shall we share the route?", box.textContent.text);

			box.Reply();
			SendMessageVC form = GameFixture.Find<SendMessageVC>();
			Assert.Equal("Rival", form.textReceiver.text);
			// An empty text is refused before the request.
			form.Send();
			Assert.NotNull(GameFixture.Find<MessageMgr>());
			CloseMessageBox();
			// The world's mail count is taken after the refusal and checked again after half a
			// second, which shows that no request was sent.
			int count = world.Mails.Count;
			StandInEngine.Run(0.5f);
			Assert.Equal(count, world.Mails.Count);

			// A backquote, which the body's "` " separator would split on, is sent as a blank.
			form.inputContent.text = "Yes` let us talk.";
			form.Send();
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Find<SendMessageVC>() == null, 10), "send_message was not applied");
			Mail sent = world.Mails.Last();
			// For example, "Yes` let us talk." arrives as "Yes  let us talk.", with the backquote
			// turned into a blank next to the space already there.
			Assert.Equal(("Rival", world.Nickname, "Yes  let us talk."), (sent.To, sent.From, sent.Text));
			box.Close();
		}
		finally
		{
			CloseMessageBox();
			Close<SendMessageVC>();
			Close<MessageVC>();
			world.Mails = mails;
		}
	}

	[Fact]
	public void NewsOfTheTurnOpensAtTheStartAndFromTheMainScreen()
	{
		game.LogOut();
		// With NEWS_TURN at 0 before login, the news opens by itself at login, and that opening
		// saves the current turn.
		PlayerPrefs.SetInt("NEWS_TURN", 0);
		game.LogIn();
		try
		{
			Open<News>(() => { });
			Assert.Equal(g.gl.TurnNum, PlayerPrefs.GetInt("NEWS_TURN"));
			Close<News>();

			News news = Open<News>(g.game_main_vc.News);
			// NewsNum equals the world's news count, and the text names the rival company.
			Assert.Equal(world.News.Count, g.gl.NewsNum);
			Assert.Contains("Red Crane Air", news.textContent.text);
			news.Close();
		}
		finally
		{
			Close<News>();
		}
	}

	[Fact]
	public void ANewCompanyRunsTheTutorialAndItsEndIsSaved()
	{
		game.LogOut();
		// With TutorialDone at 0, the login starts the tutorial at step 13.
		world.TutorialDone = 0;
		try
		{
			game.LogIn();
			Assert.True(g.gl.TutorialOn);
			Tutorial tutorial = Open<Tutorial>(() => { });
			Assert.Equal(13, g.gl.TutorialIdx);
			// The step's own panel is the one shown.
			Assert.Equal(new[] { 13 }, Enumerable.Range(0, tutorial.objSteps.Length).Where(i => tutorial.objSteps[i].activeSelf));
			// Steps 17 to 21 are at an airport (as MakeRoute.AirportFromMakeRoute leaves for it): the guide goes along.
			g.gl.TutorialIdx = 17;
			g.gl.IsAirportView = true;
			SceneLoader.LoadAirportScene(g.gl.AirportInfo[0, 0].background_img, SubviewType.MakeRoute);
			Assert.True(StandInEngine.RunUntil(() => g.airport_ui_manager != null && g.gl.TutorialIdx == 18, 10), "the airport did not lead the tutorial on");
			g.gl.TutorialIdx = 21;
			g.airport_ui_manager.Back();
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Scene == g.gl.GameMainSceneName && g.gl.TutorialIdx == 22, 10), "the return from the airport did not lead the tutorial on");
			Assert.Same(tutorial, SceneLoader.tutorialMgr);
			// Next is called until TutorialOn goes off. The server's completion then sets
			// TutorialDone to 1, and the tutorial object goes.
			while (g.gl.TutorialOn)
				SceneLoader.tutorialMgr.Next();
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Find<Tutorial>() == null, 10), "complete_tutorial was not applied");
			Assert.Equal(1, world.TutorialDone);

			game.LogOut();
			game.LogIn();
			Assert.False(g.gl.TutorialOn);
			Assert.Null(GameFixture.Find<Tutorial>());
		}
		finally
		{
			// Put back to 1 whether or not the test reached the completion.
			world.TutorialDone = 1;
		}
	}

	[Fact]
	public void NotificationSwitchesAreSavedAndTheCardShowsThePlayer()
	{
		game.LogIn();
		Global gl = g.gl;
		try
		{
			NotificationVC vc = Open<NotificationVC>(g.game_main_vc.NotificationSetting);
			// Plane notifications start on. Switching them off and closing saves 0 to gl.PushPlane
			// and to PUSH_AIRPLANE.
			Assert.True(vc.togglePlane.isOn);
			vc.togglePlane.isOn = false;
			vc.Close();
			Assert.Equal(0, gl.PushPlane);
			// Each GetInt default is the opposite of the expected value, so each check passes only
			// if the key was written: PUSH_AIRPLANE must be 0 against a default of 1, and
			// PUSH_TURNOVER 1 against a default of 0.
			Assert.Equal(0, PlayerPrefs.GetInt("PUSH_AIRPLANE", 1));
			Assert.Equal(1, PlayerPrefs.GetInt("PUSH_TURNOVER", 0));

			UserInfomationVC card = Open<UserInfomationVC>(g.game_main_vc.UserInfomation);
			Assert.Equal(world.Nickname, card.textNickname.text);
			Assert.Equal(world.CompanyName, card.textCompanyName.text);
			Assert.Equal(gl.CountryName[world.Country], card.textCountry.text);
			// The logo sprite's name is "logo_" followed by the world's logo number.
			Assert.Equal("logo_" + world.Logo, card.imageLogo.sprite.name);

			// The card only shows the company: the pickers and the registration are the RegisterCompany scene's.
			Assert.False(card.inputCompanyName.gameObject.activeSelf);
			// Editing the hidden name field and then calling the pickers and Confirm must open
			// nothing and leave the world's company name as it was.
			card.inputCompanyName.text = "Other Air";
			card.SelectLogo();
			card.SelectCountry();
			card.Confirm();
			StandInEngine.Run(0.5f);
			Assert.Null(GameFixture.Find<SelectCompanyLogo>());
			Assert.Null(GameFixture.Find<SelectCountryVC>());
			Assert.Null(GameFixture.Find<MessageMgr>());
			Assert.Equal("Blue Sky Air", world.CompanyName);
			card.Close();
		}
		finally
		{
			Close<NotificationVC>();
			Close<SelectCompanyLogo>();
			Close<SelectCountryVC>();
			Close<UserInfomationVC>();
			// Slot 0's logo and country indexes are reset from the world, in case the card's calls
			// changed them.
			gl.CompanyLogoIndex[0] = world.Logo;
			gl.CountryIndex[0] = world.Country;
			gl.PushPlane = 1;
			PlayerPrefs.SetInt("PUSH_AIRPLANE", 1);
		}
	}
}
