/*
 * Draws one row of the ending credit list from the entry at the given index in
 * g.ending_vc.EndingCreditList. It activates only the frame object that matches the entry's type
 * and fills that frame. Type 0 is a section heading chosen by arg (0 is blank), type 1 a plane
 * name with a count, type 2 a city with its flag, and type 3 a pair of cities with their flags.
 * The language table is rebuilt on each update.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class EndingListUnit : ScrollViewUnit
{
	public GameObject[] _FrameType;

	public Text textTitle;

	public Text textPlaneName;

	public Image imageFlag;

	public Text textBranch;

	public Image[] imageRouteFlag;
	public Text[] textRouteCity;

	Lang lang_mgr;

	public override void UpdateUnit(int _main_idx)
	{
		lang_mgr = new Lang("language", "ending_" + g.gl.Language.ToString());
		main_idx = _main_idx;

		int type = g.ending_vc.EndingCreditList[main_idx].type;
		int arg = g.ending_vc.EndingCreditList[main_idx].arg;
		int arg_2 = g.ending_vc.EndingCreditList[main_idx].arg_2;

		// Hides the first four frames before enabling the one for this entry, so type must be 0 to
		// 3.
		for (int i = 0; i < 4; i++)
			_FrameType[i].gameObject.SetActive(false);

		_FrameType[type].gameObject.SetActive(true);
		if (type == 0)
		{
			if (arg == 0)
			{
				textTitle.text = string.Empty;
			}
			else if (arg == 1)
			{
				textTitle.text = string.Format("< {0} >", lang_mgr.getString("ending_plane_list"));
			}
			else if (arg == 2)
			{
				textTitle.text = string.Format("< {0} >", lang_mgr.getString("ending_branch_list"));
			}
			else if (arg == 3)
			{
				textTitle.text = string.Format("< {0} >", lang_mgr.getString("ending_route_list"));
			}
		}
		else if (type == 1)
		{
			// arg indexes PlaneInfo and arg_2 is printed after it, e.g. "name : 3".
			textPlaneName.text = string.Format("{0} : {1}", g.gl.PlaneInfo[arg].name, arg_2);
		}
		else if (type == 2)
		{
			imageFlag.sprite = g.gl.createNationalFlagSpriteByCountryIdx(g.gl.City[arg].country);
			string cityname = g.gl.City[arg].name;
			textBranch.text = cityname;
		}
		else if (type == 3)
		{

			// For routes, arg and arg_2 are the two city indices, shown in that order.
			imageRouteFlag[0].sprite = g.gl.createNationalFlagSpriteByCountryIdx(g.gl.City[arg].country);
			textRouteCity[0].text = g.gl.City[arg].name;

			imageRouteFlag[1].sprite = g.gl.createNationalFlagSpriteByCountryIdx(g.gl.City[arg_2].country);
			textRouteCity[1].text = g.gl.City[arg_2].name;
		}
	}
}
