/*
 * Fills one scroll-list row from row main_idx of the owning PlaneList's inventory table, and
 * passes a tap on the row back to that list with the same index.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaneListUnit : ScrollViewUnit
{
    public Text textModel;                  // 이름
    public Text textCargo;                  // 화물
    public Text textTotal;                  // 전체
    public Text textUsed;                   // 운항
    public Text textUnused;                 // 예비
    public Text textOrder;                  // 발주
    public Text textLease;                  // 리스

	private PlaneList plane_list_vc;

	public override void Init(MonoBehaviour _unit_controller ) {
        
        base.Init( _unit_controller);
        
        // The cast gives null when the controller is not a PlaneList, and UpdateUnit and
        // OnSelectUnit then fail on plane_list_vc.
        plane_list_vc = _unit_controller as PlaneList;        
    }

	public override void UpdateUnit(int _main_idx)
	{
		main_idx = _main_idx;
		
		textModel.text = SceneLoader.gl.PlaneInfo[plane_list_vc.inventory[main_idx, 0]].name;			// 기종명
		textTotal.text = string.Empty + plane_list_vc.inventory[main_idx, 1];							// 전체대수
		// Column 1 minus column 2: for example, 5 total and 2 spare shows 3.
		textUsed.text = string.Empty + (plane_list_vc.inventory[main_idx, 1] - plane_list_vc.inventory[main_idx, 2]);	// 운항대수
		textUnused.text = string.Empty + plane_list_vc.inventory[main_idx, 2];				// 예비대수
		textOrder.text = string.Empty + plane_list_vc.inventory[main_idx, 3];					// 발주대수
		textLease.text = string.Empty + plane_list_vc.inventory[main_idx, 4];					// 리스대수
	}

    // on Handler

    public void OnSelectUnit()
    {
        plane_list_vc.TabList( main_idx );
    }
}
