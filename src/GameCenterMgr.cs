using UnityEngine;
using UnityEngine.SocialPlatforms;
#if UNITY_IOS
using UnityEngine.SocialPlatforms.GameCenter;
using GameCenter = UnityEngine.SocialPlatforms.GameCenter;
#endif

public class GameCenterMgr : MonoBehaviour {

    static ILeaderboard m_Leaderboard;
    string leaderboardID = "YOUR_LEADERBOARD_ID";
    long value;
}
