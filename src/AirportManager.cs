/*
 * Builds the 3D airport scene for the selected city and airport from the shared Global state. This
 * covers which terminal model and plane slots show, how many runways appear, the ground or sea
 * backdrop and its textures, and which branch, tank, warehouse, maintenance and business buildings
 * stand. OnEnable picks the path: the ending scene shows a fully built airport, the airport or
 * end-turn view runs every update and turns the airport camera on, and otherwise the city info
 * view only refreshes the backdrop with the camera off. Each update sets the state of every object
 * it handles, so the calls can repeat. setAirportAnimation reorders the plane animation cuts.
 */
using System;
using UnityEngine;

public class AirportManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. All updates read the selected city and airport indices through it.
    /// </summary>
    Global gl;

    public Camera _AirportCamera;
    public GameObject BranchBuilding;
    /// <summary>
    /// Indexed by airport level, so the level must stay within 0 to 7.
    /// </summary>
    public GameObject[] Airport = new GameObject[8];
    public GameObject[] AirportField = new GameObject[2];
    /// <summary>
    /// Entries 0 to 2 follow the runway count; entries 3 and 4 show only for counts of 1 and 2.
    /// </summary>
    public GameObject[] Runaways = new GameObject[5];
    public GameObject[] Tank0 = new GameObject[3];
    public GameObject[] Tank1 = new GameObject[3];
    public GameObject[] Tank2 = new GameObject[3];
    public GameObject[] Warehouse = new GameObject[3];
    public GameObject[] Maintenance = new GameObject[3];
    public GameObject Hotel;
    public GameObject Limousine;
    public GameObject TravelAgent;

    //Material for Runway Field
    public Material materialGroundNear;
    public Material materialGroundFar;
    public Material materialGroundMountain;
    public Material materialSeaNear;
    public Material materialSeaMauntain;

    //plane slots
    public GameObject[] PlaneSlot = new GameObject[8];

    //design mode
    [HideInInspector] public bool isAirportDesingMode = false;


    void Awake()
    {
        gl = GameObject.FindWithTag("Global").GetComponent<Global>();
    }
    void OnEnable()
    {

        // The ending check comes first and skips the selection-based updates entirely.
        if (g.gl.IsEnding)
        {
            endingAirportModel();
        }
        else
        {
            // The condition holds whenever the airport view or the end of a turn is active.
            if (gl.IsAirportView || (gl.IsEndTurn && !gl.IsAirportView))
            {
                setAirportAnimation();
                updateSubBuiding();
                updateSubBusiness();
                updateAirportObject();
                updateAirportField();
                _AirportCamera.gameObject.SetActive(true);
                // The camera moves to a random spot only when entering the airport view, not at
                // the end of a turn.
                if(!gl.IsEndTurn)
                    _AirportCamera.transform.parent.parent.GetComponent<CameraControl>().setRandomCameraPosition();

            }
            else
            {
                // Outside the airport view only the backdrop is refreshed, for the city info
                // screen, and the airport camera is switched off.
                if (gl.CityInfoOn)
                {
                    updateAirportField();
                    _AirportCamera.gameObject.SetActive(false);
                }
            }
        }
    }

    //공항 외형 업데이트
    public void updateAirportObject()
    {
        // Hides all eight models and both plane-slot variants first, so only the pieces for the
        // current level remain afterwards.
        for (int i = 0; i < 8; i++)
        {
            Airport[i].SetActive(false);
            if (PlaneSlot[i].transform.Find("Low") != null)
                PlaneSlot[i].transform.Find("Low").gameObject.SetActive(false);
            if (PlaneSlot[i].transform.Find("High") != null)
                PlaneSlot[i].transform.Find("High").gameObject.SetActive(false);
        }
        // The model index is the stored level, 0 to 7.
        Airport[gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level].SetActive(true);

        // Quality level 1 shows only the Low plane set and level 2 shows both Low and High. Any
        // other quality level shows neither.
        if(QualitySettings.GetQualityLevel() == 1)
        {
            if (PlaneSlot[gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level].transform.Find("Low") != null)
                PlaneSlot[gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level].transform.Find("Low").gameObject.SetActive(true);
        }
        else if(QualitySettings.GetQualityLevel() == 2)
        {
            if (PlaneSlot[gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level].transform.Find("Low") != null)
                PlaneSlot[gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level].transform.Find("Low").gameObject.SetActive(true);
            if (PlaneSlot[gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level].transform.Find("High") != null)
                PlaneSlot[gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level].transform.Find("High").gameObject.SetActive(true);
        }

        // Runways 0 to 2 show one per counted runway, and pieces 3 and 4 fill in for fewer
        // runways. A count of 1 shows 0, 3 and 4; a count of 2 shows 0, 1 and 4; a count of 3
        // shows 0, 1 and 2.
        Runaways[3].SetActive(false);
        Runaways[4].SetActive(false);
        for (int i = 0; i < 3; i++)
        {
            if (i < gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].runaway_num)
            {
                Runaways[i].SetActive(true);
            }
            else
            {
                Runaways[i].SetActive(false);
            }
        }
        if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].runaway_num == 1)
        {
            Runaways[3].SetActive(true);
            Runaways[4].SetActive(true);
        }
        else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].runaway_num == 2)
        {
            Runaways[4].SetActive(true);

        }
    }
    public void setAirportAnimation()
    {
        // Random.Range with int bounds excludes the maximum, so the start is 0 to 5. The rest
        // follow in order modulo 6, e.g. a start of 4 gives 4, 5, 0, 1, 2, 3, a rotation of all
        // six cuts.
        gl.SetPlaneAnimationCut[0] = UnityEngine.Random.Range(0, 6);
        for (int i = 1; i < 6; i++)
        {
            gl.SetPlaneAnimationCut[i] = (gl.SetPlaneAnimationCut[0] + i) % 6;
        }
    }

    //공항 테마, 지역 배경 업데이트
    public void updateAirportField()
    {
        int temp;
        // The airport and end-turn views use the selected city; otherwise the first city of the
        // route being made is used. The airport index is the selected one in both cases.
        if (gl.IsAirportView || (gl.IsEndTurn && !gl.IsAirportView))
            temp = gl.SelectedCityforAirport;
        else
        {
            temp = gl.CityForRoute[0];
        }
        int range = gl.AirportInfo[temp, gl.SelectedAirportforAirport].background_img;
        AirportField[0].SetActive(false);
        AirportField[1].SetActive(false);
            
        // Values 2 and 3 use field 1 with snow or grass textures. Any other value uses field 0:
        // grass for 0, sand for 1 and snow otherwise.
        if(range == 2 || range == 3)
        {
            AirportField[1].SetActive(true);
            if(range == 2)
            {
                // These calls change shared material assets, so every renderer using these
                // materials shows the new textures.
                materialSeaNear.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/SnowNear"));
                materialSeaNear.SetTexture("_Detail", Resources.Load<Texture>("Airport/Texture/SnowLand"));
                materialSeaMauntain.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/SnowMountain"));
            }
            else
            {
                materialSeaNear.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/GrassNear"));
                materialSeaNear.SetTexture("_Detail", Resources.Load<Texture>("Airport/Texture/GrassLand"));
                materialSeaMauntain.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/GrassMountain"));
            }
        }
        else
        {
            AirportField[0].SetActive(true);
            if (range == 0)
            {
                materialGroundNear.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/GrassNear"));
                materialGroundNear.SetTexture("_Detail", Resources.Load<Texture>("Airport/Texture/GrassLand"));
                materialGroundFar.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/GrassFar"));
                materialGroundMountain.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/GrassMountain"));
            }
            else if (range == 1)
            {
                materialGroundNear.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/SandNear"));
                materialGroundNear.SetTexture("_Detail", Resources.Load<Texture>("Airport/Texture/SandLand"));
                materialGroundFar.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/SandFar"));
                materialGroundMountain.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/SandMountain"));
            }
            else
            {
                materialGroundNear.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/SnowNear"));
                materialGroundNear.SetTexture("_Detail", Resources.Load<Texture>("Airport/Texture/SnowLand"));
                materialGroundFar.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/SnowFar"));
                materialGroundMountain.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/SnowMountain"));

            }
        }
    }
    /// <summary>
    /// 엔딩 씬 공항 애니메이션
    /// </summary>
    public void endingAirportModel()
    {

        // Applies the same reset as updateAirportObject, then shows the top model 7 and its plane
        // slots for the ending.
        for (int i = 0; i < 8; i++)
        {
            Airport[i].SetActive(false);
            if (PlaneSlot[i].transform.Find("Low") != null)
                PlaneSlot[i].transform.Find("Low").gameObject.SetActive(false);
            if (PlaneSlot[i].transform.Find("High") != null)
                PlaneSlot[i].transform.Find("High").gameObject.SetActive(false);
        }
        Airport[7].SetActive(true);    // 공항 모델
        // Field 0 is shown without setting any textures, so it keeps whatever the ground materials
        // last received.
        AirportField[0].SetActive(true);   // 필드 0
        AirportField[1].SetActive(false);
        if (QualitySettings.GetQualityLevel() == 1)
        {
            if (PlaneSlot[7].transform.Find("Low") != null)
                PlaneSlot[7].transform.Find("Low").gameObject.SetActive(true);
        }
        else if (QualitySettings.GetQualityLevel() == 2)
        {
            if (PlaneSlot[7].transform.Find("Low") != null)
                PlaneSlot[7].transform.Find("Low").gameObject.SetActive(true);
            if (PlaneSlot[7].transform.Find("High") != null)
                PlaneSlot[7].transform.Find("High").gameObject.SetActive(true);
        }

        Runaways[3].SetActive(false);
        Runaways[4].SetActive(false);
        // All three main runways show and filler pieces 3 and 4 stay hidden, as for a runway count
        // of 3.
        for (int i = 0; i < 3; i++)
        {
            Runaways[i].SetActive(true);
        }
        BranchBuilding.SetActive(true);

        for (int i = 0; i < 3; i++)
        {
            Tank0[i].SetActive(false);
            Tank1[i].SetActive(false);
            Tank2[i].SetActive(false);
            Warehouse[i].SetActive(false);
            Maintenance[i].SetActive(false);
        }
        // Every building group shows its index 2 version, the one updateSubBuiding uses for levels
        // 6 and 7.
        Tank0[2].SetActive(true);
        Tank1[2].SetActive(true);
        Tank2[2].SetActive(true);
        Warehouse[2].SetActive(true);
        Maintenance[2].SetActive(true);

        Hotel.SetActive(true);
        Limousine.SetActive(true);
        TravelAgent.SetActive(true);
    }

    //기타 건물 업데이트
    public void updateSubBuiding()
    {
        //Branch
        if (g.gl.UserCity[gl.CompanyIndex, gl.SelectedCityforAirport].branch > 0)
        {
            // The branch building shows when the current company's branch value for this city is
            // above 0.
            BranchBuilding.SetActive(true);
        }
        else
        {
            BranchBuilding.SetActive(false);
        }
        //Others
        for (int i = 0; i < 3; i++)
        {
            // Every tank, warehouse and maintenance object is hidden first, so a lowered value or
            // level leaves no stale building behind.
            Tank0[i].SetActive(false);
            Tank1[i].SetActive(false);
            Tank2[i].SetActive(false);
            Warehouse[i].SetActive(false);
            Maintenance[i].SetActive(false);
        }
        // The version index is level / 3 in integer division: levels 0 to 2 use 0, 3 to 5 use 1,
        // and 6 and 7 use 2. A fuel_tank value of 1, 2 or 3 shows that many tanks; any other value
        // shows none.
        if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank == 1)
        {
            Tank0[gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level / 3].SetActive(true);
        }
        else if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank == 2)
        {
            Tank0[gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level / 3].SetActive(true);
            Tank1[gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level / 3].SetActive(true);
        }
        else if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank == 3)
        {
            Tank0[gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level / 3].SetActive(true);
            Tank1[gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level / 3].SetActive(true);
            Tank2[gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level / 3].SetActive(true);
        }
        // The warehouse and the maintenance depot each show one building when their value is above
        // 0.
        if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse > 0)
        {
            Warehouse[gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level / 3].SetActive(true);
        }
        if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].mnt_depot > 0)
        {
            Maintenance[gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level / 3].SetActive(true);
        }
    }
    //서브 비니지스 업데이트
    public void updateSubBusiness()
    {
        // Each business model shows when its value is above 0, the same test the info panel uses
        // for its frame sprites.
        if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].hotel > 0)
        {
            Hotel.SetActive(true);
        }
        else
        {
            Hotel.SetActive(false);
        }
        if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].limousine > 0)
        {
            Limousine.SetActive(true);
        }
        else
        {
            Limousine.SetActive(false);
        }
        if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].travel_agency > 0)
        {
            TravelAgent.SetActive(true);
        }
        else
        {
            TravelAgent.SetActive(false);
        }
    }
}
