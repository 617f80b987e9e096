/*
 * Spawns the animated aircraft at the selected airport. updateAllPlaneModel destroys the previous
 * planes and works out the slot count and animation set from the airport. For each chosen slot it
 * calls setPlaneModel and adds an Animator with a runway controller. setPlaneModel builds one
 * random running model from the day or night prefab, adds audio, and paints it with a random
 * ranked company's colors and logo.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaneAnimationManager : MonoBehaviour {
    Material body_material;
    Material logo_material;

    /// <summary>
    /// Only slots 1, 2 and 5 are ever filled, but all six are destroyed on each refresh.
    /// </summary>
    public GameObject[] objPlanes = new GameObject[6];

    // Use this for initialization
    void Start () {
        updateAllPlaneModel();
    }

    GameObject setPlaneModel()
    {
		
		// Integer Random.Range excludes the upper bound, so plane_idx runs from 0 to
		// CurrentRunningPlaneModelNum - 1.
		int plane_idx = UnityEngine.Random.Range(0, g.gl.CurrentRunningPlaneModelNum);
		GameObject obj;
		// The day prefab is used in daytime or when the NIGHT_BLEND preference is 0; the
		// preference defaults to 1, so night prefabs are used at night unless it is changed.
		if(g.gl.CityTime == GameConstants.CityTime.Day|| PlayerPrefs.GetInt("NIGHT_BLEND", 1) == 0) //낮일때만 나옴
        {
			obj = Instantiate(Resources.Load<GameObject>("AirplaneNew/Prefab/" + g.gl.PlaneInfo[g.gl.CurrentRunningPlaneModelIdx[plane_idx]].name));
        }
		else
        {
			obj = Instantiate(Resources.Load<GameObject>("AirplaneNew/NightPrefab/" + g.gl.PlaneInfo[g.gl.CurrentRunningPlaneModelIdx[plane_idx]].name));
			obj.AddComponent<NightPlane>();
		}
		//오디오 추가
		PlaneAudio pa = obj.AddComponent<PlaneAudio>();
		pa.init(g.gl.CurrentRunningPlaneModelIdx[plane_idx]);

        obj.layer = 8;
        obj.transform.Find(g.gl.PlaneInfo[g.gl.CurrentRunningPlaneModelIdx[plane_idx]].name).gameObject.layer = 8;
        obj.transform.GetChild(1).GetComponent<Animation>().enabled = false;
        obj.transform.SetParent(transform);

        Material[] mats = obj.transform.GetChild(0).GetComponent<Renderer>().materials;

        // body
        body_material = mats[0];
        for( int i = 0; i < mats.Length; i++ ) {
            // Renderer.materials returns per-object copies whose names end in " (Instance)", which
            // is why the match includes that suffix.
            if( mats[i].name.Equals("logo (Instance)") ) {
                logo_material = mats[i];
                break;
            }
        }

        for( int i = 0; i < 8; i++ )
        {
            Color color = new Color(g.gl.CompanyPlaneColor[0, i, 0] / 255f, g.gl.CompanyPlaneColor[0, i, 1] / 255f, g.gl.CompanyPlaneColor[0, i, 2] / 255f);
            body_material.SetColor("_Color" + i, color);
        }

        int min_rank = 0;
        // Rank 0 can be drawn only when used_slot at this airport is above zero.
        if(g.gl.UserAirport[g.gl.SelectedCityforAirport, g.gl.SelectedAirportforAirport].used_slot > 0) {
            min_rank = 0;
        } else {
            min_rank = 1;
        }
        // The upper bound is exclusive and capped at 20. Example: RankUserNum[0] = 5 and used_slot
        // 0 give an index from 1 to 4.
        int company_idx = UnityEngine.Random.Range(min_rank, Mathf.Min(20, g.gl.RankUserNum[0]));
        for (int i=0; i<8; i++)
        {
            // The eight shader colors, _Color0 to _Color7, take 0–255 components scaled to 0–1.
            Color color = new Color(g.gl.CompanyPlaneColor[company_idx, i, 0] / 255f, g.gl.CompanyPlaneColor[company_idx, i, 1] / 255f, g.gl.CompanyPlaneColor[company_idx, i, 2] / 255f);
            body_material.SetColor("_Color" + i, color);
        }

        if (logo_material != null)
        { 
            // Rank 0 takes its logo from CompanyLogoIndex[0] and other ranks from UserRank; a
            // negative index hides the logo by setting alpha to 0.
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

    public void updateAllPlaneModel()
    {
        for (int i = 0; i < 6; i++)
        {
            if (objPlanes[i] != null)
                Destroy(objPlanes[i]);
        }

        int count, count2;
        if (g.gl.IsEnding)
        {
            count = 6;
            count2 = 8;
        }
        else
        {
            // count is two slots per runway, and count2 is level + 1, which also picks the
            // controller suffix; the ending view fixes them at 6 and 8.
            count = g.gl.AirportInfo[g.gl.SelectedCityforAirport, g.gl.SelectedAirportforAirport].runaway_num * 2;
            count2 = g.gl.AirportInfo[g.gl.SelectedCityforAirport, g.gl.SelectedAirportforAirport].level + 1;
        }

        for (int i = 0; i < count; i++)
        {
            // In each pair of indices only one gets a plane: 1, then 2 if count2 ≥ 3, then 5 if
            // count2 ≥ 6. Example: runway_num 2 and level 3 give count 4 and count2 4, so slots 1
            // and 2 get R1L4 and R2L4, and slot 5 is never reached.
            if (i < 2)//활주로 하나추가함
            {
                if (i == 1)
                {
                    objPlanes[i] = setPlaneModel();
                    Animator anim = objPlanes[i].AddComponent<Animator>();
                    anim.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("AirplaneNew/Animation/Runway1/R1L" + count2.ToString());
                }
            }
            else if (i >= 2 && i < 4)
            {
                if (i == 2)
                {
                    if (count2 >= 3) //활주로 하나추가함 3~6레벨
                    {
                        objPlanes[i] = setPlaneModel();
                        Animator anim = objPlanes[i].AddComponent<Animator>();
                        anim.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("AirplaneNew/Animation/Runway2/R2L" + count2.ToString());
                    }
                }
            }
            else
            {
                if (count2 >= 6 && i == 5) // 1군데
                {
                    objPlanes[i] = setPlaneModel();
                    Animator anim = objPlanes[i].AddComponent<Animator>();
                    anim.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("AirplaneNew/Animation/Runway3/R3L" + count2.ToString());
                }
            }
        }
    }
}
