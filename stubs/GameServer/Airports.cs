// Stand-in for the game server (the real one is not here): the endpoints of airports and cities: slots, facilities, side businesses, buying, building, upgrading and managing airports, promotion, branches, city investment.
namespace GameServer
{
	public partial class World
	{
		/// <summary>Answers this area's endpoints; null for any other.</summary>
		string AnswerAirports(string endpoint, string[] f)
		{
			switch (endpoint) {
			}
			return null;
		}
	}
}
