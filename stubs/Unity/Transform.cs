// Stand-in for UnityEngine.Transform (the engine is not here): the hierarchy (parent, children, Find by path) and
// local/world position, rotation and scale with real vector maths.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Space has only Self in this stub, so Rotate and Translate always turn and move about the
	/// object's own axes, unlike Unity, whose Space also has World for working in world axes.
	/// </summary>
	public enum Space { Self }

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition { get; set; } = Vector3.zero;
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent => parentTransform;
		public int childCount => children.Count;
		public Transform root => parentTransform == null ? this : parentTransform.root;

		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public void SetParent(Transform parent) => SetParent(parent, true);

		/// <summary>Moves this object under another (null: to the root); keeps its world placement if asked.</summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == parentTransform) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool before = gameObject.activeInHierarchy;
			parentTransform?.children.Remove(this);
			parentTransform = parent;
			parent?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			StandInEngine.ActiveChanged(gameObject, before);
		}

		static float Div(float a, float b) => b != 0f ? a / b : a;

		/// <summary>
		/// A root object keeps its place in this stub, unlike Unity, where SetAsLastSibling also
		/// moves a root object to the end of the scene's root order.
		/// </summary>
		public void SetAsLastSibling()
		{
			if (parentTransform == null) return;
			parentTransform.children.Remove(this);
			parentTransform.children.Add(this);
		}

		/// <summary>A child by name, or a descendant by path ("a/b"); inactive ones too.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part && Alive(c.gameObject)) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return parentTransform != null ? parentTransform.TransformPoint(v) : v;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = (parentTransform != null ? parentTransform.InverseTransformPoint(p) : p) - localPosition;
			v = Quaternion.Inverse(localRotation) * v;
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}

		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		public Vector3 position
		{
			get => parentTransform != null ? parentTransform.TransformPoint(localPosition) : localPosition;
			set => localPosition = parentTransform != null ? parentTransform.InverseTransformPoint(value) : value;
		}

		public Quaternion rotation
		{
			get => parentTransform != null ? parentTransform.rotation * localRotation : localRotation;
			set => localRotation = parentTransform != null ? Quaternion.Inverse(parentTransform.rotation) * value : value;
		}

		public Vector3 lossyScale => parentTransform != null ? Vector3.Scale(parentTransform.lossyScale, localScale) : localScale;

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

		public Vector3 forward => rotation * Vector3.forward;

		/// <summary>Turns by Euler angles about this object's own axes.</summary>
		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => localRotation = localRotation * Quaternion.Euler(x, y, z);

		/// <summary>Turns this object about a world axis through a world point.</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
			=> position += TransformDirection(translation);

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
	}
}
