// Stand-in for the Google Play Games plugin (GooglePlayGames): there is no Play service here, so
// activating the platform changes nothing; Social sign-in answers "not signed in" unless GOOGLE_PLAY_ID is set.
namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static void Activate() { }
	}
}
