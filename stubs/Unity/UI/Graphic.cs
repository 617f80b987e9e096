// Stand-in for UnityEngine.UI's graphics (the engine is not here): Graphic, Image, Text, Mask and
// Outline keep what the code sets on them; nothing is drawn. Text measures itself from its length
// and font size, since there are no font glyphs to lay out.
using System;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Image : Graphic
	{
		float fill = 1f;

		public Sprite sprite;

		/// <summary>The filled share of the image, kept between 0 and 1.</summary>
		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}
	}

	public class Text : Graphic
	{
		string content = "";

		public Font font;
		public int fontSize = 14;
		public TextAnchor alignment;

		public string text
		{
			get { return content; }
			set { content = value ?? ""; }
		}

		/// <summary>The widest line: about half the font size for a Latin character, the full size for a wide (CJK) one.</summary>
		public float preferredWidth
		{
			get
			{
				float widest = 0f;
				foreach (string line in content.Split('\n'))
				{
					float w = 0f;
					foreach (char c in line) w += c < 0x1100 ? 0.55f : 1f;
					widest = Math.Max(widest, w);
				}
				return widest * fontSize;
			}
		}

		/// <summary>Lines times a line height of 1.15 font sizes.</summary>
		public float preferredHeight { get { return content.Split('\n').Length * fontSize * 1.15f; } }
	}

	public class Mask : MonoBehaviour
	{
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	/// <summary>Draws an outline around the text or image beside it; enabled switches it.</summary>
	public class Outline : MonoBehaviour { }
}
