// Stand-in for UnityEngine.Camera, Canvas, CanvasGroup and RectTransformUtility (the engine is not
// here): nothing is drawn, but a camera projects between world and the 1280x720 screen with real
// perspective or orthographic math from its transform, looking along its local +z.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		const float nearClipPlane = 0.3f;

		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;

		/// <summary>The enabled camera on an active object, preferring one tagged "MainCamera"; null when there is none.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in StandInEngine.Live())
				{
					Camera c = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
					if (c == null || !c.enabled) continue;
					if (go.CompareTag("MainCamera")) return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		static float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>Half the view's height at one unit of depth (perspective) or in world units (orthographic).</summary>
		float halfHeight { get { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		/// <summary>x, y from 0 to 1 across the view; z is the depth in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = orthographic ? halfHeight : halfHeight * v.z;
			return new Vector3((v.x / (h * aspect) + 1f) * 0.5f, (v.y / h + 1f) * 0.5f, v.z);
		}

		/// <summary>x, y in pixels from the screen's lower left; z is the depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		/// <summary>The ray from the near plane through a screen pixel.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float h = halfHeight;
			Vector3 offset = new Vector3((position.x / Screen.width * 2f - 1f) * h * aspect, (position.y / Screen.height * 2f - 1f) * h, 1f);
			Quaternion rotation = transform.rotation;
			if (orthographic)
			{
				offset.z = nearClipPlane;
				return new Ray(transform.position + rotation * offset, rotation * Vector3.forward);
			}
			return new Ray(transform.position + rotation * (offset * nearClipPlane), rotation * offset);
		}
	}

	public enum RenderMode
	{
		ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace
	}

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public int sortingOrder;
		public Camera worldCamera;

		/// <summary>There is no layout pass to run: sizes are what the code set.</summary>
		public static void ForceUpdateCanvases() { }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}

	public static class RectTransformUtility
	{
		/// <summary>With no camera (an overlay canvas) world units are screen pixels.</summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}
	}
}
