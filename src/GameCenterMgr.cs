/*
 * Declares a static leaderboard handle, a leaderboard ID string and a long value.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenterMgr : MonoBehaviour {

    static ILeaderboard m_Leaderboard;
    string leaderboardID = "YOUR_LEADERBOARD_ID";
    long value;
}
