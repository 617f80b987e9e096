// Stand-in for the game server (the real one is not here): the endpoints of company management: salaries, service investment, fuel, quests, M&A bids, reports.
namespace GameServer
{
	public partial class World
	{
		/// <summary>Answers this area's endpoints; null for any other.</summary>
		string AnswerManagement(string endpoint, string[] f)
		{
			switch (endpoint) {
			}
			return null;
		}
	}
}
