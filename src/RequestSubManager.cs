/*
 * Lets the player change how many counters, offices or fuel tanks they hold at the selected
 * airport, chosen by gl.SelectedFacility 1, 2 or 3. Start works out whether the airport has open
 * passenger or cargo routes, sums all fuel tanks, and loads the current count into setNum through
 * updateView. OnPlus and OnMinus move setNum within limits, and after every change
 * updateSetRequest recomputes the cost, the projected usage rate and the state of each button.
 * RequestSub sends the target count to airport/request_facility.php. ResponseFromServer then
 * writes the new count and usage rate back into gl.UserAirport before the screen destroys itself.
 */
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

public class RequestSubManager : NetworkObject
{
    /// <summary>
    /// Found only when gl.IsAirportView is set; every later use is guarded by the same flag.
    /// </summary>
    private AirportUIManager _AirportUIManager;
    
    enum REQUEST
    {
        REQUEST_FACILITY
    }

    /// <summary>
    /// Set in Start when any route in gl.Route[0, ...] that touches this airport at either end with
    /// classify 0 (isOpenRoute) or 1 (isCargoRoute) has cs 0 or above 2; both stay false for fuel
    /// tanks.
    /// </summary>
    private bool isOpenRoute;
    private bool isCargoRoute;

    public RectTransform FrameMain;
    public Image imageTitle;
    public Sprite spriteCounter;
    public Sprite spriteOffice;
    public Sprite spriteTank;
    public Text textTitle;
    public Text textMonthlyChargeText;
    public Text textMonthlyCharge;
    public Text textUsingCounterText;
    public Text textUsingCounter;
    public Button buttonMinus;
    public Button buttonPlus;
    public Text textUsingRateText;
    public Text textUsingRate;
    public Image imageIcon;
    public Sprite spriteCash;
    public Sprite spriteCredit;
    public Text textTotalMonthlyCostText;
    public Text textTotalMonthlyCost;
    public Button buttonRequest;

    /// <summary>
    /// Sum of fuel_tank over every scanned airport; the fuel usage rate is divided by it.
    /// </summary>
    private int totalFuelTank;
    private int monthlyCharge;
    /// <summary>
    /// setNum is the count being edited; preNum and preUsageRate keep the count and usage at load,
    /// so a projected rate is preUsageRate * preNum / setNum.
    /// </summary>
    private int setNum;
    private float newUsageRate;
    private int preNum;
    private float preUsageRate;
    /// <summary>
    /// Counters and offices can be raised at most 10 above the owned count.
    /// </summary>
    private const int marginSub = 10;
    /// <summary>
    /// Credit per added fuel tank; replaced by gl.FuelTankCredit in Start.
    /// </summary>
    private int creditFacility = 6;
    /// <summary>
    /// Count as loaded; the request button is enabled only while setNum differs from it.
    /// </summary>
    private int tempNum;

    private float buttonDelayTime;

    private Lang lang;

