/*
 * Tests drive a new player from Title through SelectChannel, RegisterCompany and the main hub
 * choice into the main scene, checking both the on-screen widgets and the server-side World that
 * answers them. OpenNicknamePanel, RegisterNewPlayer and JoinChannel build on each other, and each
 * asserts that its scene was reached before handing back the screen that the next step uses. The
 * constructor snapshots the seeded player's id, password, scene and account list. Every test then
 * calls Restore in a finally block, so the shared fixture ends in the same state whether the test
 * passed or failed. Further tests cover linking a Google Play id at Title and the Escape key's
 * quit dialog.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using World = GameServer.World;

/// <summary>A new player: registration, channel, company, main hub; the Google Play link; the back key (the withdrawal: StoreTests' end turn).</summary>
[Collection("game")]
public class PlayersTests
{
	/// <summary>
	/// Shared by every class in the "game" collection, so xUnit runs these tests one at a time
	/// against the same server and scene.
	/// </summary>
	readonly GameFixture game;
	/// <summary>
	/// Captured before the test changes the current player; Restore switches back to these values
	/// and writes them into PlayerPrefs again.
	/// </summary>
	readonly string seededId, seededPw;
	/// <summary>
	/// Restore logs back in only when this is true, so a test that began on Title also ends on
	/// Title.
	/// </summary>
	readonly bool wasInMain;
	/// <summary>
	/// ToList takes a copy, so accounts added during a test are not in it; Restore removes every
	/// account the copy does not contain.
	/// </summary>
	readonly List<World> accounts;

	public PlayersTests(GameFixture game)
	{
		this.game = game;
		seededId = World.UserId;
		seededPw = World.Password;
		wasInMain = GameFixture.Scene == g.gl.GameMainSceneName;
		accounts = World.Accounts.ToList();
	}

	World World => game.Server.World;

	/// <summary>
	/// With no `using System`, Object here resolves to UnityEngine.Object.
	/// </summary>
	static T Find<T>() where T : Object => GameFixture.Find<T>();

	/// <summary>
	/// Returns false instead of throwing when the condition is not met within the limit of 15, so
	/// callers wrap it in Assert.True with their own message.
	/// </summary>
	static bool RunUntil(System.Func<bool> done) => StandInEngine.RunUntil(done, 15);

	/// <summary>
	/// Null when no MessageMgr exists, so a missing message box fails any comparison against an
	/// expected text.
	/// </summary>
	static string Message => Find<MessageMgr>()?.textMessage.text;

	/// <summary>From Title with no saved id: the nickname panel opens and a nickname is sent.</summary>
	void OpenNicknamePanel()
	{
		// Clearing the ids both in memory and in the saved prefs leaves Title with no saved id,
		// which is what makes OnStart open the nickname panel.
		game.LogOut();
		g.gl.UserID = g.gl.Passwd = "";
		PlayerPrefs.SetString("CHECK_USER_ID", "");
		PlayerPrefs.SetString("CHECK_USER_PW", "");
		Find<TitleManager>().OnStart();
		Assert.True(RunUntil(() => Find<TitleManager>().objRegisterNickname.activeSelf), "no nickname panel");
	}

	/// <summary>A new player registers and logs in: the channel list is shown.</summary>
	SelectChannel RegisterNewPlayer()
	{
		OpenNicknamePanel();
		Find<TitleManager>().inputNickname.text = "Newbie";
		Find<TitleManager>().OnRegisterNickname();
		// The wait checks both the scene name and the first channel label, because the scene can
		// be current before its labels are filled.
		Assert.True(RunUntil(() => GameFixture.Scene == "SelectChannel" && Find<SelectChannel>()?.textChannel[0].text == "Ch.1"), "no channel list");
		return Find<SelectChannel>();
	}

	/// <summary>A new player with a channel: the company registration form.</summary>
	UserInfomationVC JoinChannel()
	{
		SelectChannel select = RegisterNewPlayer();
		select.OnShowChannelInfo(0);
		select.OnConfirmOk();
		// Answers the confirmation message that the server's acceptance of the channel brings up.
		GameFixture.PressYes();
		Assert.True(RunUntil(() => GameFixture.Scene == "RegisterCompany" && Find<UserInfomationVC>() != null), "no company form");
		return Find<UserInfomationVC>();
	}

	/// <summary>Back where the test began (Title or the main screen) with the seeded player current and saved, and no new account.</summary>
	void Restore()
	{
		// A message left open by a failed assertion is closed first so it cannot block the scene
		// change.
		if (Find<MessageMgr>() != null)
			Find<MessageMgr>().closeMessage();
		// From the main scene a logout returns to Title; from any other scene the data is reset,
		// Title is loaded, and one more frame lets its TitleManager start.
		if (GameFixture.Scene == g.gl.GameMainSceneName)
			game.LogOut();
		else if (GameFixture.Scene != "Title")
		{
			g.gl.DataReInit();
			SceneManager.LoadScene("Title");
			Assert.True(RunUntil(() => GameFixture.Scene == "Title" && Find<TitleManager>() != null));
			StandInEngine.Frame();
		}
		// OpenNicknamePanel may have left the panel open, and the next test expects a plain Title.
		Find<TitleManager>().objRegisterNickname.SetActive(false);
		if (World.UserId != seededId)
			World.SwitchPlayer(seededId, seededPw);
		World.Accounts.RemoveAll(p => !accounts.Contains(p));
		g.gl.UserID = seededId;
		g.gl.Passwd = seededPw;
		PlayerPrefs.SetString("CHECK_USER_ID", seededId);
		PlayerPrefs.SetString("CHECK_USER_PW", seededPw);
		if (wasInMain)
			game.LogIn();
	}

	[Fact]
	public void NewPlayerRegistersANicknameAndLogsIn()
	{
		try
		{
			RegisterNewPlayer();
			// Only the length of the generated id is fixed; the checks below show that the id and
			// password are saved to prefs and match the server's current player.
			Assert.Equal(10, g.gl.UserID.Length);
			Assert.Equal(g.gl.UserID, PlayerPrefs.GetString("CHECK_USER_ID"));
			Assert.Equal(g.gl.Passwd, PlayerPrefs.GetString("CHECK_USER_PW"));
			Assert.Equal(g.gl.UserID, World.UserId);
			Assert.Equal("Newbie", World.Nickname);
			// No channel is chosen yet; NewPlayerChoosesAChannel shows that picking the first row
			// (index 0) stores 1, so 0 here means none.
			Assert.Equal(0, World.Channel);
		}
		finally { Restore(); }
	}

	[Fact]
	public void EmptyOrTakenNicknameIsRefused()
	{
		try
		{
			OpenNicknamePanel();
			TitleManager title = Find<TitleManager>();
			title.inputNickname.text = "";
			title.OnRegisterNickname();
			// The empty name is checked after a single frame, while the taken names below are
			// waited for with RunUntil.
			StandInEngine.Frame();
			Assert.Equal(g.gl.MessageContent[231], Message);
			Find<MessageMgr>().closeMessage();

			title.inputNickname.text = "Tester";
			title.OnRegisterNickname();
			Assert.True(RunUntil(() => Message == g.gl.MessageContent[232]), "a taken nickname was not refused");
			Find<MessageMgr>().closeMessage();
			StandInEngine.Frame();
			// A seeded company holds its nickname too.
			title.inputNickname.text = "Leaf";
			title.OnRegisterNickname();
			Assert.True(RunUntil(() => Message == g.gl.MessageContent[232]), "a seeded company's nickname was not refused");
			// Neither refusal created an account or saved an id.
			Assert.Equal(accounts, World.Accounts);
			Assert.Equal("", PlayerPrefs.GetString("CHECK_USER_ID"));

			// Title with no saved id hides the pre-game button (no check_pre_channel is sent).
			SceneManager.LoadScene("Title");
			// The wait requires a different TitleManager instance, because the old one could still
			// be found before the reload finishes.
			Assert.True(RunUntil(() => Find<TitleManager>() != null && Find<TitleManager>() != title));
			StandInEngine.Frame();
			Assert.False(Find<TitleManager>().buttonPreGame.gameObject.activeSelf);
		}
		finally { Restore(); }
	}

	[Fact]
	public void NewPlayerChoosesAChannel()
	{
		try
		{
			SelectChannel select = RegisterNewPlayer();
			// The confirmation waits for a touched channel; a star shows with its channel's button only.
			Assert.False(select.ConfirmVC.activeSelf);
			Assert.True(select.imageStar[2].gameObject.activeInHierarchy);
			Assert.False(select.imageStar[3].gameObject.activeInHierarchy);
			select.OnRightPage();
			Assert.False(select.buttonChannel[0].gameObject.activeSelf);
			Assert.False(select.imageStar[2].gameObject.activeInHierarchy);
			select.OnLeftPage();
			Assert.Equal("Ch.1", select.textChannel[0].text);
			// Each channel plays at the world's turn; Ch.1 counts the seeded player and the four seeded companies.
			Assert.Equal($"{1960 + World.Turn / 12}.{World.Turn % 12 + 1}", select.textDate[1].text);
			Assert.Equal("5", select.textUserNum[0].text);
			select.OnShowChannelInfo(1);
			Assert.Equal("Ch.2", select.textSelectedChannel.text);
			select.OnConfirmCancel();
			Assert.False(select.ConfirmVC.activeSelf);

			select.OnShowChannelInfo(0);
			select.OnConfirmOk();
			// The format argument 1 is the channel number the player sees for row index 0.
			Assert.True(RunUntil(() => Message == string.Format(g.gl.MessageContent[87], 1)), "no channel_sel_ok");
			GameFixture.PressYes();
			Assert.True(RunUntil(() => GameFixture.Scene == "RegisterCompany"));
			Assert.Equal(1, World.Channel);
			Assert.Equal(1, PlayerPrefs.GetInt("SAVE_CH"));
		}
		finally { Restore(); }
	}

	[Fact]
	public void StarChannelNeedsTenStars()
	{
		try
		{
			SelectChannel select = RegisterNewPlayer();
			// Row 2 is the starred channel, which the new player cannot join; the half second of
			// running then shows that the channel stays unset.
			select.OnShowChannelInfo(2);
			StandInEngine.Frame();
			Assert.Equal(g.gl.MessageContent[169], Message);
			StandInEngine.Run(0.5f);
			Assert.Equal(0, World.Channel);
			Find<MessageMgr>().closeMessage();
			select.OnBack();
			Assert.True(RunUntil(() => GameFixture.Scene == "Title"));
		}
		finally { Restore(); }
	}

	[Fact]
	public void NewCompanyIsRegistered()
	{
		try
		{
			UserInfomationVC form = JoinChannel();
			form.SelectCountry();
			StandInEngine.Frame();
			// The list scrolled to Japan, and the row that shows it picked.
			Find<SelectCountryVC>().scrollView.SetContentOffset(1);
			Object.FindObjectsOfType(typeof(SelectCountryUnit)).Cast<SelectCountryUnit>().First(u => u.textCountryName.text == "Japan").SelectUnit();
			Find<SelectCountryVC>().Confirm();
			Assert.Equal(1, g.gl.CountryIndex[0]);
			Assert.Equal("Japan", form.textCountry.text);

			// A logo button clicked (it becomes the selected object that OnSelectLogo reads), then confirmed.
			form.SelectLogo();
			StandInEngine.Frame();
			// FindObjectsOfType may also return other buttons named "7"; the last match is clicked
			// so that it becomes the selected object.
			Object.FindObjectsOfType(typeof(UnityEngine.UI.Button)).Cast<UnityEngine.UI.Button>().Last(b => b.name == "7").onClick.Invoke();
			Find<SelectCompanyLogo>().Confirm();
			Assert.Equal("logo_7", form.imageLogo.sprite.name);

			form.inputCompanyName.text = "New Wings";
			form.Confirm();
			Assert.True(RunUntil(() => GameFixture.Scene == "SelectMainHub_3D"), "no main hub choice");
			Assert.Equal("New Wings", World.CompanyName);
			Assert.Equal(1, World.Country);
			Assert.Equal(7, World.Logo);
		}
		finally { Restore(); }
	}

	[Fact]
	public void ALogoPickClosedUnconfirmedIsNotRegistered()
	{
		try
		{
			UserInfomationVC form = JoinChannel();
			form.SelectLogo();
			StandInEngine.Frame();
			Object.FindObjectsOfType(typeof(UnityEngine.UI.Button)).Cast<UnityEngine.UI.Button>().Last(b => b.name == "3").onClick.Invoke();
			// Closing without Confirm must leave the form's logo unchanged, so the server records
			// -1 for no logo.
			Find<SelectCompanyLogo>().Close();
			StandInEngine.Frame();

			// Setting the country directly lets the form pass its country check, so only the logo
			// is under test.
			g.gl.CountryIndex[0] = 5;
			form.inputCompanyName.text = "New Wings";
			form.Confirm();
			Assert.True(RunUntil(() => GameFixture.Scene == "SelectMainHub_3D"), "no main hub choice");
			Assert.Equal(-1, World.Logo);
		}
		finally { Restore(); }
	}

	[Fact]
	public void EmptyOrTakenCompanyNameIsRefused()
	{
		try
		{
			UserInfomationVC form = JoinChannel();
			// The country is set but the name is left empty, so the empty-name message is the one
			// reached.
			g.gl.CountryIndex[0] = 5;
			form.Confirm();
			StandInEngine.Frame();
			Assert.Equal(g.gl.MessageContent[233], Message);
			Find<MessageMgr>().closeMessage();

			form.inputCompanyName.text = "Red Crane Air";
			form.Confirm();
			Assert.True(RunUntil(() => Message == g.gl.MessageContent[234]), "a taken name was not refused");
			Assert.Equal("", World.CompanyName);
		}
		finally { Restore(); }
	}

	/// <summary>On the globe (MAP_TYPE 0) and on the flat map (1), each with its own hub scene, map manager and main scene.</summary>
	[Theory]
	[InlineData(0, "SelectMainHub_3D", "GameMain_3D")]
	[InlineData(1, "SelectMainHub_2D", "GameMain_2D")]
	public void MainHubLoadsTheNewCompanyIntoTheMainScreen(int mapType, string hubScene, string mainScene)
	{
		// Airport count, credit and map settings are kept so the finally block can put them back
		// even if the test fails.
		int airports = World.Airports.Count, credit = World.Credit;
		var map = (g.gl.MapType, g.gl.GameMainSceneName);
		try
		{
			// Giving the seeded player 260 credit makes its values differ from a new account's
			// 300, so the later checks tell the two apart.
			lock (World) World.Credit = 260;
			UserInfomationVC form = JoinChannel();
			(g.gl.MapType, g.gl.GameMainSceneName) = (mapType, mainScene);
			g.gl.CountryIndex[0] = 5;
			form.inputCompanyName.text = "New Wings";
			form.Confirm();
			Assert.True(RunUntil(() => GameFixture.Scene == hubScene && Find<SelectMainHub>() != null && SceneLoader.Pmgr != null));

			// Nothing is sent before a city is picked.
			Find<SelectMainHub>().Confirm();
			StandInEngine.Run(0.5f);
			// -1 means no main city; Confirm without a touched city sends nothing.
			Assert.Equal(-1, World.MainCity);

			SceneLoader.Pmgr.TouchCity(6);
			Find<SelectMainHub>().Confirm();
			Assert.True(RunUntil(() => GameFixture.Scene == mainScene && g.game_main_vc != null && g.gl.CurrentTime > 0), "the new company was not loaded");
			Assert.Equal(6, g.gl.MainCity[0]);
			Assert.Equal("New Wings", g.gl.CompanyName[0]);
			Assert.Equal(World.Cash, g.gl.CompanyCash);
			// The new company starts with 10 slots at its hub airport, and the server gains an
			// airport in that city.
			Assert.Equal(10, g.gl.UserAirport[6, 0].owned_slot);
			Assert.True(World.Airports.Any(a => a.City == 6));
			// A new account's own fresh values, not the seeded player's (260 credit, 40 of fuel, 2 cards).
			Assert.Equal((300, 0f, 0), (g.gl.Credit, g.gl.HoldingFuel, g.gl.PromotionCard));

			// The same class is the player's card in the game.
			g.game_main_vc.UserInfomation();
			StandInEngine.Frame();
			Assert.Equal("New Wings", Find<UserInfomationVC>().textCompanyName.text);
			Find<UserInfomationVC>().Close();

			// The seeded player's own are kept.
			game.LogInAs(seededId, seededPw);
			Assert.Equal((260, 40f, 2), (g.gl.Credit, g.gl.HoldingFuel, g.gl.PromotionCard));
		}
		finally
		{
			// Removes only the airports appended after the snapshot count taken at the start.
			World.Airports.RemoveRange(airports, World.Airports.Count - airports);
			World.Players.First(p => p.UserId == seededId).Credit = credit;
			(g.gl.MapType, g.gl.GameMainSceneName) = map;
			Restore();
		}
	}

	[Fact]
	public void GooglePlayAccountIsLinked()
	{
		try
		{
			game.LogOut();
			Global.SocialID = "gp-tester";
			PlayerPrefs.SetInt("SOCIAL_REJECTED", 0);
			Find<TitleManager>().OnStart();
			// With a social id set and SOCIAL_REJECTED at 0, OnStart asks whether to link the
			// account before logging in.
			Assert.True(RunUntil(() => Message == string.Format(g.gl.MessageContent[207], "GooglePlay")), "no link question");
			GameFixture.PressYes();
			Assert.True(RunUntil(() => GameFixture.Scene == g.gl.GameMainSceneName && g.game_main_vc != null), "no login after the link");
			Assert.Equal("gp-tester", World.SocialId);
		}
		finally
		{
			Global.SocialID = "";
			World.SocialId = "";
			Restore();
		}
	}

	[Fact]
	public void GooglePlayAccountIsLoadedOnADeviceWithoutId()
	{
		try
		{
			// The seeded account holds the social id before the device's saved ids are cleared, so
			// Title can find that account by social id alone.
			World.SocialId = "gp-tester";
			OpenNicknamePanel();
			Find<TitleManager>().objRegisterNickname.SetActive(false);
			Global.SocialID = "gp-tester";
			PlayerPrefs.SetInt("SOCIAL_REJECTED", 0);
			Find<TitleManager>().OnStart();
			Assert.True(RunUntil(() => Message != null && Message.Contains("Blue Sky Air")), "no question to load the linked company");
			GameFixture.PressYes();
			Assert.True(RunUntil(() => GameFixture.Scene == g.gl.GameMainSceneName && g.game_main_vc != null), "the linked company was not loaded");
			Assert.Equal(seededId, PlayerPrefs.GetString("CHECK_USER_ID"));
			Assert.Equal("Blue Sky Air", g.gl.CompanyName[0]);
		}
		finally
		{
			Global.SocialID = "";
			World.SocialId = "";
			// The password is written back as well, so Restore's SwitchPlayer and saved prefs
			// match the seeded account.
			World.Password = seededPw;
			Restore();
		}
	}

	[Fact]
	public void GooglePlayAccountOfAnotherPlayerAsksToMerge()
	{
		try
		{
			game.LogOut();
			// A second account already holds the device's social id, which makes Title ask about
			// merging instead of linking.
			World.Accounts.Add(new World { UserId = "other00001", Password = "other00001", Nickname = "Other", CompanyName = "Other Air", SocialId = "gp-other" });
			Global.SocialID = "gp-other";
			PlayerPrefs.SetInt("SOCIAL_REJECTED", 0);
			Find<TitleManager>().OnStart();
			Assert.True(RunUntil(() => Message != null && Message.Contains("Other Air")), "no merge question");
			// Declining the merge leads to a second question; answering yes to it opens
			// CopySocialAccount, and cancelling that keeps the current account unlinked while the
			// other account keeps its id.
			Find<MessageMgr>().buttonCancel.onClick.Invoke();
			StandInEngine.Frame();
			Assert.Equal(string.Format(g.gl.MessageContent[213], "GooglePlay"), Message);
			GameFixture.PressYes();
			Assert.True(RunUntil(() => Find<CopySocialAccount>() != null), "no CopySocialAccountVC");
			Find<CopySocialAccount>().Cancel();
			Assert.True(RunUntil(() => GameFixture.Scene == g.gl.GameMainSceneName && g.game_main_vc != null), "no login after keeping the account");
			Assert.Equal("", World.SocialId);
			Assert.Equal("gp-other", World.Accounts.Single(p => p.UserId == "other00001").SocialId);
		}
		finally
		{
			Global.SocialID = "";
			Restore();
		}
	}

	[Fact]
	public void BackKeyOpensTheQuitDialogWhichQuits()
	{
		try
		{
			// The first Escape opens QuitVC and the second closes it; two frames let the close
			// complete, and the key must no longer read as pressed.
			Input.PressKey(KeyCode.Escape);
			StandInEngine.Frame();
			Assert.NotNull(Find<QuitVC>());
			Input.PressKey(KeyCode.Escape);
			StandInEngine.Frame();
			StandInEngine.Frame();
			Assert.Null(Find<QuitVC>());
			Assert.False(Input.GetKeyDown(KeyCode.Escape));

			Input.PressKey(KeyCode.Escape);
			StandInEngine.Frame();
			// Quitting only raises the engine's flag here, so the finally block resets it and
			// destroys any dialog left open.
			Find<QuitVC>().OnTouchQuit();
			Assert.True(StandInEngine.QuitRequested);
		}
		finally
		{
			StandInEngine.QuitRequested = false;
			if (Find<QuitVC>() != null)
				Object.Destroy(Find<QuitVC>().gameObject);
			StandInEngine.Frame();
		}
	}
}
