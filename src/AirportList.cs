/*
 * Lists every airport where the current player holds slots, requested slots, counters or offices,
 * and lets the player re-rank the list by one of eight columns. Each listed airport is packed as
 * city index times 3 plus airport index into ary_idx. GetOrder rebuilds ary_idx on every call, and
 * AirportListUnit rows decode the same packing to draw themselves. GetOrder hands the scroll view
 * a rank for each entry, and SortUnit reruns it when a sort tab is pressed. SortBusinessType flips
 * which facility icon set the rows show, and choosing a row stores the decoded city and airport in
 * gl and loads the airport scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Etc.Classes.Lang;

public class AirportList : MonoBehaviour {
    public Button[] buttonSorts = new Button[8];
    /// <summary>
    /// Static, so the chosen column and direction survive closing and reopening the list and are
    /// shared by every instance of it.
    /// </summary>
    private static int sort_by = 0;
    private static bool sort_up = false;
    
	public int subbiz_type;
	public GameObject[] frameType = new GameObject[2];

	public Sprite[] spriteBusinessTab1Icons = new Sprite[3];
	public Sprite[] spriteBusinessTab2Icons = new Sprite[3];

	public Sprite spriteListUnit;
    public Sprite spriteListUnitDn;
    public Sprite spriteListTab;
    public Sprite spriteListTabDn;

    public ScrollViewController scrollView;

    [HideInInspector]
    public int[] ary_idx;

    private int total_item_num;

	private Global gl;

    private void Awake() {
		gl = SceneLoader.gl;

		// 항공사 리스트 만들기

		ary_idx = new int[487 * 3];

        updateView();
        Canvas canvas = transform.parent.parent.GetComponent<Canvas>();
        scrollView.Init(canvas, this, 18, total_item_num, GetOrder(sort_by));
        Debug.Log("gogogo2 :");
    }

    private void updateView() {
        // Resets the tab sprites, then marks the tab at sort_by with the pressed sprite.
        for (int ii=0; ii<7; ii++) {
            buttonSorts[ii].image.sprite = spriteListTab;
        }
        buttonSorts[sort_by].image.sprite = spriteListTabDn;

		// business type
		if(subbiz_type == 0) {
			frameType[0].SetActive(true);
			frameType[1].SetActive(false);
		} else {
			frameType[0].SetActive(false);
			frameType[1].SetActive(true);
		}
	}

    /// <summary>
    /// Pressing the tab already in use flips the direction, while pressing another tab switches the
    /// column and keeps the current direction. The order is recomputed from live data, so changes
    /// made since opening are picked up.
    /// </summary>
    public void SortUnit(int _sort_by) {
		gl.PlaySound_SortingButton();
		if (sort_by == _sort_by) {
            sort_up = !sort_up;
        }
        sort_by = _sort_by;
        scrollView.SetItemOrder(GetOrder(_sort_by));
    }

    /// <summary>
    /// Rebuilds ary_idx from current data, then ranks the entries by counting pairs: in each pair,
    /// the entry with the strictly larger key gains one, and on a tie the later entry gains one.
    /// The counts form a permutation of 0 to total_item_num-1 that gives each entry's position in
    /// ascending order, with earlier entries first among equals. It also redraws the tabs before
    /// returning.
    /// </summary>
    private int[] GetOrder(int sort_by) {
	    total_item_num = 0;
		for (int i = 0; i < 487; i++) {
			for (int j = 0; j < 3; j++) {
				// An airport is listed when any one of these four values is positive.
				if (gl.UserAirport[i, j].owned_slot > 0 || gl.UserAirport[i, j].request_slot > 0 ||
					gl.UserAirport[i, j].counter > 0 || gl.UserAirport[i, j].office > 0)
				{
					ary_idx[total_item_num] = i * 3 + j;
					total_item_num++;
				}
			}
		}

		int[] sorted_order = new int[total_item_num];

		// Worked example with keys 5, 2 and 9: the pairs (5,2), (5,9) and (2,9) give the ranks 1,
		// 0 and 2.
		if (sort_by == 0) {
			for (int i=0; i<total_item_num - 1; i++) {
				for (int j=i+1; j<total_item_num; j++) {
					// A name counts as greater when CompareTo returns 1; in every other case the
					// later entry gains the point.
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
                    if (gl.UserAirport[ary_idx[i] / 3, ary_idx[i] % 3].owned_slot > gl.UserAirport[ary_idx[j] / 3, ary_idx[j] % 3].owned_slot)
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
                    if (gl.UserAirport[ary_idx[i] / 3, ary_idx[i] % 3].used_slot > gl.UserAirport[ary_idx[j] / 3, ary_idx[j] % 3].used_slot)
                    {
                        sorted_order[i]++;
                    }
                    else
                    {
                        sorted_order[j]++;
                    }
                }
			}
		} else if (sort_by == 3) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {
                    // The key here is the number of free slots, owned minus used.
                    if (gl.UserAirport[ary_idx[i] / 3, ary_idx[i] % 3].owned_slot - gl.UserAirport[ary_idx[i] / 3, ary_idx[i] % 3].used_slot >
						gl.UserAirport[ary_idx[j] / 3, ary_idx[j] % 3].owned_slot - gl.UserAirport[ary_idx[j] / 3, ary_idx[j] % 3].used_slot)
                    {
                        sorted_order[i]++;
                    }
                    else
                    {
                        sorted_order[j]++;
                    }
                }
			}
		} else if (sort_by == 4) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {
                    if (gl.UserAirport[ary_idx[i] / 3, ary_idx[i] % 3].request_slot > gl.UserAirport[ary_idx[j] / 3, ary_idx[j] % 3].request_slot)
                    {
                        sorted_order[i]++;
                    }
                    else
                    {
                        sorted_order[j]++;
                    }
                }
			}
		} else if (sort_by == 5) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {
                    if (gl.UserAirport[ary_idx[i] / 3, ary_idx[i] % 3].counter_usage > gl.UserAirport[ary_idx[j] / 3, ary_idx[j] % 3].counter_usage)
                    {
                        sorted_order[i]++;
                    }
                    else
                    {
                        sorted_order[j]++;
                    }
                }
			}
		} else if (sort_by == 6) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {
                    if (gl.UserAirport[ary_idx[i] / 3, ary_idx[i] % 3].office_usage > gl.UserAirport[ary_idx[j] / 3, ary_idx[j] % 3].office_usage)
                    {
                        sorted_order[i]++;
                    }
                    else
                    {
                        sorted_order[j]++;
                    }
                }
			}
		} else if (sort_by == 7) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {
                    // The key is the current company's name_value for the entry's city, so
                    // airports of one city tie and keep their index order.
                    if (gl.UserCity[gl.CompanyIndex, ary_idx[i] / 3].name_value > gl.UserCity[gl.CompanyIndex, ary_idx[j] / 3].name_value)
                    {
                        sorted_order[i]++;
                    }
                    else
                    {
                        sorted_order[j]++;
                    }
				}
			}
		}

		// Reverses the ranks so that rank r becomes total_item_num - r - 1; for example, 1, 0, 2
		// becomes 1, 2, 0. The original ranks are read from the copy in temp.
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
	/// Cycles subbiz_type from 0 to 1 and back, then asks the scroll view to refresh so the rows
	/// pick up the matching icon set; the order stays unchanged.
	/// </summary>
	public void SortBusinessType() {
		subbiz_type++;
		subbiz_type = subbiz_type % 2;
		updateView();
		scrollView.UpdateScrollView();
	}

	/// <summary>
	/// main_idx indexes ary_idx. This acts only for the first company and only while the turn has
	/// not ended. The selected city and airport go into gl before the load, and the load call
	/// itself receives only the background image and the view type to return to.
	/// </summary>
	public void SelectUnit(int main_idx) {
        // 준비 끗나야 작동
        if (gl.CompanyIndex == 0 && !gl.IsEndTurn) {

		    gl.SelectedCityforAirport = ary_idx[main_idx] / 3;
		    gl.SelectedAirportforAirport = ary_idx[main_idx] % 3;

            gl.IsAirportView = true;

            SceneLoader.GameMainScene.SetGameMainObject(gameObject);
            SceneLoader.LoadAirportScene(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].background_img, SubviewType.AirportList);
        }
    }

    /// <summary>
    /// Plays the closing sound and destroys this list's own object.
    /// </summary>
    public void CloseAirportList() {
        gl.PlaySound_ClosingPage();
        Destroy(gameObject);
    }
}