    void Start()
    {
        if (gl.IsAirportView)
        {
            _AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();
        }

        // lang must exist before updateText and updateView run below, because both read it.
        lang = new Lang("language", "requestsub_" + gl.Language);

        creditFacility = gl.FuelTankCredit;

        // Counters and offices centre the frame and scan routes; the two loops differ only in the
        // classify value they match.
        if (gl.SelectedFacility == 1 || gl.SelectedFacility == 2)
        {
            FrameMain.anchorMin = new Vector2(0.5f, 0.5f);
            FrameMain.anchorMax = new Vector2(0.5f, 0.5f);
            FrameMain.pivot = new Vector2(0.5f, 0.5f);
            FrameMain.anchoredPosition = new Vector2(0, 0);

            isOpenRoute = false;
            isCargoRoute = false;
            for (int i = 0; i < gl.RouteNum[0]; i++)
            {
                if ((gl.Route[0, i].city[0] == gl.SelectedCityforAirport && gl.Route[0, i].airport[0] == gl.SelectedAirportforAirport && gl.Route[0, i].classify == 0)
                    || (gl.Route[0, i].city[1] == gl.SelectedCityforAirport && gl.Route[0, i].airport[1] == gl.SelectedAirportforAirport && gl.Route[0, i].classify == 0))
                {
                    if (gl.Route[0, i].cs == 0 || gl.Route[0, i].cs > 2)
                    {
                        isOpenRoute = true;
                        break;
                    }
                }
            }

            for (int i = 0; i < gl.RouteNum[0]; i++)
            {
                if ((gl.Route[0, i].city[0] == gl.SelectedCityforAirport && gl.Route[0, i].airport[0] == gl.SelectedAirportforAirport && gl.Route[0, i].classify == 1)
                    || (gl.Route[0, i].city[1] == gl.SelectedCityforAirport && gl.Route[0, i].airport[1] == gl.SelectedAirportforAirport && gl.Route[0, i].classify == 1))
                {
                    if (gl.Route[0, i].cs == 0 || gl.Route[0, i].cs > 2)
                    {
                        isCargoRoute = true;
                        break;
                    }
                }
            }
        }

        // The request button starts disabled; updateSetRequest enables it once setNum moves away
        // from tempNum.
        SetGui.SetButtonDisable(buttonRequest);

        // Tanks are counted before updateView, which divides by the total.
        countFuelTank();

        updateText();

        updateView();

        // updateView already ends with updateSetRequest, so this call repeats the same result.
        updateSetRequest();
    }

