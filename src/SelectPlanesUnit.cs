using UnityEngine;
using UnityEngine.UI;

public class SelectPlanesUnit : ScrollViewUnit {

    public Image imageBg;
    public Image buttonCheck;
    public Text textModel;

    public SelectPlanesUnit() { 
    
    }

    /// <summary>
    /// Stores the row index, then redraws only when it is below total_item_num; otherwise the row
    /// keeps its previous visuals.
    /// </summary>
    public override void UpdateUnit(int _main_idx) {
        main_idx = _main_idx;

        if (main_idx < g.select_planes_vc.total_item_num) {
            // The touched row gets an opaque background with white text, while other rows get a
            // transparent background with black text.
            if (g.select_planes_vc.touched_idx == main_idx) {
                imageBg.color = new Color32(255, 255, 255, 255);
                textModel.color = ImageColor._White;
            } else {
                imageBg.color = new Color32(255, 255, 255, 0);
                textModel.color = ImageColor._Black;
            }
            // available_plane_list maps the row index to a plane index, and that plane's model
            // then selects the name in PlaneInfo.
            textModel.text = SceneLoader.gl.PlaneInfo[SceneLoader.gl.Plane[0, g.select_planes_vc.available_plane_list[main_idx]].model].name;

            if (g.select_planes_vc.CheckPlaneSelected(main_idx)) {
                buttonCheck.GetComponent<Image>().sprite = g.select_planes_vc.spriteCheckbox[1];
            } else {
                buttonCheck.GetComponent<Image>().sprite = g.select_planes_vc.spriteCheckbox[0];
            }
        }
    }

    /// <summary>
    /// Acts on the main_idx set by the last UpdateUnit call.
    /// </summary>
    public void OnCheck() {
        g.select_planes_vc.CheckPlane(main_idx);
    }
    public void OnSelect() {
        g.select_planes_vc.TabList(main_idx);
    }
}
