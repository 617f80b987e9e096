// Stand-in for UnityEngine.RectTransform (the engine is not here): every GameObject's transform; anchors, pivot
// and size, with the rectangle laid out inside the parent's rectangle as the engine's layout does.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

		/// <summary>The pivot's place relative to the anchors' reference point.</summary>
		public Vector2 anchoredPosition
		{
			get { Vector2 lp = localPosition; return lp - AnchorReference(); }
			set { Vector2 a = AnchorReference(); localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z); }
		}

		/// <summary>The anchors' point (weighted by the pivot) in the parent's local space.</summary>
		Vector2 AnchorReference()
		{
			Rect pr = ParentRect;
			Vector2 min = new Vector2(pr.x + pr.width * anchorMin.x, pr.y + pr.height * anchorMin.y);
			Vector2 max = new Vector2(pr.x + pr.width * anchorMax.x, pr.y + pr.height * anchorMax.y);
			return new Vector2(min.x + (max.x - min.x) * pivot.x, min.y + (max.y - min.y) * pivot.y);
		}

		/// <summary>The rectangle in this object's local space (pivot at the origin).</summary>
		public Rect rect
		{
			get
			{
				Rect pr = ParentRect;
				Vector2 size = new Vector2(pr.width * (anchorMax.x - anchorMin.x) + sizeDelta.x, pr.height * (anchorMax.y - anchorMin.y) + sizeDelta.y);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		/// <summary>The four world corners: bottom left, top left, top right, bottom right.</summary>
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
			fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
			fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
			fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
		}
	}
}