    public void OnMinus()
    {
        if (setNum > 0)
        {
            // Fuel tanks can only go back down to the owned count, which undoes unsent additions
            // but never removes built tanks.
            if (gl.SelectedFacility == 3)
            {
                if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank < setNum)
                {
                    gl.PlaySound_PlusMinus();
                    setNum--;
                    updateSetRequest();
                }
            }
            else
            {
                // Without an open route the count can fall to 0.
                if (!isOpenRoute)
                {
                    gl.PlaySound_PlusMinus();
                    setNum--;
                    updateSetRequest();
                }
                else
                {
                    // With an open route at least one unit must remain and the projected rate must
                    // stay under 100: with preNum 4 at 60% the load is 240, so 3 gives 80% and is
                    // allowed, while 2 would give 120% and is refused.
                    if ((setNum - 1 > 0) && (preUsageRate * ((float)preNum / (float)(setNum - 1)) < 100))
                    {
                        gl.PlaySound_PlusMinus();
                        setNum--;
                        updateSetRequest();
                    }
                }
            }
        }

    }

    public void OnPlus()
    {
        // Upper limits are owned counters or offices plus marginSub, or 3 fuel tanks at this
        // airport.
        if ((((gl.SelectedFacility == 1) && (setNum < gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter + marginSub))
            || ((gl.SelectedFacility == 2) && (setNum < gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office + marginSub))) || (((gl.SelectedFacility == 3) && (setNum < 3))))
        {
            gl.PlaySound_PlusMinus();
            setNum++;
            updateSetRequest();
        }
    }

    private void countFuelTank()
    {
        totalFuelTank = 0;

        // Sums fuel_tank over a 487 by 3 block of gl.UserAirport entries.
        for (int i = 0; i < 487; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                totalFuelTank = totalFuelTank + gl.UserAirport[i, j].fuel_tank;
            }
        }
    }

    private void updateView()
    {
        // The title key is title_1, title_2 or title_3 for the selected facility.
        textTitle.text = lang.getString("title_" + gl.SelectedFacility);


        if (gl.SelectedFacility == 1)
        {
            imageTitle.sprite = spriteCounter;

            textUsingCounterText.text = lang.getString("usingcounter");

            imageIcon.sprite = spriteCash;

            monthlyCharge = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_cost;
            textMonthlyCharge.text = "$" + Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_cost) + "K";
            setNum = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter;
            preNum = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter;
            preUsageRate = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage;
            // A zero rate shows as 0% rather than being formatted to one decimal.
            if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage == 0)
            {
                textUsingRate.text = "0%";
            }
            else
            {
                textUsingRate.text = string.Format("{0:f1}", gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage) + "%";
            }

            textTotalMonthlyCostText.text = lang.getString("totalcost");
        }
        else if (gl.SelectedFacility == 2)
        {
            imageTitle.sprite = spriteOffice;

            textUsingCounterText.text = lang.getString("usingoffice");

            imageIcon.sprite = spriteCash;

            monthlyCharge = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_cost;
            textMonthlyCharge.text = "$" + Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_cost) + "K";
            setNum = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office;
            preNum = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office;
            preUsageRate = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage;
            if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage == 0)
            {
                textUsingRate.text = "0%";
            }
            else
            {
                textUsingRate.text = string.Format("{0:f1}", gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage) + "%";
            }

            textTotalMonthlyCostText.text = lang.getString("totalcost");
        }
        else if (gl.SelectedFacility == 3)
        {
            imageTitle.sprite = spriteTank;

            textUsingCounterText.text = lang.getString("usingtank");

            // Tanks are paid in credit, so the credit icon replaces the cash icon.
            imageIcon.sprite = spriteCredit;

            monthlyCharge = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fueltank_cost;
            textMonthlyCharge.text = "$" + Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fueltank_cost) + "K";
            setNum = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank;
            // The displayed rate is guarded against a zero tank total; preUsageRate below uses the
            // same formula.
            if (totalFuelTank > 0)
            {
                textUsingRate.text = string.Format("{0:f1}", gl.HoldingFuel / (80 * totalFuelTank) * 100f) + "%";
            }
            else
            {
                textUsingRate.text = "0%";
            }
            preNum = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank;
            preUsageRate = gl.HoldingFuel / (80 * totalFuelTank) * 100f;
            // Tanks show a build cost label instead of the total monthly cost.
            textTotalMonthlyCostText.text = lang.getString("buildcost");
        }

        // Snapshot of the loaded count, compared in updateSetRequest to decide whether there is
        // anything to request.
        tempNum = setNum;
        updateSetRequest();
    }

    public void updateText()
    {
        if (gl == null)
            return;

        textMonthlyChargeText.text = lang.getString("monthlycharge");
        textUsingRateText.text = lang.getString("usingrate");

        buttonRequest.transform.Find("Text").GetComponent<Text>().text = lang.getString("request");
    }

    private void updateSetRequest()
    {
        textUsingCounter.text = "" + setNum;

        // The default total is monthlyCharge * setNum, e.g. a charge of 30 with 5 units gives
        // Currency.currency(150) followed by K.
        textTotalMonthlyCost.text = Currency.currency(monthlyCharge * setNum) + "K";

        if (gl.SelectedFacility == 3)
        {
            // For tanks the total becomes the credit for added tanks only: owning 1 and setting 3
            // with creditFacility 6 shows X 12 with the credit icon. With no additions the text is
            // empty and the icon hidden.
            if (setNum > gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank)
            {
                textTotalMonthlyCost.text = "X " + (setNum - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank) * creditFacility;
                imageIcon.gameObject.SetActive(true);
            }
            else
            {
                textTotalMonthlyCost.text = string.Empty;
                imageIcon.gameObject.SetActive(false);
            }

            // The denominator is preNum minus the owned count plus setNum, which equals setNum
            // while gl.UserAirport is unchanged since load; e.g. 50% over 2 tanks raised to 3
            // shows 33.3%. A 0/0 result is NaN, fails the > 0 test, and shows 0%.
            if ((preUsageRate * ((float)preNum / (float)(preNum - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank + setNum))) > 0)
            {
                textUsingRate.text = string.Format("{0:f1}", preUsageRate * ((float)preNum / (float)(preNum - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank + setNum))) + "%";
                newUsageRate = preUsageRate * ((float)preNum / (float)(preNum - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank + setNum));
            }
            else
            {
                textUsingRate.text = "0%";
                newUsageRate = 0;
            }

            // Plus stops at 3 tanks and minus works only above the owned count, matching OnPlus
            // and OnMinus.
            if (setNum == 3)
            {
                SetGui.SetButtonDisable(buttonPlus);
            }
            else
            {
                SetGui.SetButtonEnable(buttonPlus);
            }

            if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank < setNum)
            {
                SetGui.SetButtonEnable(buttonMinus);
            }
            else
            {
                SetGui.SetButtonDisable(buttonMinus);
            }
        }
        else
        {
            if (gl.SelectedFacility == 1)
            {
                // Plus is disabled exactly at the owned count plus marginSub.
                if (setNum == gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter + marginSub)
                {
                    SetGui.SetButtonDisable(buttonPlus);
                }
                else
                {
                    SetGui.SetButtonEnable(buttonPlus);
                }
            }
            else if (gl.SelectedFacility == 2)
            {
                if (setNum == gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office + marginSub)
                {
                    SetGui.SetButtonDisable(buttonPlus);
                }
                else
                {
                    SetGui.SetButtonEnable(buttonPlus);
                }
            }

            // The projected rate spreads the loaded usage over setNum, e.g. 60% over 4 counters,
            // with 6 set, shows 40.0%; setNum 0 shows 0%.
            if (setNum > 0)
            {
                textUsingRate.text = string.Format("{0:f1}", preUsageRate * ((float)preNum / (float)setNum)) + "%";
                newUsageRate = preUsageRate * ((float)preNum / (float)setNum);
            }
            else
            {
                textUsingRate.text = "0%";
                newUsageRate = 0;
            }

            // The state of the minus button depends on the routes found in Start.
            if (!isOpenRoute)
            {
                if (isCargoRoute)
                {
                    // With only cargo routes, one remaining unit keeps minus enabled for counters
                    // but disables it for offices. Above one unit, minus is disabled when dropping
                    // a unit would push the rate past 100.
                    if (setNum == 1)
                    {
                        if (gl.SelectedFacility == 1)
                        {
                            SetGui.SetButtonEnable(buttonMinus);
                        }
                        else if (gl.SelectedFacility == 2)
                        {
                            SetGui.SetButtonDisable(buttonMinus);
                        }
                    }
                    else if ((setNum > 1) && (preUsageRate * ((float)preNum / (float)(setNum - 1)) > 100))
                    {
                        SetGui.SetButtonDisable(buttonMinus);
                    }
                    else
                    {
                        SetGui.SetButtonEnable(buttonMinus);
                    }
                }
                else
                {
                    SetGui.SetButtonEnable(buttonMinus);
                }
            }
            else
            {
                // With an open route the last unit can never be removed, and the over-100 check on
                // dropping a unit applies as in OnMinus.
                textUsingRate.text = string.Format("{0:f1}", preUsageRate * ((float)preNum / (float)setNum)) + "%";
                newUsageRate = preUsageRate * ((float)preNum / (float)setNum);
                if (setNum == 1)
                {
                    SetGui.SetButtonDisable(buttonMinus);
                }
                else if (setNum > 1)
                {
                    if ((preUsageRate * ((float)preNum / (float)(setNum - 1))) > 100)
                    {
                        SetGui.SetButtonDisable(buttonMinus);
                    }
                    else
                    {
                        SetGui.SetButtonEnable(buttonMinus);
                    }

                }
                else
                {
                    SetGui.SetButtonEnable(buttonMinus);
                }
            }

            // At zero, minus is always disabled, overriding the route cases above.
            if (setNum == 0)
            {
                SetGui.SetButtonDisable(buttonMinus);
            }
        }

        if (setNum != tempNum)
        {
            SetGui.SetButtonEnable(buttonRequest);
        }
        else
        {
            SetGui.SetButtonDisable(buttonRequest);
        }
    }

    public void RequestSub()
    {
        string parameter;
        // Only tanks are checked locally: the added tanks times creditFacility must fit in
        // gl.Credit. Otherwise message 58 offers LoadInAppVC through closeMessageYes.
        if (gl.SelectedFacility == 3)
        {
            if ((((setNum - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank) * creditFacility) <= gl.Credit))
            {
                // The request carries the target count setNum, not the change, after a fresh
                // Global.GetRequestID().
                parameter = Global.GetRequestID() + "` " + gl.SelectedCityforAirport + "` " + gl.SelectedAirportforAirport + "` " +
                     gl.SelectedFacility + "` " + setNum + "` " + gl.UserID + "` " + gl.Passwd;
                RequestToServer("airport/request_facility.php", parameter, (int)REQUEST.REQUEST_FACILITY, 1);
            }
            else
            {
                showMessageBox(3, 58);
            }
        }
        else
        {
            parameter = Global.GetRequestID() + "` " + gl.SelectedCityforAirport + "` " + gl.SelectedAirportforAirport + "` " +
                  gl.SelectedFacility + "` " + setNum + "` " + gl.UserID + "` " + gl.Passwd;
            RequestToServer("airport/request_facility.php", parameter, (int)REQUEST.REQUEST_FACILITY, 1);
        }

    }

    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);

        if (message_index == 58)
        {
            LoadInAppVC();
        }
    }
    public void Close()
    {
        gl.PlaySound_ClosingPage();
        gl.IsAirportSubView = false;

        // Leaving the tank screen in airport view resets the camera through the CameraControl two
        // parents above the airport camera.
        if (gl.IsAirportView)
        {
            if (gl.SelectedFacility == 3)
            {
                _AirportUIManager._AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>().resetCameraPosition();
            }
        }

        Destroy(gameObject);
    }

    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.REQUEST_FACILITY)
        {
            string[] splitData = System.Text.RegularExpressions.Regex.Split(content, "` ");
            // Success means the last field is request_ok.
            if (splitData[splitData.Length - 1].Equals("request_ok"))
            {
                if (gl.SelectedFacility == 1)
                {
                    // Counters and offices store the count and the projected rate computed in
                    // updateSetRequest.
                    gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter = setNum;
                    gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage = newUsageRate;
                }
                else if (gl.SelectedFacility == 2)
                {
                    gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office = setNum;
                    gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage = newUsageRate;
                }
                else if (gl.SelectedFacility == 3)
                {
                    // Added tanks deduct the credit amount sent back in field 0, not the locally
                    // shown figure, then refresh the money display.
                    if (setNum > gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank)
                    {
                        int creditFacility = int.Parse(splitData[0]);
                        gl.Credit -= creditFacility;
                        gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank = setNum;
                        UpdateMoneyView();
                    }
                    else
                    {
                        gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank = setNum;
                    }

                    // The tank total is recounted after the new count is stored.
                    countFuelTank();

                }
                
                // Then the airport view totals and the tank camera objects are refreshed, and the
                // screen destroys itself directly instead of through Close, so
                // PlaySound_ClosingPage and the camera reset in Close do not run.
                showMessageBox(1, 26);
                
                if (gl.IsAirportView)
                {
                    _AirportUIManager.updateTotalView();

                    if (gl.SelectedFacility == 3)
                    {
                        _AirportUIManager._AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>().setBusinessObject();
                    }
                }

                // g.make_route_vc is refreshed only when it is set.
                if (g.make_route_vc != null)
                {
                    g.make_route_vc.UpdateView();
                }

                gl.IsAirportSubView = false;
                Destroy(gameObject);
            }
            else
            {
                showNetworkErrorMessage(content, false);
            }
        }
    }
}
