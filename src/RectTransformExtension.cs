/*
 * Turns a UI element's bounds into a screen rectangle measured from the top-left corner.
 */
using UnityEngine;

public static class RectTransformExtension
{
	public static Rect GetScreenRect( this RectTransform rectTransform, Canvas canvas )
	{
		Vector3[] corners = new Vector3[4];
		Vector3[] screenCorners = new Vector3[2];

		// World corners come as bottom-left, top-left, top-right, bottom-right, so indexes 1 and 3
		// are the top-left and bottom-right corners.
		rectTransform.GetWorldCorners (corners);

		if (canvas.renderMode == RenderMode.ScreenSpaceCamera
			|| canvas.renderMode == RenderMode.WorldSpace) {
			screenCorners [0] = RectTransformUtility.WorldToScreenPoint (canvas.worldCamera, corners [1]);
			screenCorners [1] = RectTransformUtility.WorldToScreenPoint (canvas.worldCamera, corners [3]);
		} else {
			screenCorners [0] = RectTransformUtility.WorldToScreenPoint (null, corners [1]);
			screenCorners [1] = RectTransformUtility.WorldToScreenPoint (null, corners [3]);
		}


		// On a 1000-pixel-high screen, corner y values of 800 and 600 become 200 and 400, which
		// gives a height of 200.
		screenCorners [0].y = Screen.height - screenCorners [0].y;
		screenCorners [1].y = Screen.height - screenCorners [1].y;

		return new Rect( screenCorners[0], screenCorners[1] - screenCorners[0]);
	}
}
