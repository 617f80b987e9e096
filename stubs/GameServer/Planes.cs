// Stand-in for the game server (the real one is not here): the endpoints of planes: orders and deliveries, the used market, sales, lease returns, upgrades, renovation, auto-replace.
namespace GameServer
{
	public partial class World
	{
		/// <summary>Answers this area's endpoints; null for any other.</summary>
		string AnswerPlanes(string endpoint, string[] f)
		{
			switch (endpoint) {
			}
			return null;
		}
	}
}
