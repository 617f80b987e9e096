/*
 * Caches Unity's current Android activity so other scripts can call Java methods on it, and finds
 * the scene's AndroidManager lazily on first use. Awake attaches the thread to the Java VM and
 * fills the cache early. The curActivity getter fills the cache on first use if it is still empty.
 */
using UnityEngine;

public class AndroidManager : MonoBehaviour
{
	static AndroidJavaObject _curActivity;

	static AndroidManager _instance = null;

	public static AndroidManager Instance
	{
		get
		{
			if (_instance == null)
			{
				// 매니저가 없으면 씬에서 직접 가져옴
				_instance = FindObjectOfType(typeof(AndroidManager)) as AndroidManager;
			}
			return _instance;
		}
	}
	
	public static AndroidJavaObject curActivity
	{
		get
		{
			if (_curActivity == null)
			{
				AndroidJavaClass	jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				_curActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			}
			return _curActivity;
		}
		set
		{
			_curActivity = value;
		}
	}

	void Awake()
	{
		AndroidJNI.AttachCurrentThread();
		AndroidJNIHelper.debug = true;

		AndroidJavaClass	jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		_curActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
	}
}
