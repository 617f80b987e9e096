// Stand-in for the game server (the real one is not here): the endpoints of routes: opening, planes, schedules, fares, service sets, closing, swaps, moves, favourites, competitors, code-shares.
namespace GameServer
{
	public partial class World
	{
		/// <summary>Answers this area's endpoints; null for any other.</summary>
		string AnswerRoutes(string endpoint, string[] f)
		{
			switch (endpoint) {
			}
			return null;
		}
	}
}
