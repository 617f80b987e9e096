/*
 * Draws one row of AirportList for the entry at main_idx, decoding the city and airport from the
 * list's packed ary_idx. It fills the slot, request, counter and office columns from the current
 * player's airport data and colours values against thresholds. It shows one of two facility icon
 * sets, chosen by the list's subbiz_type. Tapping a row passes main_idx back to
 * AirportList.SelectUnit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class AirportListUnit : ScrollViewUnit {
    public Text textCity;
    public Text textAirport;
    public Text textOwned;
    public Text textUsed;
    public Text textUnused;
    public Text textRequest;
    public Text textCounter;
    public Text textOffice;
    public Text textCityAwareness;

	public Image imageTankNum;
	public Text textTankNum;

    public Image[] imageIcons = new Image[3];

    private Global gl;
    private AirportList airport_list;

    public override void Init(MonoBehaviour _unit_controller) {
        base.Init(_unit_controller);
		gl = SceneLoader.gl;
        // The controller must be an AirportList; with any other type, the cast leaves airport_list
        // null.
        airport_list = _unit_controller as AirportList;
    }

    /// <summary>
    /// Every text, colour and icon is set on each call, including hiding the tank badge and dimming
    /// all icons before the owned ones are lit, so no value is left over from the entry the row
    /// showed before.
    /// </summary>
    public override void UpdateUnit(int _main_idx) {
        this.main_idx = _main_idx;

		int city_idx = airport_list.ary_idx[main_idx] / 3;
		int airport_idx = airport_list.ary_idx[main_idx] % 3;

		string[] sub_airport_name = new string[3];
		// Superscript 1 to 3 marks which of the city's airports this row shows.
		sub_airport_name[0] = "¹";
		sub_airport_name[1] = "²";
		sub_airport_name[2] = "³";
		textCity.text = gl.City[city_idx].name + sub_airport_name[airport_idx];
		// Sky blue when the company has a branch in the city, and gray otherwise.
		if (gl.UserCity[gl.CompanyIndex, city_idx].branch > 0) {
			textCity.color = ImageColor._SkyBlue;
		} else {
			textCity.color = ImageColor._Gray;
		}

		textAirport.text = gl.AirportInfo[city_idx, airport_idx].name;

		// Zero values in these columns show "-" instead of 0.
		if (gl.UserAirport[city_idx, airport_idx].owned_slot == 0) {
			textOwned.text = "-";
		} else {
            textOwned.text = string.Format("{0}", gl.UserAirport[city_idx, airport_idx].owned_slot);
        }

		if (gl.UserAirport[city_idx, airport_idx].used_slot == 0) {
			textUsed.text = "-";
		} else {
			textUsed.text = string.Format("{0}", gl.UserAirport[city_idx, airport_idx].used_slot);
		}

		if ((gl.UserAirport[city_idx, airport_idx].owned_slot - gl.UserAirport[city_idx, airport_idx].used_slot) == 0) {
			textUnused.text = "-";
		} else {
			textUnused.text = (gl.UserAirport[city_idx, airport_idx].owned_slot - gl.UserAirport[city_idx, airport_idx].used_slot).ToString();
		}

        if (gl.UserAirport[city_idx, airport_idx].request_slot == 0) {
            textRequest.text = "-";
        } else {
            textRequest.text = gl.UserAirport[city_idx, airport_idx].request_slot.ToString();
        }

		// Usage above EmployeeRate * 5 + 80 turns red; with EmployeeRate 2 the limit is 90, so
		// 90.5 is red and 90 is not.
		if (gl.UserAirport[city_idx, airport_idx].counter_usage > gl.EmployeeRate * 5 + 80) {
            textCounter.color = ImageColor._Red;
        } else {
            textCounter.color = ImageColor._Gray;
        }
        // Usage is truncated rather than rounded, so 92.7 with 3 counters reads "92% (3)".
        textCounter.text = ((int)gl.UserAirport[city_idx, airport_idx].counter_usage).ToString() + "% (" + gl.UserAirport[city_idx, airport_idx].counter + ")";

		if (gl.UserAirport[city_idx, airport_idx].office_usage > gl.EmployeeRate * 5 + 80) {
            textOffice.color = ImageColor._Red;
        } else {
            textOffice.color = ImageColor._Gray;
        }
        textOffice.text = ((int)gl.UserAirport[city_idx, airport_idx].office_usage).ToString() + "% (" + gl.UserAirport[city_idx, airport_idx].office + ")";

		// Shown with one decimal place, so 7.46 reads "7.5".
		textCityAwareness.text = string.Format("{0:0.0}", gl.UserCity[gl.CompanyIndex, city_idx].name_value);

		// business facilities
		imageTankNum.gameObject.SetActive(false);
		// All icons start at 40% opacity, and each owned facility is raised to full opacity.
		for(int i=0; i<3; i++) {
			imageIcons[i].color = new Color(1f, 1f, 1f, 0.4f);
		}
		if(airport_list.subbiz_type == 0) {		// airport
			for(int i=0; i<3; i++) {
				imageIcons[i].sprite = airport_list.spriteBusinessTab1Icons[i];
			}
			if (gl.UserAirport[city_idx, airport_idx].fuel_tank > 0) {
				imageIcons[0].color = new Color(1f, 1f, 1f, 1f);
				// The count badge appears only for two or more tanks; a single tank only lights
				// the icon.
				if(gl.UserAirport[city_idx, airport_idx].fuel_tank > 1) {
					imageTankNum.gameObject.SetActive(true);
					textTankNum.text = gl.UserAirport[city_idx, airport_idx].fuel_tank.ToString();
				}
			}
			// The depot, lounge, limousine and travel agency light only at exactly 1, while the
			// fuel tank and hotel light at any positive count.
			if (gl.UserAirport[city_idx, airport_idx].mnt_depot == 1) {
				imageIcons[1].color = new Color(1f, 1f, 1f, 1f);
			}
			if (gl.UserAirport[city_idx, airport_idx].lounge == 1) {
				imageIcons[2].color = new Color(1f, 1f, 1f, 1f);
			}
		} else {								// city
			for (int i=0; i<3; i++) {
				imageIcons[i].sprite = airport_list.spriteBusinessTab2Icons[i];
			}
			if (gl.UserAirport[city_idx, airport_idx].hotel > 0) {
				imageIcons[0].color = new Color(1f, 1f, 1f, 1f);
			}
			if (gl.UserAirport[city_idx, airport_idx].limousine == 1) {
				imageIcons[1].color = new Color(1f, 1f, 1f, 1f);
			}
			if (gl.UserAirport[city_idx, airport_idx].travel_agency == 1) {
				imageIcons[2].color = new Color(1f, 1f, 1f, 1f);
			}
		}
	}

	public void SelectUnit() {
		airport_list.SelectUnit(this.main_idx);
    }
}
