// Stand-in for UnityEngine's Android bridge (the engine is not here): there is no Android device and
// no Java side, so objects construct fine, calls do nothing and static fields read as stand-in objects.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		readonly string className;

		public AndroidJavaObject(string className) { this.className = className; }

		/// <summary>No Java object to call: does nothing.</summary>
		public void Call(string methodName, params object[] args) { }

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
}
