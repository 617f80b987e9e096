using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// One game for the whole collection, run in-process as the host runs it: the server stand-in on a free loopback
/// port, a copy of the shipped PlayerPrefs file, and the stand-in engine started on the first scene.
/// </summary>
public sealed class GameFixture : IDisposable
{
	public GameServer.Server Server;
	public readonly int Port;

	public GameFixture()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Server = GameServer.Server.Start(Port);

		string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		File.Copy(Path.Combine(AppContext.BaseDirectory, "playerprefs.txt"), prefs);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + Port + "/");

		StandInEngine.Boot("CompanyLogo");
		Assert.True(StandInEngine.RunUntil(() => Scene == "Title", 10), "CompanyLogo did not lead to Title");
		StandInEngine.Frame();
	}

	public static string Scene => SceneManager.GetActiveScene().name;

	public static T Find<T>() where T : Object => (T)Object.FindObjectOfType(typeof(T));

	/// <summary>From Title: the start button, then frames until the main screen runs with the company loaded.</summary>
	public void LogIn()
	{
		if (Scene != "Title") return;
		StandInEngine.RunUntil(() => Find<TitleManager>() != null, 5);
		Find<TitleManager>().OnStart();
		Assert.True(StandInEngine.RunUntil(() => Scene == g.gl.GameMainSceneName && g.game_main_vc != null && g.gl.CurrentTime > 0, 30),
			"the login did not reach " + g.gl.GameMainSceneName);
	}

	/// <summary>From the main screen: the exit button, then yes on the message box.</summary>
	public void LogOut()
	{
		if (Scene == "Title") return;
		g.game_main_vc.Exit();
		PressYes();
		Assert.True(StandInEngine.RunUntil(() => Scene == "Title" && Find<TitleManager>() != null, 10), "logout did not return to Title");
		StandInEngine.Frame();
	}

	/// <summary>Logs out and in with another account, as a device that saved that account's id does.</summary>
	public void LogInAs(string id, string pw)
	{
		LogOut();
		g.gl.UserID = id;
		g.gl.Passwd = pw;
		PlayerPrefs.SetString("CHECK_USER_ID", id);
		PlayerPrefs.SetString("CHECK_USER_PW", pw);
		LogIn();
	}

	/// <summary>The open message box's ok/yes button.</summary>
	public static void PressYes()
	{
		Assert.True(StandInEngine.RunUntil(() => Find<MessageMgr>() != null, 5), "no message box");
		Find<MessageMgr>().buttonOk.onClick.Invoke();
		StandInEngine.Frame();
	}

	public void Dispose()
	{
		Server.Stop();
	}
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture> { }
