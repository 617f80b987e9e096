/*
 * Shows the panel that appears after a route is opened. Start fills the localized message and
 * button text, lays out two or three city labels from the route's city and airport choices in gl,
 * spawns the company's plane model under trPlane with its colours, logo and shadow scale, and
 * plays the route-open sound. Close, wired to the OK button, recounts routes to flag a newly
 * reached route quest, refreshes the main screen, route info and city labels, and then destroys
 * the panel. Both Start and Close can advance the tutorial when it sits at their step.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class EndMakeRoute : NetworkObject
{
    public Text textMessage;
    public Text textOK;

    public Text[] textCity;
    public RectTransform[] rectTrCityBg;
    public GameObject objArrow1;

    public Transform trPlane;
    public Transform trShadow;

    private void Start()
    {
        // Strings come from a per-language table, so the key suffix follows gl.Language.
        Lang lang = new Lang("language", "routeopenframe_" + gl.Language);

        textMessage.text = lang.getString("message");
        textOK.text = lang.getString("button");

        updateView();
        createPlaneModel();

        gl.PlaySound_RouteOpen();

        // Only advances when the tutorial sits at step 29; Close does the same for step 30.
        if (gl.TutorialOn && gl.TutorialIdx == 29)
            SceneLoader.tutorialMgr.Next();
    }

    void updateView()
    {
        Vector2 size;

        // A third city of -1 marks a two-city route: the third label and the second arrow are
        // hidden, and the two remaining labels widen to 310 instead of 190.
        if (gl.CityForRoute[2] == -1)
        {
            rectTrCityBg[2].gameObject.SetActive(false);
            objArrow1.SetActive(false);

            size = new Vector2(310, 40);
        }
        else
        {
            rectTrCityBg[2].gameObject.SetActive(true);
            objArrow1.SetActive(true);

            size = new Vector2(190, 40);
        }

        string[] superscript = new string[] { "¹", "²", "³" };

        // The upper bound is 1 for two cities and 2 for three, matching the labels left visible
        // above.
        for (int i = 0; i <= (gl.CityForRoute[2] == -1 ? 1 : 2); i++)
        {
            rectTrCityBg[i].sizeDelta = size;
            // AirportForRoute[i] indexes the superscript array, so it must be 0 to 2; for example,
            // airport 1 shows the city name followed by ².
            textCity[i].text = gl.City[gl.CityForRoute[i]].name + superscript[gl.AirportForRoute[i]];
        }
    }

    void createPlaneModel()
    {
        int model_idx = gl.Plane[0, gl.SelectedPlanes[0]].model;

        GameObject instObject = Instantiate(Resources.Load<GameObject>("AirplaneNew/Prefab/" + gl.PlaneInfo[model_idx].name)) as GameObject;
        Transform instTransform = instObject.transform;

        instTransform.SetParent(trPlane, false);
        instTransform.localPosition = Vector3.zero;
        instTransform.localRotation = Quaternion.identity;

        Global.changeLayersRecursively(instTransform, LayerMask.NameToLayer("Landing"));

        // Child 1 may carry an Animation, which is switched off so the model stays still here;
        // child 0 must hold the Renderer used below.
        Animation glideAnimation = instTransform.GetChild(1).GetComponent<Animation>();
        if (glideAnimation != null)
            glideAnimation.enabled = false;

        Material[] mtrs = instTransform.GetChild(0).GetComponent<Renderer>().materials;
        Material fuselage = mtrs[0];
        Material fin = null;

        // The fin is found by material name, and Renderer.materials returns instanced copies,
        // hence the " (Instance)" suffix.
        for (int i = 0; i < mtrs.Length; i++)
        {
            if (mtrs[i].name.Equals("logo (Instance)"))
            {
                fin = mtrs[i];
                break;
            }
        }

        // Eight fuselage slots _Color0 to _Color7 take the company's RGB values scaled from 0-255
        // to 0-1, so 255, 128, 0 becomes 1, about 0.5, 0.
        for (int i = 0; i < 8; i++)
        {
            Color colorP = new Color(this.gl.CompanyPlaneColor[this.gl.CompanyIndex, i, 0] / 255.0f, this.gl.CompanyPlaneColor[this.gl.CompanyIndex, i, 1] / 255.0f, this.gl.CompanyPlaneColor[this.gl.CompanyIndex, i, 2] / 255.0f);

            fuselage.SetColor("_Color" + i, colorP);
        }

        // A negative logo index means no logo, so the fin is made fully transparent instead of
        // textured.
        if (this.gl.CompanyLogoIndex[this.gl.CompanyIndex] >= 0)
        {
            string path = "Sprite/Logo/logo_" + this.gl.CompanyLogoIndex[this.gl.CompanyIndex];

            fin.SetTexture("_MainTex", Resources.Load<Sprite>(path).texture);
        }
        else
            fin.color = new Color(1, 1, 1, 0);

        // Shadow scale is this model's length divided by the length of PlaneInfo entry 105, so a
        // plane as long as that entry gets scale 1 and one twice as long gets 2.
        trShadow.localScale = Vector3.one * gl.PlaneInfo[model_idx].length / gl.PlaneInfo[105].length;
    }

    public void Close()
    {
        int num_for_quest = 0;

        for (int i = 0; i < this.gl.RouteNum[gl.CompanyIndex]; i++)
        {
            // Only routes in row 0 whose cs is 0, 3 or 4 count toward the route quests.
            if (this.gl.Route[0, i].cs == 0 || this.gl.Route[0, i].cs == 3 || this.gl.Route[0, i].cs == 4)
                num_for_quest++;
        }

        // Only thresholds not yet completed are tested: with QuestComplete[0] = 2, indices 2 to 4
        // are checked, and reaching any of them sets the new-quest flag once.
        for (int i = 0; i < 5; i++)
        {
            if (num_for_quest >= this.gl.QuestRouteNum[i] && gl.QuestComplete[0] - 1 < i)
            {
                this.gl.IsNewQuestComplete = true;
                break;
            }
        }

        if (g.game_main_vc != null)
            g.game_main_vc.updateInstantButton();

        if (this.gl.CityInfoOn)
            SceneLoader.Pmgr.OnTouchRouteInfoClear(0);

        SceneLoader.Cmgr.SetCityLabel();

        if (gl.TutorialOn && gl.TutorialIdx == 30)
            SceneLoader.tutorialMgr.Next();

        Destroy(gameObject);
    }
}
