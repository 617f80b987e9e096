/*
 * Reads and writes the Android clipboard through Java calls on the activity. The text comes back
 * through unitySetClipboard, which stores it in _clipboard. The getter makes its Java call and
 * then returns whatever _clipboard holds at that moment.
 */
using UnityEngine;

public class ClipboardManager : MonoBehaviour {
	public static string _clipboard = null;
	public static string clipboard
	{
		get
		{
			AndroidManager.curActivity.Call ("javaGetClipboard");
			return _clipboard;
		}
		set
		{
			AndroidManager.curActivity.Call ("javaSetClipboard", value);
			AndroidManager.curActivity.Call ("javaGetClipboard");
		}
	}
	void Start()
	{}
	public static void updateClipboard()
	{
		AndroidManager.curActivity.Call ("javaGetClipboard");
	}
	public void unitySetClipboard(string str)
	{
		_clipboard = str;
	}
}
