/*
 * Defines a named palette of Unity colors. Each channel is a 0–255 value divided by 255 to fit
 * Color's 0 to 1 range, with alpha at 1.
 */
using UnityEngine;

public static class ImageColor
{
	/// <summary>
	/// These fields are not readonly, so assigning one changes that color for every later reader.
	/// </summary>
	public static Color _Green = new Color(15f/255f,193f/255f,61f/255f);
	public static Color _Orange = new Color(1f, 120f/255f, 0);
	public static Color _SkyBlue =new Color(13f/255f,161f/255f,246f/255f);
	public static Color _Blue =new Color(46f/255f,112f/255f,174f/255f);
	public static Color _Black =new Color(39f/255f,59f/255f,68f/255f);
	public static Color _Gray =new Color(115f/255f,134f/255f,151f/255f);
	public static Color _White =new Color(218f/255f,238f/255f, 1);
	public static Color _Red =new Color(239f/255f,27f/255f,77f/255f);
	public static Color _Yellow =new Color(239f/255f,219f/255f,26f/255f);
	public static Color _LightGreen =new Color(156f/255f,1,0);
	public static Color _LightSkyBlue =new Color(68f/255f,222f/255f,1);
}
