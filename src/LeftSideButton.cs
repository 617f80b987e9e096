using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tab or side-menu button with a selected look: select/deselect switch the highlight, and
/// enable/disable switch whether it can be pressed.
/// </summary>
public class LeftSideButton : MonoBehaviour
{
	public Button button;
	public Image imageSelected;

	public void select()
	{
		imageSelected.enabled = true;
	}

	public void deselect()
	{
		imageSelected.enabled = false;
	}

	public void enable()
	{
		button.interactable = true;
	}

	public void disable()
	{
		button.interactable = false;
	}
}
