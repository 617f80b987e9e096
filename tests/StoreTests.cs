using System;
using System.Reflection;
using Etc.Classes.Date;
using UnityEngine;
using Xunit;

/// <summary>The turn-over, the store (credits, exchange, promotion cards), the game's end and the options.</summary>
[Collection("game")]
public class StoreTests
{
	readonly GameFixture game;

	public StoreTests(GameFixture game) { this.game = game; }

	GameServer.World World => game.Server.World;

	static T Private<T>(object target, string field) =>
		(T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

	static void SetPrivate(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

	/// <summary>Moves the server's turn on by n.</summary>
	void MoveTurn(int n)
	{
		lock (World) World.Started = World.Started.AddSeconds(-n * World.TurnSeconds);
	}

	/// <summary>Closes the login's own turn summary, so that the next one is the turn-over's.</summary>
	static void CloseTurnSummary()
	{
		StandInEngine.RunUntil(() => SceneLoader.iTurnOverVC != null, 1);
		SceneLoader.iTurnOverVC?.OnTouchDestroy();
		StandInEngine.RunUntil(() => SceneLoader.iTurnOverVC == null, 2);
	}

	/// <summary>Puts the server's turn back and logs in again, so the client holds it too.</summary>
	void RestoreTurn(DateTime started)
	{
		lock (World) World.Started = started;
		GameFixture.Find<MessageMgr>()?.closeMessage();
		game.LogOut();
		// A turn never goes back in the game: forget the history column of the undone turn, as a new start would.
		Array.Clear(g.gl.UserHistory);
		game.LogIn();
	}

	[Fact]
	public void NewTurnReloadsTheCompanyShowsTheTurnOverAndLevelsUp()
	{
		game.LogIn();
		Global gl = g.gl;
		DateTime started = World.Started;
		int turn = gl.TurnNum;
		long cash = World.Cash;
		int newsTurn = PlayerPrefs.GetInt("NEWS_TURN");
		CloseTurnSummary();
		try
		{
			lock (World) World.Level = 4;
			PlayerPrefs.SetInt("NEWS_TURN", turn);
			MoveTurn(1);
			// The timer asks get_turn once the turn-over time plus its offset has passed: make that the next second
			// (and the mail check, which sets the clock, a minute and more away).
			int offset = Private<int>(g.game_mgr, "turn_over_time_offset");
			SetPrivate(g.game_mgr, "mail_timer", 0);
			gl.NextTurnOverTime = DateFunc.getTimeSince(gl.CurrentTime, 1 - offset);
			Assert.True(StandInEngine.RunUntil(() => gl.TurnNum == turn + 1 && SceneLoader.iTurnOverVC != null, 10),
				"the newer turn was not reloaded into a new turn summary");
			TurnOverVC turnOver = SceneLoader.iTurnOverVC;
			StandInEngine.Frame();
			Assert.Equal((1960 + gl.TurnNum / 12).ToString(), turnOver.text_date[0].text);
			Assert.Equal((gl.TurnNum % 12 + 1).ToString(), turnOver.text_date[1].text);
			Assert.Equal(4, gl.User.level);
			Assert.True(turnOver.image_level_up[1].gameObject.activeSelf);
			// The server's news of the new turn opens with it.
			Assert.NotNull(GameFixture.Find<News>());
			Assert.Equal(gl.TurnNum, PlayerPrefs.GetInt("NEWS_TURN"));
			GameFixture.Find<News>().Close();

			// Closing it sends the level-up (E28): the level and the reward reach the client and the server.
			long clientCash = gl.CompanyCash, clientValue = gl.CompanyValue[0];
			turnOver.OnTouchDestroy();
			Assert.True(StandInEngine.RunUntil(() => gl.User.level == 5, 10), "company_level_up was not applied");
			Assert.Equal(clientCash + TurnOverVCReward, gl.CompanyCash);
			Assert.Equal(clientValue + TurnOverVCReward, gl.CompanyValue[0]);
			Assert.Equal(5, World.Level);
			Assert.Equal(cash + TurnOverVCReward, World.Cash);
		}
		finally
		{
			lock (World) { World.Level = 5; World.Cash = cash; }
			PlayerPrefs.SetInt("NEWS_TURN", newsTurn);
			RestoreTurn(started);
		}
	}

	const int TurnOverVCReward = GameServer.World.LevelUpReward;

	[Fact]
	public void ResumingAfterANewTurnReloadsTheCompany()
	{
		game.LogIn();
		Global gl = g.gl;
		DateTime started = World.Started;
		int turn = gl.TurnNum;
		CloseTurnSummary();
		try
		{
			MoveTurn(2);
			StandInEngine.Pause(true);
			StandInEngine.Pause(false);
			Assert.True(StandInEngine.RunUntil(() => gl.TurnNum == turn + 2, 15), "the resume did not reload the newer turn");
			Assert.True(StandInEngine.RunUntil(() => SceneLoader.iTurnOverVC != null, 5), "no turn summary after the reload");
			Assert.Equal((gl.TurnNum % 12 + 1).ToString(), SceneLoader.iTurnOverVC.text_date[1].text);
			Assert.Equal(gl.GameMainSceneName, GameFixture.Scene);
		}
		finally
		{
			RestoreTurn(started);
		}
	}

	[Fact]
	public void NewerStatusVersionLogsOutWithTheUpdateMessage()
	{
		game.LogIn();
		try
		{
			lock (World) World.Version = "1.0.4";
			// The mail check (E26) runs when the two-minute timer reaches its offset: make that the next second.
			SetPrivate(g.game_mgr, "mail_timer", Private<int>(g.game_mgr, "mail_check_time_offset") - 1);
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Scene == "Title" && GameFixture.Find<MessageMgr>() != null, 10),
				"the newer version did not log out");
			Assert.Contains("1.0.4", GameFixture.Find<MessageMgr>().textMessage.text);
			Assert.False(g.gl.IsGamePlaying);
		}
		finally
		{
			lock (World) World.Version = "1.0.3";
			GameFixture.Find<MessageMgr>()?.closeMessage();
			StandInEngine.Frame();
		}
	}

