// Stand-in for UnityEngine.Input (the engine is not here): a device with no mouse or keyboard attached, so no button
// is ever down and a key is down for one frame only when a test or the host's `key` command presses it, and a touch
// screen that only a tap on a UI object (StandInEngine.Tap) touches.
namespace UnityEngine
{
	public static class Input
	{
		static readonly Touch[] none = new Touch[0];
		static Touch[] current = none;

		public static int touchCount { get { return current.Length; } }

		public static Touch[] touches { get { return current; } }

		/// <summary>Like the engine, fails for an index at or past touchCount.</summary>
		public static Touch GetTouch(int index) { return current[index]; }

		/// <summary>One finger's touch in this phase, or (null) none.</summary>
		internal static void Touching(TouchPhase? phase) { current = phase == null ? none : new[] { new Touch(phase.Value) }; }

		public static bool GetMouseButton(int button) { return false; }

		public static Vector3 mousePosition { get { return Vector3.zero; } }

		static KeyCode pressed;
		static int pressedFrame = -1;

		/// <summary>Presses a key (a test's or the host's command): GetKeyDown answers true for it during the next frame only.</summary>
		public static void PressKey(KeyCode key)
		{
			pressed = key;
			pressedFrame = Time.frameCount + 1;
		}

		public static bool GetKeyDown(KeyCode key) { return key == pressed && Time.frameCount == pressedFrame; }

		public static bool GetButtonDown(string buttonName) { return false; }

		public static bool GetButtonUp(string buttonName) { return false; }
	}

	public struct Touch
	{
		public int fingerId { get; }
		public Vector2 position { get; }
		public Vector2 deltaPosition { get; }
		public TouchPhase phase { get; }

		internal Touch(TouchPhase phase) : this() { this.phase = phase; }
	}

	public enum TouchPhase
	{
		Began, Moved, Ended
	}

	public enum KeyCode
	{
		Escape
	}
}
