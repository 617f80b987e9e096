/*
 * Opens URLs on iOS through native functions linked into the app under "__Internal". openURLiTunes
 * passes a second URL along with the first, and both reach the native side unchanged.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace iOS_API
{
	public class IOSAPIManager : MonoBehaviour
	{
		[DllImport("__Internal")] private static extern void iOSOpenURL(string url);

		[DllImport("__Internal")] private static extern void iOSOpenURLiTunes(string url, string url_ios7);
		
		public void openURL(string url)
		{
			iOSOpenURL(url);
		}
		
		public void openURLiTunes(string url, string url_ios7)
		{
			iOSOpenURLiTunes(url, url_ios7);
		}
	}
}