	/// <summary>Opens the store from the main screen and frames until E91 has filled it.</summary>
	InApp OpenStore()
	{
		g.game_main_vc.InApp();
		string rate = Currency.currencyDollorK(World.CashPerCredit);
		Assert.True(StandInEngine.RunUntil(() => GameFixture.Find<InApp>() != null && GameFixture.Find<InApp>().textExchangeRateValue.text == rate, 10),
			"the store did not open with get_cash_credit");
		return GameFixture.Find<InApp>();
	}

	/// <summary>Frames until the message box shows message index, then closes it.</summary>
	static void ExpectMessage(int index)
	{
		Assert.True(StandInEngine.RunUntil(() => GameFixture.Find<MessageMgr>() != null, 10), "no message " + index);
		Assert.StartsWith(g.gl.MessageContent[index], GameFixture.Find<MessageMgr>().textMessage.text);
		GameFixture.Find<MessageMgr>().closeMessage();
		StandInEngine.Frame();
	}

	/// <summary>
	/// Logs in, opens the store (with the server's credit set to credit, if given) and runs the test in it; then puts
	/// the player's credit, cash and cards back on the server and in the client, and closes the store.
	/// </summary>
	void InStore(Action<InApp> test, int? credit = null)
	{
		game.LogIn();
		int savedCredit = World.Credit, inAppSum = World.InAppSum, cards = World.PromotionCard;
		long cash = World.Cash;
		try
		{
			if (credit != null) lock (World) World.Credit = credit.Value;
			test(OpenStore());
		}
		finally
		{
			lock (World)
			{
				World.Credit = g.gl.Credit = savedCredit; World.InAppSum = inAppSum; World.PromotionCard = g.gl.PromotionCard = cards; World.Exchanged = 0;
				World.Cash = g.gl.CompanyCash = cash;
			}
			GameFixture.Find<MessageMgr>()?.closeMessage();
			GameFixture.Find<InApp>()?.OnClose();
			StandInEngine.Frame();
		}
	}

