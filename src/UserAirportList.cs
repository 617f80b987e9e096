/*
 * Lists the airports whose owner matches the current company's user ID and ranks them by name,
 * level or income. It uses the same scheme as AirportList: ary_idx holds city * 3 + airport,
 * GetOrder rescans the data and returns a rank for each entry by counting pairs, and SortUnit
 * reruns GetOrder. UserAirportListUnit reads ary_idx to draw rows, and choosing a row opens the
 * airport scene for that airport.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UserAirportList : MonoBehaviour {
    public Text textAirportNameText;
    public Text textTotalSlotText;
    public Text textUsedSlotText;

    public Button[] buttonSorts = new Button[3];
    /// <summary>
    /// Static, so the column and direction persist across openings and are shared by every
    /// instance.
    /// </summary>
    private static int sort_by = 0;
    private static bool sort_up = false;

    public Sprite spriteListUnit;
    public Sprite spriteListUnitDn;
    public Sprite spriteListTab;
    public Sprite spriteListTabDn;

    private Global gl;

    public ScrollViewController scrollView;

    [HideInInspector]
    public int[] ary_idx;

    private int total_item_num;

    private void Awake() {
		gl = SceneLoader.gl;

		// 항공사 리스트 만들기

		ary_idx = new int[487 * 3];

        updateView();
        Canvas canvas = transform.parent.parent.GetComponent<Canvas>();
        scrollView.Init(canvas, this, 18, total_item_num, GetOrder(sort_by));
        Debug.Log("gogogo :");
    }

    private void updateView() {
        for (int ii=0; ii<3; ii++) {
            buttonSorts[ii].image.sprite = spriteListTab;
        }
        buttonSorts[sort_by].image.sprite = spriteListTabDn;
    }

    public void SortUnit(int _sort_by) {
		gl.PlaySound_SortingButton();
		// Pressing the same tab again flips the direction, while a new tab keeps the current one.
		if (sort_by == _sort_by) {
            sort_up = !sort_up;
        }
        sort_by = _sort_by;
        scrollView.SetItemOrder(GetOrder(_sort_by));
    }

    /// <summary>
    /// Each entry's rank is the number of pairwise comparisons it wins, with the later entry
    /// winning ties, which gives ascending positions from 0 to total_item_num-1; sort_up reverses
    /// them. For example, levels 0, 3 and 3 rank 0, 1 and 2.
    /// </summary>
    private int[] GetOrder(int sort_by) {
	    total_item_num = 0;
		for (int i = 0; i < 487; i++) {
			for (int j = 0; j < 3; j++) {
				// An airport is listed when its own field equals the user ID of the company in
				// play.
				if (gl.AirportInfo[i, j].own == gl.UserIDNum[gl.CompanyIndex]) {
					ary_idx[total_item_num] = i * 3 + j;
					total_item_num++;
				}
			}
		}

		int[] sorted_order = new int[total_item_num];

		if (sort_by == 0) {
			for (int i=0; i<total_item_num - 1; i++) {
				for (int j=i+1; j<total_item_num; j++) {
					if (gl.City[ary_idx[i] / 3].name.CompareTo(gl.City[ary_idx[j] / 3].name) == 1) {
						sorted_order[i]++;
					} else { 
						sorted_order[j]++;
					}
				}
			}
		} else if (sort_by == 1) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {
                    if (gl.AirportInfo[ary_idx[i] / 3, ary_idx[i] % 3].level > gl.AirportInfo[ary_idx[j] / 3, ary_idx[j] % 3].level)
                    {
                        sorted_order[i]++;
                    }
                    else
                    {
                        sorted_order[j]++;
                    }
                }
			}
		} else if (sort_by == 2) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {

					// For the first company, income is the sum of eight income fields; for any
					// other company, total_income replaces both sums.
					int a = gl.AirportInfo[ary_idx[i] / 3, ary_idx[i] % 3].slot_income +
					gl.AirportInfo[ary_idx[i] / 3, ary_idx[i] % 3].counter_income +
					gl.AirportInfo[ary_idx[i] / 3, ary_idx[i] % 3].office_income +
					gl.AirportInfo[ary_idx[i] / 3, ary_idx[i] % 3].lounge_income +
					gl.AirportInfo[ary_idx[i] / 3, ary_idx[i] % 3].fueltank_income +
					gl.AirportInfo[ary_idx[i] / 3, ary_idx[i] % 3].maintenance_income +
					gl.AirportInfo[ary_idx[i] / 3, ary_idx[i] % 3].storage_income +
					gl.AirportInfo[ary_idx[i] / 3, ary_idx[i] % 3].tax_income;

                    int b = gl.AirportInfo[ary_idx[j] / 3, ary_idx[j] % 3].slot_income +
					gl.AirportInfo[ary_idx[j] / 3, ary_idx[j] % 3].counter_income +
					gl.AirportInfo[ary_idx[j] / 3, ary_idx[j] % 3].office_income +
					gl.AirportInfo[ary_idx[j] / 3, ary_idx[j] % 3].lounge_income +
					gl.AirportInfo[ary_idx[j] / 3, ary_idx[j] % 3].fueltank_income +
					gl.AirportInfo[ary_idx[j] / 3, ary_idx[j] % 3].maintenance_income +
					gl.AirportInfo[ary_idx[j] / 3, ary_idx[j] % 3].storage_income +
					gl.AirportInfo[ary_idx[j] / 3, ary_idx[j] % 3].tax_income;

					if (gl.CompanyIndex > 0) {
						a = gl.AirportInfo[ary_idx[i] / 3, ary_idx[i] % 3].total_income;
						b = gl.AirportInfo[ary_idx[j] / 3, ary_idx[j] % 3].total_income;
					}
					if (a > b) {
						sorted_order[i]++;
					} else {
						sorted_order[j]++;
					}
				}
			}
		}

		// Rank r becomes total_item_num - r - 1, which turns 0, 1, 2 into 2, 1, 0.
		if (sort_up) {
			int[] temp = new int[total_item_num];
			for (int i=0; i<total_item_num; i++) {
				temp[i] = sorted_order[i];
			}
			for (int i=0; i<total_item_num; i++) {
				sorted_order[i] = total_item_num - temp[i] - 1;
			}
		}

        updateView();
        return sorted_order;
    }

    /// <summary>
    /// Works only for the first company and only before the turn ends. The sound plays before the
    /// level check, so it is heard even when an airport with a negative level is not opened.
    /// </summary>
    public void SelectUnit(int main_idx) {

        // 준비 끗나야 작동
        if (gl.CompanyIndex == 0 && !gl.IsEndTurn) {

            gl.PlaySound_SortingButton();
            gl.SelectedCityforAirport = ary_idx[main_idx] / 3;
            gl.SelectedAirportforAirport = ary_idx[main_idx] % 3;

            // airport info
            if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level >= 0) {
                gl.IsAirportView = true;
                // This registers the grandparent object, whereas AirportList registers its own
                // object.
                SceneLoader.GameMainScene.SetGameMainObject(transform.parent.parent.gameObject);
                SceneLoader.LoadAirportScene(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].background_img, SubviewType.UserAirportList);
            }
        }
    }

    public void CloseUserAirportList() {
        gl.PlaySound_ClosingPage();
        // Destroys the parent, which takes the whole frame with this list.
        GameObject go_to_close = transform.parent.gameObject;
        Destroy(go_to_close);
    }

}
