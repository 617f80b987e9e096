// Stand-in for UnityEngine's physics queries (the engine is not here): rays are tested against the
// spheres of active SphereColliders; nothing moves or collides by itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;

		public Transform transform { get { return collider.transform; } }
	}

	public class Collider : Component { }

	/// <summary>A sphere around the object's position; its radius grows with the object's largest scale.</summary>
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public static class Physics
	{
		/// <summary>Every sphere the ray enters within maxDistance, on a layer in layerMask; a ray starting inside a sphere misses it.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject go in StandInEngine.Live())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (SphereCollider sphere in go.GetComponents<SphereCollider>())
				{
					Vector3 scale = go.transform.lossyScale;
					float r = sphere.radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
					// |o + t d - c| = r with d a unit vector: entry at t = b - sqrt(b^2 - |c - o|^2 + r^2), b = d.(c - o)
					Vector3 toCentre = go.transform.position - ray.origin;
					float b = Vector3.Dot(ray.direction, toCentre);
					float disc = b * b - toCentre.sqrMagnitude + r * r;
					if (disc < 0f) continue;
					float t = b - (float)Math.Sqrt(disc);
					if (t >= 0f && t <= maxDistance) hits.Add(new RaycastHit { collider = sphere, distance = t });
				}
			}
			return hits.ToArray();
		}
	}

	public static class LayerMask
	{
		/// <summary>The engine's built-in layers, then the project's own from 8; -1 for a name not in the list.</summary>
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Map2D", "Landing", "3DModelView" };

		public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }
	}
}
