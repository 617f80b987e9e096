/*
 * Drives one option on a plane upgrade screen. Setting index loads its localized title,
 * description and select label, and setting selected swaps the sprites and label color; both
 * setters redraw at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class UpgradePlaneUnit : BaseObject
{
	public Button buttonUnit;
	public Image imageUnitIcon;
	public Text textName;
	public Text textDescription;
	public Text textCredit;
	public Text textSelect;
	
	public Sprite[] spriteBg;
	public Sprite[] spriteUnitIcon;	
	
	private int _index;
	private bool _selected;
	
	public bool selected
	{
		get	{	return _selected;	}
		set
		{
			_selected = value;
			updateView();
		}
	}
	/// <summary>
	/// Set index only after Awake has run, because init reads gl.Language to choose the language
	/// file.
	/// </summary>
	public int index	{	set	{	_index = value;	init();	}	}
	
	void init()
	{
		Lang _lang = new Lang("language", "upgrade_plane_" + gl.Language);
		
		textName.text = _lang.getString("unit_title_"+_index.ToString());
		textDescription.text = _lang.getString("unit_description_"+_index.ToString());
		textSelect.text = _lang.getString("select");

		updateView();
	}
	
	void updateView()
	{
		// Sprite slot 1 needs both selection and an interactable button; an uninteractable button
		// shows slot 0 with a gray label.
		int img_index = _selected && buttonUnit.IsInteractable() ? 1:0;
		buttonUnit.image.sprite = spriteBg[img_index];
		imageUnitIcon.sprite = spriteUnitIcon [ img_index ];
		if(_selected || !buttonUnit.IsInteractable())
		{
			textSelect.color = ImageColor._Gray;
		}
		else{	textSelect.color = Color.white;	}
	}
}