	[Fact]
	public void BuyingCreditFailsUnpaidAndPaysOnceWhenTheTestSaysSo()
	{
		InStore(store =>
		{
			Global gl = g.gl;
			int credit = World.Credit;
			long cash = World.Cash;
			Assert.Equal(credit, gl.Credit);
			store.OnTabFrame(0);
			Assert.True(store.frameInApp[0].activeSelf);
			// The store's product info lists the prices, and the buy buttons are on. The billing answers it apart from
			// get_cash_credit, which OpenStore waited for: wait for it too.
			StandInEngine.RunUntil(() => store.textCost[2].text != "", 5);
			Assert.Equal("$12.00", store.textCost[2].text);
			Assert.True(store.buttonBuys[2].enabled);

			// The billing stand-in answers "not paid": a cancelled purchase, nothing credited.
			store.OnBuyCredit(2);
			ExpectMessage(84);
			Assert.Equal(credit, World.Credit);
			Assert.Equal(credit, gl.Credit);

			// A purchase the server's billing side issued pays once: E92, E93, and E91 shows the credit.
			var (signature, signedData) = World.IssuePurchase(2);
			Billing.PayOnce(signature, signedData, "payload-0001");
			store.OnBuyCredit(2);
			Assert.True(StandInEngine.RunUntil(() => gl.Credit == credit + 750, 10), "the paid purchase was not credited");
			Assert.Equal(credit + 750, World.Credit);
			Assert.Equal(cash, gl.CompanyCash);
			ExpectMessage(82);

			store.OnBuyCredit(2);
			ExpectMessage(84);
			Assert.Equal(credit + 750, World.Credit);
		});
	}

	[Fact]
	public void AReceiptTheServerDidNotIssueIsRefusedAfterTheRetries()
	{
		InStore(store =>
		{
			int credit = World.Credit;
			Billing.PayOnce("c2lnbmF0dXJl", "{\"orderId\":\"GPA.9999\",\"productId\":\"credit_4\",\"purchaseState\":0}", "payload-0002");
			store.OnBuyCredit(4);
			ExpectMessage(85);
			Assert.Equal(credit, World.Credit);
			Assert.Equal(credit, g.gl.Credit);
		});
	}

	/// <summary>A tap on the store's minus (1) or plus (2) button: its touch steps the credit to exchange.</summary>
	static void Step(InApp store, int button) => StandInEngine.Tap((button == 1 ? store.buttonMinus : store.buttonPlus).gameObject);

	[Fact]
	public void ExchangingCreditGivesCash()
	{
		InStore(store =>
		{
			Global gl = g.gl;
			int credit = World.Credit;
			long cash = World.Cash;
			store.OnTabFrame(2);
			Step(store, 2);
			Step(store, 2);
			Step(store, 1);
			Step(store, 2);
			Assert.Equal("4", store.textExchangeCredit.text);
			store.OnExchange();
			Assert.True(StandInEngine.RunUntil(() => gl.Credit == credit - 4, 10), "exchange_credit was not applied");
			Assert.Equal(cash + 4 * World.CashPerCredit, gl.CompanyCash);
			Assert.Equal(cash + 4 * World.CashPerCredit, World.Cash);
			Assert.Equal(credit - 4, World.Credit);
			ExpectMessage(66);
			Assert.Equal("0", store.textExchangeCredit.text);
			Assert.StartsWith((World.MaxExchange - 4) + " / ", store.textExchangeableCreditValue.text);
		});
	}

	[Fact]
	public void BuyingPromotionCardsSpendsCreditAndANewLoginKeepsThem()
	{
		InStore(store =>
		{
			Global gl = g.gl;
			int credit = World.Credit, cards = World.PromotionCard;
			store.OnTabFrame(3);
			store.OnPlusCard();
			store.OnPlusCard();
			store.OnBuyPromotionCard();
			GameFixture.PressYes();
			Assert.True(StandInEngine.RunUntil(() => gl.PromotionCard == cards + 2, 10), "buy_promotion_card was not applied");
			Assert.Equal(credit - 20, gl.Credit);
			Assert.Equal(cards + 2, World.PromotionCard);
			Assert.Equal(credit - 20, World.Credit);
			ExpectMessage(26);
			store.OnClose();
			game.LogOut();
			game.LogIn();
			Assert.Equal(cards + 2, g.gl.PromotionCard);
			Assert.Equal(credit - 20, g.gl.Credit);
		});
	}

