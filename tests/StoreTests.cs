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
		CloseTurnSummary();
		try
		{
			lock (World) World.Level = 4;
			MoveTurn(1);
			// The timer asks get_turn once the turn-over time plus its offset has passed: make that the next second.
			int offset = Private<int>(g.game_mgr, "turn_over_time_offset");
			gl.NextTurnOverTime = DateFunc.getTimeSince(gl.CurrentTime, 1 - offset);
			Assert.True(StandInEngine.RunUntil(() => gl.TurnNum == turn + 1 && SceneLoader.iTurnOverVC != null, 10),
				"the newer turn was not reloaded into a new turn summary");
			TurnOverVC turnOver = SceneLoader.iTurnOverVC;
			StandInEngine.Frame();
			Assert.Equal((1960 + gl.TurnNum / 12).ToString(), turnOver.text_date[0].text);
			Assert.Equal((gl.TurnNum % 12 + 1).ToString(), turnOver.text_date[1].text);
			Assert.Equal(4, gl.User.level);
			Assert.True(turnOver.image_level_up[1].gameObject.activeSelf);

			// Closing it sends the level-up (E28): the level and the reward reach the client and the server.
			long clientCash = gl.CompanyCash;
			turnOver.OnTouchDestroy();
			Assert.True(StandInEngine.RunUntil(() => gl.User.level == 5, 10), "company_level_up was not applied");
			Assert.Equal(clientCash + TurnOverVCReward, gl.CompanyCash);
			Assert.Equal(5, World.Level);
			Assert.Equal(cash + TurnOverVCReward, World.Cash);
		}
		finally
		{
			lock (World) { World.Level = 5; World.Cash = cash; }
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
}
