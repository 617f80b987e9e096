// Stand-in for the game server (the real one is not here): the endpoints of alliances: the list, founding, joining, running an alliance, its notice and its board.
namespace GameServer
{
	public partial class World
	{
		/// <summary>Answers this area's endpoints; null for any other.</summary>
		string AnswerAlliances(string endpoint, string[] f)
		{
			switch (endpoint) {
			}
			return null;
		}
	}
}
