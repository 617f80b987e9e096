/*
 * Opens links either through Unity's URL opener or through a Java method on the cached activity.
 */
using UnityEngine;

namespace Android_API 
{
	public class AndroidAPIManager : MonoBehaviour
	{
		public void openURL(string url)
		{
			Application.OpenURL(url);
		}

		public void linkPlayStore(string url)
		{
			AndroidManager.curActivity.Call("javaLinkPlayStore", url);
		}

	}
}
