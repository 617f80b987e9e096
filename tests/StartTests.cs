using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Etc.Classes.Date;
using UnityEngine;
using Xunit;

/// <summary>The start of the game: login and load, keeping time with the server, logout, and the mistakes the code checks for.</summary>
[Collection("game")]
public class StartTests
{
	readonly GameFixture game;

	public StartTests(GameFixture game) { this.game = game; }

	[Fact]
	public void LoginLoadsTheCompanyIntoTheMainScreen()
	{
		game.LogIn();
		Global gl = g.gl;
		Assert.Equal("GameMain_3D", GameFixture.Scene);
		Assert.Equal("Blue Sky Air", gl.CompanyName[0]);
		Assert.Equal(50000000, gl.CompanyCash);
		Assert.Equal(game.Server.World.Planes.Count, gl.PlaneNum[0]);
		Assert.Equal(game.Server.World.Routes.Count, gl.RouteNum[0]);
		Assert.Equal(0, gl.Route[0, 0].city[0]);
		Assert.Equal(1, gl.Route[0, 0].city[1]);
		// Seoul to Tokyo is about 1,150 km along the great circle.
		Assert.InRange(gl.GetDistance(0, 1), 1100, 1250);
	}

	[Fact]
	public void MainScreenTimerKeepsTimeWithTheServer()
	{
		game.LogIn();
		Global gl = g.gl;
		long server_now = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
		Assert.InRange(DateFunc.getTimeInterval(gl.CurrentTime, server_now), -5, 5);

		// The mail check sets the clock from the server: keep it (due when the two-minute timer reaches its offset of
		// 100 s and more) out of this test.
		FieldInfo mailTimer = typeof(GameManager).GetField("mail_timer", BindingFlags.NonPublic | BindingFlags.Instance);
		mailTimer.SetValue(g.game_mgr, 0);
		long before = gl.CurrentTime;
		StandInEngine.Run(3.2f);
		Assert.InRange(DateFunc.getTimeInterval(before, gl.CurrentTime), 2, 4);

		// The timer asks the server for the turn once the turn-over time and its random offset (30 to 59 s) have
		// passed, not before: make that three seconds from now.
		int offset = (int)typeof(GameManager).GetField("turn_over_time_offset", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(g.game_mgr);
		long due = gl.NextTurnOverTime = DateFunc.getTimeSince(gl.CurrentTime, 3 - offset);
		StandInEngine.Run(1);
		Assert.Equal(due, gl.NextTurnOverTime);
		Assert.True(StandInEngine.RunUntil(() => gl.NextTurnOverTime > gl.CurrentTime, 10), "get_turn was not asked or answered");
	}

	[Fact]
	public void LogoutReturnsToTitleAndANewLoginWorks()
	{
		game.LogIn();
		// No (Cancel, which the message box wires to closing it) keeps the game, and the next question opens.
		g.game_main_vc.Exit();
		GameFixture.Find<MessageMgr>().buttonCancel.onClick.Invoke();
		StandInEngine.Frame();
		Assert.Null(GameFixture.Find<MessageMgr>());
		Assert.Equal(g.gl.GameMainSceneName, GameFixture.Scene);
		// The title asks check_pre_channel again and shows the pre-game button only on yes_pre_channel.
		game.Server.World.PreChannel = 2;
		try
		{
			game.LogOut();
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Find<TitleManager>().buttonPreGame.gameObject.activeSelf, 5));
		}
		finally { game.Server.World.PreChannel = 0; }
		Assert.False(g.gl.IsGamePlaying);
		game.LogIn();
		Assert.Equal(50000000, g.gl.CompanyCash);
		game.LogOut();
		Assert.True(StandInEngine.RunUntil(() => !GameFixture.Find<TitleManager>().buttonPreGame.gameObject.activeSelf, 5));
	}

	[Fact]
	public void UnknownIdIsSentToRegistration()
	{
		game.LogOut();
		g.gl.UserID = "nobody0000";
		try
		{
			GameFixture.Find<TitleManager>().OnStart();
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Find<TitleManager>().objRegisterNickname.activeSelf, 15),
				"no_userid did not open the registration");
			Assert.Equal("", PlayerPrefs.GetString("CHECK_USER_ID"));
		}
		finally
		{
			g.gl.UserID = game.Server.World.UserId;
			PlayerPrefs.SetString("CHECK_USER_ID", g.gl.UserID);
		}
	}

	[Fact]
	public void StoppedServerEndsInTheNetworkErrorBox()
	{
		game.LogOut();
		game.Server.Stop();
		try
		{
			GameFixture.Find<TitleManager>().OnStart();
			Assert.True(StandInEngine.RunUntil(() => GameFixture.Find<MessageMgr>() != null, 30), "no error box after the retries");
			Assert.StartsWith(g.gl.MessageContent[(int)ERROR_MESSAGE.NETWORK_ERROR], GameFixture.Find<MessageMgr>().textMessage.text);
			Assert.Equal("http://127.0.0.1:" + game.Port + "/", Global.IP);
			GameFixture.Find<MessageMgr>().closeMessage();
		}
		finally
		{
			game.Server = GameServer.Server.Start(game.Port);
		}
	}

	[Fact]
	public void HostReachesTheFlatMapWithMapType1()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		File.WriteAllText(prefs, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "playerprefs.txt")) + "MAP_TYPE\tint\t1\n");
		var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "host.dll"))
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory,
		};
		start.Environment["PLAYERPREFS_FILE"] = prefs;
		start.Environment["GAME_SERVER"] = "http://127.0.0.1:" + game.Port + "/";
		using Process host = Process.Start(start);
		host.StandardInput.Write("wait 5\ncall TitleManager.OnStart\nwait 15\nget Global.PrevSceneName\nget Global.CompanyName\nquit\n");
		host.StandardInput.Close();
		string output = host.StandardOutput.ReadToEnd();
		Assert.True(host.WaitForExit(90000));
		Assert.Contains("Global.PrevSceneName = GameMain_2D", output);
		Assert.Contains("Blue Sky Air", output);
	}
}
