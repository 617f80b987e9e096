/*
 * Fills one list row from the UsedPlaneList entry at main_idx. The row shows the plane sprite and
 * name from the model, the seller company, class icons, a stop-over marker, the lifespan left and
 * two prices. Init must run first because it stores the list controller that UpdateUnit and
 * OnSelectUnit read. Tapping a row passes main_idx back to TabList, which opens that plane's
 * detail.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;
using Etc.Classes.Date;

public class UsedPlaneListUnit : ScrollViewUnit
{

	public Text textPlaneName;
	public Text textCompanyText;
	public Text textCompanyName;
	public Text textLifespanText;
	public Text textLifespan;
	public Text textPlaneValueText;
	public Text textPlaneValue;
	public Text textPriceText;
	public Text textPrice;
	public Image imagePlane;
	public Image imageStopOver;
	public Image[] imageClass;

	public Sprite spriteEconomy;
	public Sprite spriteCargo;


	private UsedPlaneList used_plane_list_vc;

	void Start()
	{
	}

	public override void Init(MonoBehaviour _unit_controller)
	{
		base.Init(_unit_controller);
		used_plane_list_vc = _unit_controller as UsedPlaneList;
	}

	public override void UpdateUnit(int _main_idx)
	{
		main_idx = _main_idx;
		
		imagePlane.sprite = Resources.Load<Sprite>("Sprite/Airplane/" + g.gl.PlaneInfo[used_plane_list_vc.usedPlane[main_idx].model].name);
		textPlaneName.text = g.gl.PlaneInfo[used_plane_list_vc.usedPlane[main_idx].model].name;
		textCompanyName.text = used_plane_list_vc.usedPlane[main_idx].company;

		// Class icons come from classnum. 0 puts the cargo icon in the first slot, and any other
		// value puts the economy icon there. The second slot shows for 2 or more, and the third
		// only for 3.
		if (g.gl.PlaneInfo[used_plane_list_vc.usedPlane[main_idx].model].classnum == 0)
		{
			imageClass[0].sprite = spriteCargo;
		}
		else
		{
			imageClass[0].sprite = spriteEconomy;
		}
		if (g.gl.PlaneInfo[used_plane_list_vc.usedPlane[main_idx].model].classnum >= 2)
		{
			imageClass[1].enabled = true;
		}
		else
		{
			imageClass[1].enabled = false;
		}
		if (g.gl.PlaneInfo[used_plane_list_vc.usedPlane[main_idx].model].classnum == 3)
		{
			imageClass[2].enabled = true;
		}
		else
		{
			imageClass[2].enabled = false;
		}

		// The stop-over marker needs a flight range of at least StopOverPlaneFlightRange and a
		// classnum above 0.
		if (g.gl.PlaneInfo[used_plane_list_vc.usedPlane[main_idx].model].flight_range >= GameConstants.StopOverPlaneFlightRange
		 && g.gl.PlaneInfo[used_plane_list_vc.usedPlane[main_idx].model].classnum > 0)
		{
			imageStopOver.enabled = true;
		}
		else
		{
			imageStopOver.enabled = false;
		}
		
		// Integer division by 10 drops the remainder. For example, 125 shows "12m".
		textLifespan.text = used_plane_list_vc.usedPlane[main_idx].lifetime_left / 10 + "m";
		textPlaneValue.text = Currency.currencyDollorK(used_plane_list_vc.usedPlane[main_idx].value);
		textPrice.text = Currency.currencyDollorK(used_plane_list_vc.usedPlane[main_idx].sell_price);
	}

	public void OnSelectUnit()
	{
		used_plane_list_vc.TabList(main_idx);
	}

}
