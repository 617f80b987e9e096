// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (the engine is not here): no game
// service is reachable, so signing in answers "not signed in" and the local user has no id, unless the
// setting GOOGLE_PLAY_ID (an environment variable) gives the id of a signed-in Google Play account.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ILocalUser localUser { get; } = new LocalUser();

		sealed class LocalUser : ILocalUser
		{
			public string id { get { return Environment.GetEnvironmentVariable("GOOGLE_PLAY_ID") ?? "0"; } }

			public void Authenticate(Action<bool> callback) { callback(!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GOOGLE_PLAY_ID"))); }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }

		void Authenticate(Action<bool> callback);
	}

	public interface ILeaderboard { }
}
