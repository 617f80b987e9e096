/*
 * Static helpers that switch a Button on or off and tint its image to match: white when enabled,
 * white at 0.2 alpha when disabled.
 */
using UnityEngine;

using UnityEngine.UI;

public class SetGui : MonoBehaviour {

	public static void SetButtonEnable(Button _button)
	{
		_button.enabled = true;
		_button.image.color = Color.white;
	}

	public static void SetButtonDisable(Button _button)
	{
		_button.enabled = false;
		_button.image.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
	}

	public static void SetButton(Button _button, bool flag)
	{
		if (flag)
		{
			SetButtonEnable(_button);
		}
		else
		{
			SetButtonDisable(_button);
		}
	}

}
