public class Const
{
	/// <summary>
	/// A route's stop_over: 0 a direct route, 1 the first leg of a stop-over pair (its partner is
	/// the next route), 2 the second leg (its partner is the previous route).
	/// </summary>
	public enum STOP_OVER_TYPE { NORAML, FORWARD_FLIGHT, RETURN_FLIGHT }
}
