// Stand-in for UnityEngine's Android bridge (the engine is not here): there is no Android device and
// no Java side, so objects construct fine, calls do nothing and static fields read as stand-in objects.
// The one exception is the store billing the activity would reach: a stand-in that lists the prices and answers "not paid" (see Billing).
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		readonly string className;

		public AndroidJavaObject(string className) { this.className = className; }

		/// <summary>No Java object to call: does nothing, but for the store billing calls, which Billing answers.</summary>
		public void Call(string methodName, params object[] args) { Billing.Answer(methodName); }

		/// <summary>An object-typed static reads as a stand-in for that field; any other type reads as its default.</summary>
		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(className + "." + fieldName);
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
	}

	public static class AndroidJNIHelper
	{
		public static bool debug { get; set; }
	}

	/// <summary>
	/// Stand-in for the store billing that the activity's javaInAppInfo/javaInAppPurchase reach: product info answers
	/// the items' prices, and every purchase answers "not paid" (unityInAppPurchaseFail, as a cancelled one).
	/// Only a test's own call to PayOnce makes the next purchase pay: the plug-in's unityInAppPurchase callback
	/// with the signature, signed data and payload it was given. Nothing public can set it.
	/// </summary>
	static class Billing
	{
		/// <summary>The store's prices of the five credit items, as its product info lists them after the result code 0.</summary>
		static readonly string[] Prices = { "$3.00", "$6.00", "$12.00", "$30.00", "$60.00" };

		static string paid;

		/// <summary>The next purchase (only that one) calls back paid with these values.</summary>
		internal static void PayOnce(string signature, string signedData, string payload)
		{
			paid = signature + "`§" + signedData + "`§" + payload;
		}

		/// <summary>Calls back the object the plug-in reports to, "InAppVC", as the Java side would.</summary>
		internal static void Answer(string methodName)
		{
			GameObject store = methodName.StartsWith("javaInApp") ? GameObject.Find("InAppVC") : null;
			if (store == null) return;
			if (methodName == "javaInAppInfo")
				store.SendMessage("unityInAppInfo", "0`§" + string.Join("`§", Prices), SendMessageOptions.DontRequireReceiver);
			else if (methodName == "javaInAppPurchase" && paid == null)
				store.SendMessage("unityInAppPurchaseFail", SendMessageOptions.DontRequireReceiver);
			else if (methodName == "javaInAppPurchase")
			{
				string data = paid;
				paid = null;
				store.SendMessage("unityInAppPurchase", data, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
