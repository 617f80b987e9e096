/*
 * The back key toggles a quit dialog that is created from a prefab. A pause schedules local
 * notifications while a game is running, and a resume cancels them. A resume during a game also
 * stops the music and starts it again.
 */
using UnityEngine;

public class AppDelegateListener : MonoBehaviour {
	Global gl;
	GameObject quit_vc_prefab;
	GameObject quit_vc;
	
	void Start()
	{
		gl = GameObject.FindWithTag("Global").GetComponent<Global>();
		quit_vc_prefab = Resources.Load<GameObject>("SubView/Misc/QuitVC");
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && quit_vc_prefab != null)
		{
			if (quit_vc == null)
			{
				quit_vc = Instantiate<GameObject>(quit_vc_prefab);
			}
			else
			{
				Destroy(quit_vc);
			}
		}
	}
	
	void OnApplicationPause(bool value)
	{
		// Nothing happens until Start has found Global.
		if (gl == null) return;
		
		if (value && gl.IsGamePlaying)
		{
			NotificationManager.addLocalNotification();
		}
		else if (!value)
		{
			NotificationManager.cancelLocalNotification();
		}
		
		if (!value && gl.IsGamePlaying)
		{
			gl.PauseMusic();
			gl.PlayMusic();
		}
	}
}
