/*
 * Shows one plane prefab as a preview model under this object. Any earlier instance is destroyed,
 * and the prefab named by the plane table entry is instantiated, scaled and moved to the
 * 3DModelView layer. Its eight skin colour slots and its logo are then either painted with the
 * current company's colours and logo, or reset to white with the logo's alpha set to zero. Finally
 * the transform is handed to the PlaneRotate component on this object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlaneModel : MonoBehaviour
{

    GameObject obj;

    public void loadModel(int model, bool is_painting)
    {
        if (obj != null)
        {
            GameObject.Destroy(obj);
        }
        Global gl = SceneLoader.gl;

        obj = GameObject.Instantiate(Resources.Load<GameObject>("AirplaneNew/Prefab/" + gl.PlaneInfo[model].name));
        Transform model_obj = obj.transform;
        model_obj.SetParent(this.transform, false);
        model_obj.localPosition = Vector3.zero;
        model_obj.localRotation = Quaternion.identity;

        // Scale is entry 155's length over this model's length, times 0.62; for example, lengths
        // 60 and 30 give 60 / 30 * 0.62 = 1.24.
        model_obj.localScale = Vector3.one * gl.PlaneInfo[155].length / gl.PlaneInfo[model].length * 0.62f;
        Global.changeLayersRecursively(model_obj, LayerMask.NameToLayer("3DModelView"));

        Animation aim = model_obj.GetChild(1).GetComponent<Animation>();
        if (aim != null)
        {
            aim.enabled = false;
        }

        // Unity's materials property gives per-renderer instances, so the colour changes below
        // affect only this copy.
        Material[] mats = model_obj.GetChild(0).GetComponent<Renderer>().materials;
        Material mat_skin = mats[0];
        Material mat_logo = null;
        for (int i = 0; i < mats.Length; i++)
        {
            if (mats[i].name.Equals("logo (Instance)"))
            {
                mat_logo = mats[i];
                break;
            }
        }
        if(is_painting)
        {
            for (int i = 0; i < 8; i++)
            {
                // Stored channels run 0–255 and are divided into Unity's 0–1 range, so 255 becomes
                // 1.0.
                Color color_paint = new Color(gl.CompanyPlaneColor[gl.CompanyIndex, i, 0] / 255.0f, gl.CompanyPlaneColor[gl.CompanyIndex, i, 1] / 255.0f, gl.CompanyPlaneColor[gl.CompanyIndex, i, 2] / 255.0f);
                mat_skin.SetColor("_Color" + i, color_paint);
            }
            if (gl.CompanyLogoIndex[gl.CompanyIndex] >= 0)
            {
                string sprite_name = "Sprite/Logo/logo_" + gl.CompanyLogoIndex[gl.CompanyIndex].ToString();
                mat_logo.SetTexture("_MainTex", Resources.Load<Sprite>(sprite_name).texture);
            } else
            {
                mat_logo.color = new Color(1, 1, 1, 0);
            }
        } else
        {
            for (int i = 0; i < 8; i++)
            {
                mat_skin.SetColor("_Color" + i, Color.white);
            }
            mat_logo.color = new Color(1, 1, 1, 0);
        }      

        PlaneRotate tmp_plane = this.gameObject.GetComponent<PlaneRotate>();
        tmp_plane.setModelling(model_obj);
    }
}
