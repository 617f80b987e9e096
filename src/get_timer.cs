/// <summary>
/// Countdown texts for the HUD timers.
/// </summary>
public static class get_timer
{
	/// <summary>
	/// Seconds as hours, minutes and seconds, for example 3725 gives "01:02:05".
	/// </summary>
	public static string getRemainTimer(int seconds)
	{
		return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}

	/// <summary>
	/// Seconds as whole hours and minutes, for example 3725 gives "01:02"; the caller adds 59
	/// seconds first so a started minute still counts.
	/// </summary>
	public static string getTurnOverTimer(int seconds)
	{
		return string.Format("{0:00}:{1:00}", seconds / 3600, seconds / 60 % 60);
	}
}
