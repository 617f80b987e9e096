/*
 * Keeps one persistent copy across scene loads. The first Awake marks its object DontDestroyOnLoad
 * and bumps a static counter, and any later copy destroys itself at once. The surviving copy
 * activates the Play Games platform and authenticates the local user, storing the user's id in
 * Global.SocialID on success.
 */
using System;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GooglePlayMgr : MonoBehaviour {

    static int awake_count = 0;
    static Action<bool> ip;

    void Awake ()
	{
        // awake_count is static, so a copy placed in a reloaded scene sees it above zero and
        // removes itself before activating the platform again.
        if (awake_count > 0)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            awake_count ++;
        }

        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                // On failure Global.SocialID is left unchanged.
                Global.SocialID = Social.localUser.id;
            }
        });
    }
}
