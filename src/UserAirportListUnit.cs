/*
 * Draws one row of UserAirportList, decoding the city and airport from the list's ary_idx. It
 * shows the name, the level, airport-wide slot totals and income from the airport's info. It marks
 * an airport that is under construction or being upgraded, and colours slot use by how full the
 * airport is. Tapping the row forwards main_idx to UserAirportList.SelectUnit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UserAirportListUnit : ScrollViewUnit {
    public Text textCity;
    public Text textAirport;
    public Text textLevel;
    public Text textTotalSlot;
    public Text textUsedSlot;
    public Text textProfit;

    private Global gl;
    private UserAirportList user_airport_list;

    public override void Init(MonoBehaviour _unit_controller) {
        base.Init(_unit_controller);
		gl = SceneLoader.gl;
        user_airport_list = _unit_controller as UserAirportList;
    }

    public override void UpdateUnit(int _main_idx) {
        this.main_idx = _main_idx;

        // The city is entry / 3 and the airport is entry % 3, so entry 125 is city 41, airport 2.
        int city_idx = user_airport_list.ary_idx[main_idx] / 3;
        int airport_idx = user_airport_list.ary_idx[main_idx] % 3;

		string[] sub_airport_name = new string[3];
		sub_airport_name[0] = "¹";
		sub_airport_name[1] = "²";
		sub_airport_name[2] = "³";
		textCity.text = gl.City[city_idx].name + sub_airport_name[airport_idx];
        if (gl.UserCity[gl.CompanyIndex, city_idx].branch > 0) {
            textCity.color = ImageColor._SkyBlue;
        } else {
            textCity.color = ImageColor._Gray;
        }

		textAirport.text = gl.AirportInfo[city_idx, airport_idx].name;

		if (gl.UserAirport[city_idx, airport_idx].owned_slot == 0) {
			textTotalSlot.text = "-";
		} else {
			textTotalSlot.text = gl.UserAirport[city_idx, airport_idx].owned_slot.ToString();
		}

		if ((gl.UserAirport[city_idx, airport_idx].owned_slot - gl.UserAirport[city_idx, airport_idx].used_slot) == 0) {
			textUsedSlot.text = "-";
		} else {
			textUsedSlot.text = (gl.UserAirport[city_idx, airport_idx].owned_slot - gl.UserAirport[city_idx, airport_idx].used_slot).ToString();
		}

		if (gl.UserAirport[city_idx, airport_idx].request_slot == 0) {
			textProfit.text = "-";
		} else {
			textProfit.text = gl.UserAirport[city_idx, airport_idx].request_slot.ToString();
		}

		// A build is pending when AirportBuildEndTurn is positive and targets this city and
		// airport; the level then shows in green.
		if (gl.AirportBuildEndTurn > 0 && gl.AirportBuildCityIdx == city_idx && gl.AirportBuildAirportIdx == airport_idx) {
			// A stored level of -1 or lower shows "Build"; otherwise the text is level + 1
			// followed by " (UP)", so level 2 reads "3 (UP)".
			if (gl.AirportInfo[city_idx, airport_idx].level + 1 < 1) {
				textLevel.text = "Build";        
			} else {
				textLevel.text = (gl.AirportInfo[city_idx, airport_idx].level + 1).ToString() + " (UP)";        
			}
            textLevel.color = ImageColor._LightGreen;
        } else {
            // Levels are shown one-based, so a stored 0 reads "1".
            textLevel.text = (gl.AirportInfo[city_idx, airport_idx].level + 1).ToString();
             textLevel.color = ImageColor._Gray;
        }

		textTotalSlot.text = gl.AirportInfo[city_idx, airport_idx].total_slot.ToString();

        if (gl.AirportInfo[city_idx, airport_idx].used_slot == 0) {
            textUsedSlot.color = ImageColor._Gray;
            textUsedSlot.text = "-";
        } else {
            // The colour follows used divided by total in float division: 18 of 20 (0.9) is red,
            // 15 of 20 (0.75) is yellow, and anything below 0.7 is gray.
            if (gl.AirportInfo[city_idx, airport_idx].used_slot * 1.0f /
                (gl.AirportInfo[city_idx, airport_idx].total_slot * 1.0f) >= 0.9f) {

                textUsedSlot.color = ImageColor._Red;
            } else if (gl.AirportInfo[city_idx, airport_idx].used_slot * 1.0f /
                       (gl.AirportInfo[city_idx, airport_idx].total_slot * 1.0f) >= 0.7f)
            {
                textUsedSlot.color = ImageColor._Yellow;
            } else {
                textUsedSlot.color = ImageColor._Gray;
            }
            textUsedSlot.text = gl.AirportInfo[city_idx, airport_idx].used_slot.ToString();
        }

		// This follows the same rule as the income sort in UserAirportList, summing eight fields
		// for the first company and using total_income for others, so the row and the sort agree.
		int temp = gl.AirportInfo[city_idx, airport_idx].slot_income +
			gl.AirportInfo[city_idx, airport_idx].counter_income +
			gl.AirportInfo[city_idx, airport_idx].office_income +
			gl.AirportInfo[city_idx, airport_idx].lounge_income +
			gl.AirportInfo[city_idx, airport_idx].fueltank_income +
			gl.AirportInfo[city_idx, airport_idx].maintenance_income +
			gl.AirportInfo[city_idx, airport_idx].storage_income +
			gl.AirportInfo[city_idx, airport_idx].tax_income;

		if(gl.CompanyIndex > 0) {
			temp = gl.AirportInfo[city_idx, airport_idx].total_income;
		}

        if (temp == 0) {
            textProfit.color = ImageColor._Gray;
            textProfit.text = "-";
        } else {
            textProfit.color = ImageColor._Gray;
            // Zero shows "-"; any other value is formatted by Currency.currency and shown as "$",
            // then the value, then "K".
            textProfit.text = "$" + Currency.currency(temp) + "K";
        }
    }

    public void SelectUnit() {
        user_airport_list.SelectUnit(this.main_idx);
    }
}
