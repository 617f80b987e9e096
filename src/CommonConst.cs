/// <summary>
/// Ranking display limits: ranks up to _AL_TOP_RANK show a medal, ranks from _RE_RANK_OVER_NUM
/// show _RE_RANK_OVER_SMBOL instead of a number.
/// </summary>
public static class CommonConst
{
	public const int _AL_TOP_RANK = 3;
	public const int _RE_RANK_OVER_NUM = 30000;
	public const string _RE_RANK_OVER_SMBOL = "-";
}
