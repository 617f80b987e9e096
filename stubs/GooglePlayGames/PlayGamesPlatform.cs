// Stand-in for the Google Play Games plugin (GooglePlayGames): there is no Play service here, so
// activating the platform changes nothing and Social sign-in still answers "not signed in".
namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static void Activate() { }
	}
}
