/*
 * Keeps one parked plane model under this object while the object is enabled: each OnEnable
 * replaces the previous model with a fresh one, and OnDisable destroys it. setPlaneModel builds
 * the same randomly chosen, company-colored, logo-textured model as PlaneAnimationManager. It
 * differs in always using the day prefab, adding no audio or Animator, and zeroing the model's
 * local position and rotation.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetParkingAirplaneManager : MonoBehaviour {
    Material body_material;
    Material logo_material;

    GameObject _PlaneModel;

    // Use this for initialization
    void Start () {
       
    }
    void OnEnable()
    {
        // Replaces any previous model so that only one exists at a time.
        if (_PlaneModel != null)
            Destroy(_PlaneModel);
        _PlaneModel = setPlaneModel();
    }
    void OnDisable()
    {
        if (_PlaneModel != null)
            Destroy(_PlaneModel);
    }

    GameObject setPlaneModel()
    {
        int plane_idx = UnityEngine.Random.Range(0, g.gl.CurrentRunningPlaneModelNum);
        GameObject obj = Instantiate(Resources.Load<GameObject>("AirplaneNew/Prefab/" + g.gl.PlaneInfo[g.gl.CurrentRunningPlaneModelIdx[plane_idx]].name));
        obj.layer = 8;
        obj.transform.Find(g.gl.PlaneInfo[g.gl.CurrentRunningPlaneModelIdx[plane_idx]].name).gameObject.layer = 8;
        obj.transform.GetChild(1).GetComponent<Animation>().enabled = false;
        obj.transform.SetParent(transform);
        // Set after SetParent so the plane sits exactly at this object's origin, aligned with its
        // axes.
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localEulerAngles = Vector3.zero;

        Material[] mats = obj.transform.GetChild(0).GetComponent<Renderer>().materials;

        // body
        body_material = mats[0];
        for (int i = 0; i < mats.Length; i++)
        {
            // Material copies are named with a " (Instance)" suffix, hence the exact match.
            if (mats[i].name.Equals("logo (Instance)"))
            {
                logo_material = mats[i];
                break;
            }
        }

        for (int i = 0; i < 8; i++)
        {
            Color color = new Color(g.gl.CompanyPlaneColor[0, i, 0] / 255f, g.gl.CompanyPlaneColor[0, i, 1] / 255f, g.gl.CompanyPlaneColor[0, i, 2] / 255f);
            body_material.SetColor("_Color" + i, color);
        }

        int min_rank = 0;
        if (g.gl.UserAirport[g.gl.SelectedCityforAirport, g.gl.SelectedAirportforAirport].used_slot > 0)
        {
            min_rank = 0;
        }
        else
        {
            min_rank = 1;
        }
        // Same draw as PlaneAnimationManager: the upper bound is exclusive and capped at 20, and
        // rank 0 is possible only when this airport's used_slot is above zero.
        int company_idx = UnityEngine.Random.Range(min_rank, Mathf.Min(20, g.gl.RankUserNum[0]));
        for (int i = 0; i < 8; i++)
        {
            Color color = new Color(g.gl.CompanyPlaneColor[company_idx, i, 0] / 255f, g.gl.CompanyPlaneColor[company_idx, i, 1] / 255f, g.gl.CompanyPlaneColor[company_idx, i, 2] / 255f);
            body_material.SetColor("_Color" + i, color);
        }

        if (logo_material != null)
        {
            // A negative logo index makes the logo fully transparent; otherwise logo_<index> is
            // loaded and shown in white.
            if (company_idx == 0)
            {
                if (g.gl.CompanyLogoIndex[0] < 0)
                {
                    logo_material.color = new Color(1, 1, 1, 0);
                }
                else if (g.gl.CompanyLogoIndex[0] >= 0)
                {
                    logo_material.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + g.gl.CompanyLogoIndex[0].ToString()).texture);
                    logo_material.color = Color.white;
                }
            }
            else
            {
                if (g.gl.UserRank[0, company_idx].logo_idx < 0)
                {
                    logo_material.color = new Color(1, 1, 1, 0);
                }
                else if (g.gl.UserRank[0, company_idx].logo_idx >= 0)
                {
                    logo_material.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + g.gl.UserRank[0, company_idx].logo_idx.ToString()).texture);
                    logo_material.color = Color.white;
                }
            }
        }

        return obj;
    }
}
