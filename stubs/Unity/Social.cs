// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (the engine is not here): no game
// service is reachable, so signing in always answers "not signed in" and the local user has no id.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ILocalUser localUser { get; } = new LocalUser();

		sealed class LocalUser : ILocalUser
		{
			public string id { get { return "0"; } }

			public void Authenticate(Action<bool> callback) { callback(false); }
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
