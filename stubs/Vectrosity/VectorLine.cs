// Stand-in for the Vectrosity line library (Vectrosity): a VectorLine holds its points, width, colour
// and material on a GameObject of its own, made under the shared canvas "VectorCanvas". There is no
// renderer here, so drawing shows nothing; lines keep their state for the code that reads it.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public enum LineType { Continuous, Discrete }

	public class VectorLine
	{
		static Canvas sharedCanvas;
		static Camera camera3D;

		readonly GameObject line;
		readonly List<Vector2> points2;
		readonly List<Vector3> points3;
		readonly LineType lineType;
		readonly Texture texture;
		float lineWidth;
		Color color = Color.white;

		public Material material;

		/// <summary>The canvas 2D lines are made on; made again if it was destroyed.</summary>
		public static Canvas canvas
		{
			get
			{
				if (sharedCanvas == null) sharedCanvas = new GameObject("VectorCanvas").AddComponent<Canvas>();
				return sharedCanvas;
			}
		}

		/// <summary>A line whose points are screen positions; the list is the line's own from then on.</summary>
		public VectorLine(string name, List<Vector2> points, Texture texture, float width, LineType lineType)
			: this(name, width, lineType)
		{
			points2 = points;
			this.texture = texture;
		}

		/// <summary>A line whose points are world positions, drawn through the 3D camera.</summary>
		public VectorLine(string name, List<Vector3> points, float width, LineType lineType)
			: this(name, width, lineType)
		{
			points3 = points;
		}

		VectorLine(string name, float width, LineType lineType)
		{
			line = new GameObject(name);
			line.transform.SetParent(canvas.transform, false);
			lineWidth = width;
			this.lineType = lineType;
		}

		public RectTransform rectTransform { get { return line.transform as RectTransform; } }

		public int layer
		{
			get { return line.layer; }
			set { line.layer = value; }
		}

		/// <summary>Draws on the canvas through its camera (ScreenSpaceCamera).</summary>
		public static void SetCanvasCamera(Camera cam)
		{
			canvas.renderMode = RenderMode.ScreenSpaceCamera;
			canvas.worldCamera = cam;
		}

		public static void SetCamera3D(Camera cam) { camera3D = cam; }

		/// <summary>Destroys the line's object and clears the reference.</summary>
		public static void Destroy(ref VectorLine line)
		{
			if (line == null) return;
			Object.Destroy(line.line);
			line = null;
		}

		/// <summary>Destroys every line's object; the list itself is left to the caller.</summary>
		public static void Destroy(List<VectorLine> lines)
		{
			foreach (VectorLine l in lines)
				if (l != null) Object.Destroy(l.line);
		}

		public void SetColor(Color color) { this.color = color; }

		public void SetWidth(float width) { lineWidth = width; }

		/// <summary>No renderer: the points, width and colour are all a drawn line is here.</summary>
		public void Draw() { }

		public void Draw3D() { }

		/// <summary>
		/// Writes a cubic Bezier curve from anchor1 to anchor2 (pulled toward control1 and control2,
		/// positions in world space) into the points from index on: segments pairs of points for a
		/// discrete line, segments + 1 points for a continuous one. The list grows if it is too short.
		/// </summary>
		public void MakeCurve(Vector3 anchor1, Vector3 control1, Vector3 anchor2, Vector3 control2, int segments, int index)
		{
			int count = lineType == LineType.Discrete ? segments * 2 : segments + 1;
			while (points3.Count < index + count) points3.Add(Vector3.zero);
			for (int i = 0; i < count; i++)
			{
				int step = lineType == LineType.Discrete ? i / 2 + i % 2 : i;
				float t = (float)step / segments, u = 1f - t;
				points3[index + i] = anchor1 * (u * u * u) + control1 * (3f * u * u * t) + control2 * (3f * u * t * t) + anchor2 * (t * t * t);
			}
		}
	}
}
