// Stand-in for the game server (the real one is not here): the endpoints of other companies, rankings, alarms, mail, news, the tutorial.
namespace GameServer
{
	public partial class World
	{
		/// <summary>Answers this area's endpoints; null for any other.</summary>
		string AnswerCompanies(string endpoint, string[] f)
		{
			switch (endpoint) {
			}
			return null;
		}
	}
}
