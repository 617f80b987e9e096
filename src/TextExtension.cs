using UnityEngine.UI;

public static class TextExtension
{
	/// <summary>
	/// Shows value on one line of the Text's width: when it is wider, characters are dropped from
	/// the end and "..." is added until it fits. A value not loaded yet (null) shows nothing.
	/// </summary>
	public static void SetTextWithEllipsis(this Text text, string value)
	{
		value = value ?? string.Empty;
		text.text = value;
		float width = text.rectTransform.rect.width;
		for (int length = value.Length - 1; length > 0 && text.preferredWidth > width; length--)
		{
			text.text = value.Substring(0, length) + "...";
		}
	}
}
