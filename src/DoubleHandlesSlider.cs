using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Range slider: two handles on one track, the lower one holding MinValue and the upper one
/// MaxValue. The owner keeps min below max.
/// </summary>
public class DoubleHandlesSlider : MonoBehaviour
{
	public Slider sliderMin;
	public Slider sliderMax;

	public float MinValue
	{
		get { return sliderMin.value; }
		set { sliderMin.value = value; }
	}

	public float MaxValue
	{
		get { return sliderMax.value; }
		set { sliderMax.value = value; }
	}
}
