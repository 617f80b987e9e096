// Stand-in for the game server (the real one is not here): the endpoints of the store, the turn-over, the game's end.
namespace GameServer
{
	public partial class World
	{
		/// <summary>Answers this area's endpoints; null for any other.</summary>
		string AnswerStore(string endpoint, string[] f)
		{
			switch (endpoint) {
			}
			return null;
		}
	}
}
