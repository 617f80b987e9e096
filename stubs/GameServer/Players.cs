// Stand-in for the game server (the real one is not here): the endpoints of new players, channels, company and main-hub registration, Google Play links, withdrawal.
namespace GameServer
{
	public partial class World
	{
		/// <summary>Answers this area's endpoints; null for any other.</summary>
		string AnswerPlayers(string endpoint, string[] f)
		{
			switch (endpoint) {
			}
			return null;
		}
	}
}
