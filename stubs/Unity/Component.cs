// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (the engine is not here): a part attached to a
// GameObject; Behaviour adds the enabled flag that drives OnEnable/OnDisable.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner?.transform;
		public override string name { get => owner != null ? owner.name : base.name; set { if (owner != null) owner.name = value; else base.name = value; } }

		public bool CompareTag(string tag) => owner.CompareTag(tag);
		public T GetComponent<T>() => owner.GetComponent<T>();
		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
		public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		/// <summary>A disabled behaviour gets no Update; switching calls OnEnable/OnDisable on an active object.</summary>
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour mb) mb.EnabledChanged();
			}
		}
	}
}