	[Fact]
	public void TooLittleCreditForCardsAsksToBuyCredit()
	{
		InStore(store =>
		{
			int cards = World.PromotionCard;
			store.OnTabFrame(3);
			store.OnPlusCard();
			store.OnPlusCard();
			store.OnBuyPromotionCard();
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Find<MessageMgr>() != null, 5), "no message 58");
			Assert.StartsWith(g.gl.MessageContent[58], GameFixture.Find<MessageMgr>().textMessage.text);
			GameFixture.PressYes();
			Assert.True(store.frameInApp[0].activeSelf);
			Assert.Equal(cards, World.PromotionCard);
			Assert.Equal(15, World.Credit);
		}, 15);
	}

	/// <summary>Opens the options from the main screen and frames until they have started.</summary>
	static OptionVC OpenOptions()
	{
		g.game_main_vc.Option();
		Assert.True(StandInEngine.RunUntil(() => GameFixture.Find<OptionVC>() != null && Private<bool>(GameFixture.Find<OptionVC>(), "isInit"), 5), "the options did not open");
		return GameFixture.Find<OptionVC>();
	}

	/// <summary>Turns on toggle i of a group and the others off, as a toggle group does.</summary>
	static void Pick(UnityEngine.UI.Toggle[] group, int i)
	{
		for (int k = 0; k < group.Length; k++) group[k].isOn = k == i;
	}

	[Fact]
	public void OptionsChangeTheGameAndANewStartReadsThemBack()
	{
		game.LogIn();
		Global gl = g.gl;
		string prefsFile = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
		string prefs = System.IO.File.ReadAllText(prefsFile);
		int quality = QualitySettings.GetQualityLevel();
		var saved = (gl.MusicOn, gl.MusicVolume, gl.SoundOn, gl.SoundVolume, gl.DistanceUnits, gl.IncrementRoutes, gl.ZoomSpeed, gl.CityLabelSize);
		try
		{
			OptionVC options = OpenOptions();
			Assert.Equal("Options", options.optionTitle.text);
			options.OnTouchMusic();
			Assert.Equal(0, gl.MusicOn);
			options.musicVolumeSlider.value = 7;
			options.OnMusicValueChanged();
			Assert.Equal(1, gl.MusicOn);
			Assert.Equal(0.7f, gl.MusicVolume, 3);
			options.OnTouchSound();
			Assert.Equal(0, gl.SoundOn);
			Assert.Equal(0, options.soundVolumeSlider.value);
			options.soundVolumeSlider.value = 3;
			options.OnSoundValueChanged();
			Assert.Equal(1, gl.SoundOn);
			Pick(options.distanceToggle, 1);
			options.OnDistanceValueChanged();
			Pick(options.incrementToggle, 1);
			options.OnIncrementValueChanged();
			Pick(options.toggleNightEffect, 0);
			options.OnNightEffectValueChanged();
			options.OnClickGraphicQuality(2);
			Assert.Equal(Color.white, options.graphicButton[2].GetComponentInChildren<UnityEngine.UI.Text>().color);
			options.sliderZoomSpeed.value = 0.7f;
			options.OnZoomSpeedChanged();
			options.OnChangeCityLabelSize(1);
			Assert.Equal("26", options.textCityLabelSize.text);
			options.OnShowLanguageList();
			Assert.True(options.objFrameLangs.activeSelf);
			options.OnSelectLanguage((int)LANG.KOREAN);
			Assert.False(options.objFrameLangs.activeSelf);
			Pick(options.mapTypeToggle, 1);
			options.OnMapTypeValueChanged();
			options.OnTouchClose();

			// The texts change language, the graphics level is applied and the next main scene is the flat map.
			Assert.Equal("서울", gl.City[0].name);
			Assert.Equal("비행기 구매", g.game_main_vc.buttonOrderPlane.GetComponentInChildren<UnityEngine.UI.Text>().text);
			Assert.Equal(2, QualitySettings.GetQualityLevel());
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Scene == "GameMain_2D" && g.game_main_vc != null && SceneLoader.Mmgr is MapManager2D, 10),
				"the map type did not reload the main scene flat");

			// A new start (the example host, on a copy of the saved PlayerPrefs) reads them back.
			string copy = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
			System.IO.File.Copy(prefsFile, copy);
			var start = new System.Diagnostics.ProcessStartInfo("dotnet", System.IO.Path.Combine(AppContext.BaseDirectory, "host.dll"))
			{
				RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory,
			};
			start.Environment["PLAYERPREFS_FILE"] = copy;
			start.Environment["GAME_SERVER"] = "http://127.0.0.1:" + game.Port + "/";
			using (var host = System.Diagnostics.Process.Start(start))
			{
				host.StandardInput.Write("wait 4\nget Global.MusicVolume\nget Global.SoundVolume\nget Global.DistanceUnits\nget Global.IncrementRoutes\n" +
					"get Global.ZoomSpeed\nget Global.CityLabelSize\nget Global.Language\nget Global.GameMainSceneName\nquit\n");
				host.StandardInput.Close();
				string output = host.StandardOutput.ReadToEnd();
				Assert.True(host.WaitForExit(60000));
				foreach (string line in new[] { "MusicVolume = 0.7", "SoundVolume = 0.3", "DistanceUnits = 1", "IncrementRoutes = 1", "ZoomSpeed = 0.7",
					"CityLabelSize = 26", "Language = 1", "GameMainSceneName = GameMain_2D" })
					Assert.Contains("Global." + line, output);
			}
		}
		finally
		{
			(gl.MusicOn, gl.MusicVolume, gl.SoundOn, gl.SoundVolume, gl.DistanceUnits, gl.IncrementRoutes, gl.ZoomSpeed, gl.CityLabelSize) = saved;
			QualitySettings.SetQualityLevel(quality);
			if (GameFixture.Find<OptionVC>() == null && g.game_main_vc != null)
			{
				OptionVC options = OpenOptions();
				Pick(options.toggleNightEffect, 1);
				options.OnNightEffectValueChanged();
				options.OnSelectLanguage((int)LANG.ENGLISH);
				Pick(options.mapTypeToggle, 0);
				options.OnMapTypeValueChanged();
				options.OnTouchClose();
				StandInEngine.RunUntil(() => GameFixture.Scene == "GameMain_3D" && g.game_main_vc != null, 10);
			}
			System.IO.File.WriteAllText(prefsFile, prefs);
		}
	}

	[Fact]
	public void ALanguageWithoutTextsShowsThemBlank()
	{
		game.LogIn();
		Global gl = g.gl;
		OptionVC options = OpenOptions();
		try
		{
			options.OnSelectLanguage((int)LANG.SPANISH);
			options.OnTouchClose();
			Assert.Equal(2, PlayerPrefs.GetInt("CHECK_LANGUAGE"));
			Assert.Equal(("", "", ""), (gl.City[0].name, gl.MessageContent[0], g.game_main_vc.buttonOrderPlane.GetComponentInChildren<UnityEngine.UI.Text>().text));
		}
		finally
		{
			StandInEngine.Frame();
			options = OpenOptions();
			options.OnSelectLanguage((int)LANG.ENGLISH);
			options.OnTouchClose();
		}
		Assert.Equal("Seoul", gl.City[0].name);
	}

	[Fact]
	public void HudButtonsChangeWhichRoutesTheMapShows()
	{
		game.LogIn();
		Global gl = g.gl;
		var map = (MapManager3D)SceneLoader.Mmgr;
		bool other = gl.ShowOtherRoute;
		try
		{
			g.game_main_vc.ShowOtherRoute();
			Assert.Equal(!other, gl.ShowOtherRoute);
			Assert.Equal(!other, map.trOtherUserLineContainer.gameObject.activeSelf);
			Assert.Equal(other ? 0 : 1, PlayerPrefs.GetInt("SHOW_OTHER_ROUTE"));

			// Passengers, cargo, none: the player's two routes carry passengers.
			Assert.Equal(0, gl.ShowCargoRoute);
			StandInEngine.Frame();
			Assert.True(map.trUserLineContainer.childCount > 0);
			g.game_main_vc.RouteClassify();
			StandInEngine.Frame();
			Assert.Equal(1, gl.ShowCargoRoute);
			Assert.Equal(0, map.trUserLineContainer.childCount);
			g.game_main_vc.RouteClassify();
			g.game_main_vc.RouteClassify();
			StandInEngine.Frame();
			Assert.Equal(0, gl.ShowCargoRoute);
			Assert.True(map.trUserLineContainer.childCount > 0);
		}
		finally
		{
			if (gl.ShowOtherRoute != other) g.game_main_vc.ShowOtherRoute();
			while (gl.ShowCargoRoute != 0) g.game_main_vc.RouteClassify();
		}
	}

	[Fact]
	public void TheEndTurnLeadsThroughTheGameCompleteAndTheEndingToTheWithdrawal()
	{
		game.LogIn();
		Global gl = g.gl;
		DateTime started = World.Started;
		int endTurn = World.EndTurn, checkEnding = PlayerPrefs.GetInt("CHECK_ENDING"), channel = PlayerPrefs.GetInt("SAVE_CH");
		var saved = new GameServer.World();
		saved.CopyPlayer(World);
		CloseTurnSummary();
		try
		{
			lock (World) World.EndTurn = World.Turn + 1;
			MoveTurn(1);
			StandInEngine.Pause(true);
			StandInEngine.Pause(false);
			Assert.True(StandInEngine.RunUntil(() => gl.TurnNum == World.EndTurn && SceneLoader.iTurnOverVC != null, 15), "the end turn was not loaded");
			Assert.True(gl.IsEndTurn);
			Assert.True(gl.IsEnding);

			// Closing the last turn summary goes to the night airport and the game's summary.
			SceneLoader.iTurnOverVC.OnTouchDestroy();
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Scene == "AirportNight" && GameFixture.Find<GameCompleteVC>() != null, 10),
				"the end did not reach AirportNight's GameCompleteVC");
			Assert.Equal(1, PlayerPrefs.GetInt("CHECK_ENDING"));
			StandInEngine.Frame();
			GameCompleteVC complete = GameFixture.Find<GameCompleteVC>();
			Assert.Equal("Blue Sky Air", complete.textCompany.text);
			Assert.True(g.airport_camera_control._endingParticle.activeSelf);

			// Ok: the ending credits in the day airport, listing the fleet, then Next: the main screen, the game over.
			complete.Ok();
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Scene == "Airport" && g.ending_vc != null && g.ending_vc.isEnding, 10),
				"Ok did not reach the ending in Airport");
			Assert.Contains(g.ending_vc.EndingCreditList, row => row.type == 1 && row.arg == 0 && row.arg_2 == 2);
			Assert.Equal(gl.RouteNum[0], g.ending_vc.EndingCreditList.FindAll(row => row.type == 3).Count);
			g.ending_vc.Next();
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Scene == gl.GameMainSceneName && g.game_main_vc != null, 10),
				"Next did not return to the main scene");
			Assert.False(gl.IsEnding);
			Assert.True(gl.IsEndTurn);

			// The end turn is the last: a turn later the game asks again and loads no newer one, so the summary does not come back.
			MoveTurn(1);
			StandInEngine.Pause(true);
			StandInEngine.Pause(false);
			Assert.False(StandInEngine.RunUntil(() => SceneLoader.iTurnOverVC != null, 5), "a turn after the end was loaded");
			Assert.Equal(World.EndTurn, gl.TurnNum);

			// The game over, the main screen offers the withdrawal (job 8): the company leaves the channel.
			Assert.True(g.game_main_vc.buttonWithdraw.gameObject.activeSelf);
			g.game_main_vc.WithdrawFromChannel();
			GameFixture.PressYes();
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Find<MessageMgr>()?.textMessage.text == gl.MessageContent[117], 10), "no remove_ok");
			Assert.Equal(-1, PlayerPrefs.GetInt("SAVE_CH"));
			Assert.Equal(0, World.Channel);
			GameFixture.PressYes();
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Scene == "Title" && GameFixture.Find<TitleManager>() != null, 10), "no logout");
			StandInEngine.Frame();
			GameFixture.Find<TitleManager>().OnStart();
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Scene == "SelectChannel", 10), "the next login did not answer login_ok");
		}
		finally
		{
			lock (World) { World.EndTurn = endTurn; World.CopyPlayer(saved); }
			PlayerPrefs.SetInt("CHECK_ENDING", checkEnding);
			PlayerPrefs.SetInt("SAVE_CH", channel);
			if (GameFixture.Scene == "SelectChannel")
			{
				gl.DataReInit();
				UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
				StandInEngine.RunUntil(() => GameFixture.Scene == "Title" && GameFixture.Find<TitleManager>() != null, 10);
				StandInEngine.Frame();
			}
			RestoreTurn(started);
		}
	}
}
