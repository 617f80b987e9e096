/*
 * Lets the player pick engine and coating upgrades for a plane model, prices them in credits and
 * previews the resulting stats. In buying mode the choices go on to the buy-confirmation view;
 * otherwise the engine and coating already on gl.Plane[0, gl.SelectedPlaneIndex] are taken as
 * given and only the difference is charged. Choices live in gl.BuyPlaneEngine (0 none, 1 Fuel, 2
 * Power, 3 Super) and gl.BuyPlaneCoating (0 or 1): OnSelectItem changes them, and updateView
 * rebuilds marks, total credit and stats from them after init has set model_idx and credit_weight.
 * In renovation a confirmed choice is sent to the server, and a success reply deducts credits,
 * writes the upgrade into the plane's stats and re-runs init.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class UpgradePlane : NetworkObject
{
    Lang lang_mgr;

    /// <summary>
    /// Request id passed to RequestToServer and matched in ResponseFromServer.
    /// </summary>
    enum REQUEST : int
    {
        UPGRADE_PLANE = 0,
    }

    /// <summary>
    /// Indices of the four upgrade units and the values OnSelectItem receives.
    /// </summary>
    const int Fuel = 0, Power = 1, Super = 2, Coating = 3;
    public UpgradePlaneUnit[] upgrade_unit;

    public Text textTitle;
    public Text textUpgrade;
    public Text textPlaneName;
    public Text textFuelEfficiencyText;
    public Text textFlightRangeText;
    public Text textSpeedText;
    public Text textScheduleChangeText;
    public Text textFuelEfficiency;
    public Text textFlightRange;
    public Text textSpeed;
    public Text textScheduleChange;
    public Text textEngineUpgrade;
    public Text textFuselageUpgrade;
    public Text textTotalCredit;
    
    public Button buttonNextOrUpgrade;
    public Button buttonBack;
    public Button buttonClose;
    public Button buttonHelp;

    public Sprite spriteNextButton;
    public Sprite spriteUpgradeButton;

    /// <summary>
    /// credit_weight multiplies every credit cost and is set from the model price in init;
    /// model_idx is the PlaneInfo entry shown.
    /// </summary>
    int credit_weight, model_idx;

    // Use this for initialization
    void Start()
    {
        lang_mgr = new Lang("language", "upgrade_plane_" + gl.Language);

        textTitle.text = lang_mgr.getString("upgrade_center");
        textEngineUpgrade.text = lang_mgr.getString("engine_upgrade");
        textFuselageUpgrade.text = lang_mgr.getString("fuselage_upgrade");
        textFuelEfficiencyText.text = lang_mgr.getString("fuel_efficiency");
        textFlightRangeText.text = lang_mgr.getString("flight_range");
        textSpeedText.text = lang_mgr.getString("speed");
        textScheduleChangeText.text = lang_mgr.getString("schedule");

        buttonBack.GetComponentInChildren<Text>().text = lang_mgr.getString("back");

        // Next or Upgrade
        if (gl.IsBuying)
        {
            // Next
            buttonNextOrUpgrade.GetComponentInChildren<Text>().text = lang_mgr.getString("next");
            buttonNextOrUpgrade.image.sprite = spriteNextButton;
        }
        else
        {
            // Upgrade
            buttonNextOrUpgrade.GetComponentInChildren<Text>().text = lang_mgr.getString("upgrade");
            buttonNextOrUpgrade.image.sprite = spriteUpgradeButton;
        }

        init();

        // During the tutorial Back and Close are disabled, and OnClose also returns early.
        if (gl.TutorialOn)
        {
            SetGui.SetButtonDisable(buttonBack);
            SetGui.SetButtonDisable(buttonClose);
        }
    }

    void OnEnable()
    {
        // Registered with the main view under this instance ID and removed with the same ID in
        // OnDisable.
        g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), 2);
    }

    void OnDisable()
    {
        g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
    }

    void init()
    {
        // Runs from Start and again after a successful upgrade, so newly installed parts show as
        // locked.
        gl.BuyPlaneTotalCredit = 0;

        for (int i = 0; i < upgrade_unit.Length; i++)
        {
            upgrade_unit[i].index = i;
            upgrade_unit[i].selected = false;
        }

        if (gl.IsBuying)
            model_idx = gl.BuyPlaneIdx;
        else
            model_idx = gl.Plane[0, gl.SelectedPlaneIndex].model;

        textPlaneName.text = gl.PlaneInfo[model_idx].name;

        // The weight steps with model price: up to 50000 gives 1, up to 100000 gives 2, up to
        // 200000 gives 3, above that 4; a model priced 80000 costs 2C for Fuel, Power or Coating
        // and 4C for Super.
        if (gl.PlaneInfo[model_idx].price <= 50000)
            credit_weight = 1;
        else if (gl.PlaneInfo[model_idx].price <= 100000)
            credit_weight = 2;
        else if (gl.PlaneInfo[model_idx].price <= 200000)
            credit_weight = 3;
        else
            credit_weight = 4;

        if (gl.IsBuying)
        {
            upgrade_unit[2].textCredit.text = (credit_weight * 2).ToString() + "C";
        }
        else
        {
            // The choice starts from what the plane already has, so updateView can subtract
            // installed parts from the cost.
            gl.BuyPlaneEngine = gl.Plane[0, gl.SelectedPlaneIndex].engine;
            gl.BuyPlaneCoating = gl.Plane[0, gl.SelectedPlaneIndex].coating;

            // 이미 체크된 게 있다면
            if (gl.Plane[0, gl.SelectedPlaneIndex].engine > 0)
            {
                // Engine values 1 to 3 map to units 0 to 2; the installed engine's unit is marked
                // and cannot be clicked again.
                upgrade_unit[gl.Plane[0, gl.SelectedPlaneIndex].engine - 1].selected = true;
                upgrade_unit[gl.Plane[0, gl.SelectedPlaneIndex].engine - 1].buttonUnit.interactable = false;
            }
            else
            {
                // With no engine installed, Super shows its full price of twice the weight.
                upgrade_unit[2].textCredit.text = (credit_weight * 2).ToString() + "C";
            }

            // 이미 체크된 게 있다면
            if (gl.Plane[0, gl.SelectedPlaneIndex].coating == 1)
            {
                upgrade_unit[3].selected = true;
                upgrade_unit[3].buttonUnit.interactable = false;
                upgrade_unit[3].textCredit.enabled = false;
            }

            if (gl.Plane[0, gl.SelectedPlaneIndex].engine == 1)
            {
                // With Fuel installed, Power is locked too and Super shows one weight, the step up
                // from a single-unit engine.
                upgrade_unit[0].textCredit.enabled = false;	// Fuel
                upgrade_unit[1].textCredit.enabled = false;	// Power
                upgrade_unit[1].buttonUnit.interactable = false;
                upgrade_unit[2].textCredit.text = credit_weight.ToString() + "C";
            }
            else if (gl.Plane[0, gl.SelectedPlaneIndex].engine == 2)
            {
                // With Power installed, Fuel is locked instead and Super again costs one weight.
                upgrade_unit[0].textCredit.enabled = false;	// Fuel
                upgrade_unit[1].textCredit.enabled = false;	// Power
                upgrade_unit[0].buttonUnit.interactable = false;
                upgrade_unit[2].textCredit.text = credit_weight.ToString() + "C";
            }
            else if (gl.Plane[0, gl.SelectedPlaneIndex].engine == 3)
            {
                // With Super installed, all three engine units are locked and their prices hidden.
                upgrade_unit[0].buttonUnit.interactable = false;
                upgrade_unit[1].buttonUnit.interactable = false;
                upgrade_unit[0].textCredit.enabled = false;	// Fuel
                upgrade_unit[1].textCredit.enabled = false;	// Power
                upgrade_unit[2].textCredit.enabled = false;	// Super
            }
        }

        for (int i = 0; i < 4; i++)
        {
            // Super is skipped so the label set for it above stays.
            if (i != 2)
                upgrade_unit[i].textCredit.text = credit_weight.ToString() + "C";
        }

        updateView();
    }

    void updateView()
    {
        // Selection marks set in OnSelectItem are overwritten here from the stored gl values.
        gl.BuyPlaneTotalCredit = 0;

        for (int i = 0; i < 4; i++)
            upgrade_unit[i].selected = false;

        // Before weighting, Fuel or Power counts 1 unit, Super 2 and coating 1.
        if (gl.BuyPlaneEngine > 0 && gl.BuyPlaneEngine < 3)
        {
            gl.BuyPlaneTotalCredit++;

            if (gl.BuyPlaneEngine == 1)
                upgrade_unit[0].selected = true;
            else
                upgrade_unit[1].selected = true;
        }

        if (gl.BuyPlaneEngine == 3)
        {
            gl.BuyPlaneTotalCredit += 2;

            upgrade_unit[2].selected = true;
        }

        if (gl.BuyPlaneCoating == 1)
        {
            gl.BuyPlaneTotalCredit++;

            upgrade_unit[3].selected = true;
        }

        // Only the difference is charged: Fuel installed, Super chosen, weight 2 gives (2 - 1) * 2
        // = 2C, and keeping what is installed gives 0.
        if (!gl.IsBuying)
        {
            // 엔진을 이미 장착했다면 Credit은 1 줄인다.
            if (gl.Plane[0, gl.SelectedPlaneIndex].engine == 1 || gl.Plane[0, gl.SelectedPlaneIndex].engine == 2)
                gl.BuyPlaneTotalCredit -= 1;

            if (gl.Plane[0, gl.SelectedPlaneIndex].engine == 3)
                gl.BuyPlaneTotalCredit -= 2;

            if (gl.Plane[0, gl.SelectedPlaneIndex].coating == 1)
                gl.BuyPlaneTotalCredit -= 1;
        }

        gl.BuyPlaneTotalCredit *= credit_weight;

        textTotalCredit.text = gl.BuyPlaneTotalCredit.ToString() + "C";



        // Each bonus is 10 percent of the model's base, so engine and coating bonuses stack: range
        // 5000 with Super and coating gives 5000 + 500 + 500 = 6000; range bonuses are truncated
        // to whole units.
        int temp_flight_range = gl.PlaneInfo[model_idx].flight_range;
        float temp_fuel_efficiency = gl.PlaneInfo[model_idx].fuel_efficiency;
        float temp_speed = gl.PlaneInfo[model_idx].speed;

        int temp_schedule = 0;
        if (gl.BuyPlaneEngine == 1)
        {
            temp_flight_range += (int)(gl.PlaneInfo[model_idx].flight_range * 0.1f);
            temp_fuel_efficiency += gl.PlaneInfo[model_idx].fuel_efficiency * 0.1f;
        }
        else if (gl.BuyPlaneEngine == 2)
        {
            temp_speed += gl.PlaneInfo[model_idx].speed * 0.1f;

            // Power and Super also add 10 to the schedule percentage shown.
            temp_schedule += 10;
        }
        else if (gl.BuyPlaneEngine == 3)
        {
            temp_flight_range += (int)(gl.PlaneInfo[model_idx].flight_range * 0.1f);
            temp_fuel_efficiency += gl.PlaneInfo[model_idx].fuel_efficiency * 0.1f;
            temp_speed += gl.PlaneInfo[model_idx].speed * 0.1f;

            temp_schedule += 10;
        }

        if (gl.BuyPlaneCoating == 1)
        {
            temp_flight_range += (int)(gl.PlaneInfo[model_idx].flight_range * 0.1f);
            temp_fuel_efficiency += gl.PlaneInfo[model_idx].fuel_efficiency * 0.1f;
        }



        textFuelEfficiency.text = string.Format("{0:0.0}", temp_fuel_efficiency);

        // DistanceUnits 0 shows kilometres; any other value converts with gl.Kilometers2Miles.
        if (gl.DistanceUnits == 0)
            textFlightRange.text = Currency.currency(temp_flight_range) + "km";
        else
            textFlightRange.text = Currency.currency(gl.Kilometers2Miles(temp_flight_range)) + "mi";

        textSpeed.text = string.Format("{0:0.00} mach", temp_speed);

        textScheduleChange.text = string.Format("+ {0}%", temp_schedule);



        Color color_gray = ImageColor._Gray;
        Color color_green = ImageColor._Green;

        // A stat turns green only when it is above the model's base value.
        if (temp_fuel_efficiency > gl.PlaneInfo[model_idx].fuel_efficiency)
            textFuelEfficiency.color = color_green;
        else
            textFuelEfficiency.color = color_gray;

        if (temp_flight_range > gl.PlaneInfo[model_idx].flight_range)
            textFlightRange.color = color_green;
        else
            textFlightRange.color = color_gray;

        if (temp_speed > gl.PlaneInfo[model_idx].speed)
            textSpeed.color = color_green;
        else
            textSpeed.color = color_gray;

        if (temp_schedule > 0)
            textScheduleChange.color = color_green;
        else
            textScheduleChange.color = color_gray;



        // When upgrading an owned plane with nothing new to pay for, the button is disabled; when
        // buying it stays enabled at 0 so the purchase can go on without upgrades.
        if (!gl.IsBuying && gl.BuyPlaneTotalCredit <= 0)
            SetGui.SetButtonDisable(buttonNextOrUpgrade);
        else
            SetGui.SetButtonEnable(buttonNextOrUpgrade);

    }

    public void OnSelectItem(int item)
    {
        gl.PlaySound_ClickButton();

        // Fuel, Power and Super share the one engine slot, so choosing one clears the other two,
        // and clicking a selected one again sets the engine to 0.
        if (item == Fuel)
        {
            upgrade_unit[0].selected = !upgrade_unit[0].selected;

            upgrade_unit[1].selected = false;
            upgrade_unit[2].selected = false;

            gl.BuyPlaneEngine = upgrade_unit[0].selected ? 1 : 0;
        }
        else if (item == Power)
        {
            upgrade_unit[0].selected = false;

            upgrade_unit[1].selected = !upgrade_unit[1].selected;
            upgrade_unit[2].selected = false;

            gl.BuyPlaneEngine = upgrade_unit[1].selected ? 2 : 0;
        }
        else if (item == Super)
        {
            upgrade_unit[0].selected = false;
            upgrade_unit[1].selected = false;

            upgrade_unit[2].selected = !upgrade_unit[2].selected;

            // Deselecting Super while upgrading falls back to the plane's installed engine rather
            // than 0.
            if (upgrade_unit[2].selected)
                gl.BuyPlaneEngine = 3;
            else if (gl.IsBuying)
                gl.BuyPlaneEngine = 0;
            else
                gl.BuyPlaneEngine = gl.Plane[0, gl.SelectedPlaneIndex].engine;
        }
        else if (item == Coating)
        {
            upgrade_unit[3].selected = !upgrade_unit[3].selected;

            gl.BuyPlaneCoating = upgrade_unit[3].selected ? 1 : 0;
        }

        updateView();
    }

    public void OnNextOrUpgrade()
    {
        gl.PlaySound_ClickButton();

        // Credits are checked before either path; a yes to message 58 calls LoadInAppVC through
        // closeMessageYes.
        if (gl.Credit < gl.BuyPlaneTotalCredit)
        {
            showMessageBox(3, 58);
        }
        else
        {
            // 업그레이드 팝업 출력. 마지막에 쓰기때문에 가장 위로
            if (gl.IsRenovation)
            {
                // In renovation nothing is applied until message 21 is answered yes, which sends
                // the server request.
                showMessageBox(3, 21);
            }
            else
            {
                // 튜토리얼 10 번째가 완료 되면 밑의 스트립 전체를 강제로 풀어줌. 뷰 pop으로 인해서
                if (gl.TutorialOn && gl.TutorialIdx == 10)
                    SceneLoader.tutorialMgr.Next();

                // The cost is handed on in gl.BuyPlaneCredit, and this view is destroyed rather
                // than hidden.
                gl.BuyPlaneCredit = gl.BuyPlaneTotalCredit;

                Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/ConfirmBuyPlaneVC"));

                Destroy(gameObject);
            }
        }
    }

    public void OnBack()
    {
        // Sound
        gl.PlaySound_BackButton();

        if (gl.IsRenovation)
        {
            Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC"));
        }
        else
        {
            // Models with classnum 0 go back to plane detail, others to seat configuration.
            if (gl.PlaneInfo[model_idx].classnum == 0)
                Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC"));
            else
                Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/SeatConfigurationVC"));
        }

        Destroy(gameObject);
    }

    public void OnClose()
    {
        if (gl.TutorialOn)
            return;

        showMessageBox(3, 50);
    }

    public void OnHelp()
    {
        gl.PlaySound_HelpButton();

        gl.HelpNum = 11;
        GameObject obj = Resources.Load<GameObject>("SubView/HelpVC");
        Instantiate(obj);
    }

    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);

        if (message_index == 50)
        {
            // The order view is shown again only outside renovation and when it exists.
            if (!gl.IsRenovation && g.order_plane_vc != null)
            {
                g.order_plane_vc.gameObject.SetActive(true);
            }

            Destroy(gameObject);
        }
        else if (message_index == 58)
        {
            LoadInAppVC();
        }
        else if (message_index == 21)
        {
            // Send message to server.
            string url = string.Format("{0}` {1}` {2}` {3}` {4}` {5}", Global.GetRequestID(),
                            gl.Plane[0, gl.SelectedPlaneIndex].idx, gl.BuyPlaneEngine, gl.BuyPlaneCoating, gl.UserID, gl.Passwd);

            // The payload joins request id, plane idx, engine, coating, user ID and password with
            // a backtick and a space; the reply comes to ResponseFromServer under UPGRADE_PLANE.
            RequestToServer("plane/upgrade_plane.php", url, (int)REQUEST.UPGRADE_PLANE, 1);
        }
    }

    protected override void ChangeViewByMessageClose(int message_index)
    {
        base.ChangeViewByMessageClose(message_index);

        // Message 24 is the success box shown in ResponseFromServer; in renovation, closing it
        // returns to plane detail.
        if (message_index == 24 && gl.IsRenovation)
        {
            Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC"));

            Destroy(gameObject);
        }
    }

    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.UPGRADE_PLANE)
        {
            // Only the exact text "upgrade_ok" counts as success; any other content is shown as a
            // network error.
            if (content.Equals("upgrade_ok"))
            {
                // 업그레이드 성공

                // 누적된 크레딧 차감
                gl.Credit -= gl.BuyPlaneTotalCredit;

                UpdateMoneyView();

                // 업그레이드 성공 화면을 팝업한다.
                showDelayMessageBox(1, 24, null, true);

                gl.Plane[0, gl.SelectedPlaneIndex].engine = gl.BuyPlaneEngine;
                gl.Plane[0, gl.SelectedPlaneIndex].coating = gl.BuyPlaneCoating;

                // The stats are reset to the model's base before bonuses are added, so repeated
                // upgrades do not compound, and each bonus is 10 percent of base as in the
                // updateView preview.
                int flight_range = gl.PlaneInfo[gl.Plane[0, gl.SelectedPlaneIndex].model].flight_range;
                float fuel_efficiency = gl.PlaneInfo[gl.Plane[0, gl.SelectedPlaneIndex].model].fuel_efficiency;
                float speed = gl.PlaneInfo[gl.Plane[0, gl.SelectedPlaneIndex].model].speed;

                gl.Plane[0, gl.SelectedPlaneIndex].flight_range = flight_range;
                gl.Plane[0, gl.SelectedPlaneIndex].fuel_efficiency = fuel_efficiency;
                gl.Plane[0, gl.SelectedPlaneIndex].speed = speed;
                if (gl.Plane[0, gl.SelectedPlaneIndex].engine == 1)
                {
                    gl.Plane[0, gl.SelectedPlaneIndex].flight_range += (int)(flight_range * 0.1f);
                    gl.Plane[0, gl.SelectedPlaneIndex].fuel_efficiency += fuel_efficiency * 0.1f;
                }
                else if (gl.Plane[0, gl.SelectedPlaneIndex].engine == 2)
                {
                    // speed was just reset to base, so this also adds 10 percent of base.
                    gl.Plane[0, gl.SelectedPlaneIndex].speed += gl.Plane[0, gl.SelectedPlaneIndex].speed * .1f;
                }
                else if (gl.Plane[0, gl.SelectedPlaneIndex].engine == 3)
                {
                    gl.Plane[0, gl.SelectedPlaneIndex].flight_range += (int)(flight_range * 0.1f);
                    gl.Plane[0, gl.SelectedPlaneIndex].fuel_efficiency += fuel_efficiency * 0.1f;
                    gl.Plane[0, gl.SelectedPlaneIndex].speed += gl.Plane[0, gl.SelectedPlaneIndex].speed * .1f;
                }
                if (gl.Plane[0, gl.SelectedPlaneIndex].coating == 1)
                {
                    gl.Plane[0, gl.SelectedPlaneIndex].flight_range += (int)(flight_range * 0.1f);
                    gl.Plane[0, gl.SelectedPlaneIndex].fuel_efficiency += fuel_efficiency * 0.1f;
                }

                // init re-reads the plane, so the new parts appear locked and the total falls to
                // 0, which disables the upgrade button.
                init();
            }
            else
            {
                // 네트워크 에러 메시지
                showNetworkErrorMessage(content, false);
            }
        }
    }
}
