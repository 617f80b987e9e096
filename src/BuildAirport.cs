/*
 * Runs a build-airport screen for the city and airport slot held in gl. The screen fills its
 * labels and inputs from gl, checks the code and name when editing ends, and gates the build
 * button through ordered checks. A build ends in a confirmation dialog. A "yes" on that dialog
 * sends a backtick-separated request to the server. On a success reply, the screen charges cash
 * and credit, writes the new airport into gl.AirportInfo, refreshes the other views and closes
 * itself.
 */
using System;
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using DG.Tweening;

public class BuildAirport : NetworkObject
{

    public InputField airport_name;
    public InputField airport_code;
    public Button button_airport_build;
    public Text airport_build_time;
    public Text airport_build_cost;
    public Text airport_build_credit;
    public Image imageFlag;
    public Text airport_build_area;
    public Text[] language_label;

    private enum REQUEST
    {
        BUILD_AIRPORT = 0
    }


    // Use this for initialization
    void Start()
    {
        // Without gl, the labels and inputs keep their editor values.
        if (gl == null)
            return;

        UpdateView();
        UpdateText();

    }

    void UpdateView()
    {
        int selected_city = gl.SelectedCityforAirport;
        airport_build_cost.text = string.Format("{0}K", Currency.currency(gl.AirportBuildCost));
        airport_build_credit.text = string.Format("X {0}", gl.AirportBuildCreditUse);
        airport_build_area.text = string.Format("{0}, {1}", gl.City[selected_city].name, gl.CountryName[gl.City[selected_city].country]);
        imageFlag.sprite = g.gl.createNationalFlagSprite(selected_city);

        // Name and code are prefilled only for airport slot 0; other slots start with whatever the
        // inputs already hold.
        if (gl.SelectedAirportforAirport == 0)
        {
            airport_name.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name;
            airport_code.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].code;
        }
    }

    void UpdateText()
    {
        // Reads seven strings, so language_label needs at least indices 0–6.
        Lang lang = new Lang("language", "buildairport_" + "" + gl.Language);
        language_label[0].text = lang.getString("title");
        language_label[1].text = string.Format("{0} turn", gl.AirportBuildTurn);
        language_label[2].text = lang.getString("name");
        language_label[3].text = lang.getString("code");
        language_label[4].text = lang.getString("build");
        language_label[5].text = lang.getString("char1");
        language_label[6].text = lang.getString("char2");
        lang = null;
    }

    public void CodeFieldEditingDidEnd()
    {
        // Uppercasing first lets lower-case input pass the check, so "ab1" becomes "AB1". A
        // rejected code is cleared rather than trimmed.
        this.airport_code.text = this.airport_code.text.ToUpper();

        if (!checkValidCode(airport_code.text))
        {
            airport_code.text = string.Empty;
            showMessageBox(2, 106);
        }
    }

    public void NameFieldEditingDidEnd()
    {
        if (!checkValidName(airport_name.text))
        {
            airport_name.text = string.Empty;
            showMessageBox(2, 107);
        }
    }

    /// <summary>
    /// Returns true when every character is A–Z or 0–9; an empty string also returns true. Length
    /// is not checked here but in OnTouchBuild.
    /// </summary>
    bool checkValidCode(string str)
    {
        string validCode = "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890";

        string code = str;

        int validCodeLength = validCode.Length;
        int codeLength = code.Length;

        int same_count = 0;

        for (int s = 0; s < codeLength; s++)
        {
            for (int e = 0; e < validCodeLength; e++)
            {

                if (code[s] == validCode[e])
                {
                    same_count++;
                }

            }
            // A count of zero means this character matched nothing in the allowed set.
            if (same_count == 0)
            {
                return false;
            }
            same_count = 0;
        }

        return true;
    }

    bool checkValidName(string str)
    {
        // The backtick is the field separator in the build request, so a name containing it would
        // shift the server's fields.
        string invalidCode = "`";

        string code = str;

        for (int s = 0; s < code.Length; s++)
        {
            for (int e = 0; e < invalidCode.Length; e++)
            {

                if (code[s] == invalidCode[e])
                {
                    return false;
                }

            }
        }

        return true;
    }

    public void OnTouchBack()
    {
        if (gl != null)
            gl.PlaySound_ClosingPage();

        Destroy(this.gameObject);
    }


    /// <summary>
    /// The checks run in order and only the first failure is shown. A nonzero AirportBuildEndTurn
    /// means an earlier success already set a pending build.
    /// </summary>
    public void OnTouchBuild()
    {
        if (gl.AirportBuildEndTurn != 0)
        {
            showMessageBox(2, 112);
        }
        else if (gl.CompanyCash < gl.AirportBuildCost)
        {
            showMessageBox(2, 44);
        }
        else if (gl.Credit < gl.AirportBuildCreditUse)
        {
            showMessageBox(3, 58);
        }
        else if (airport_code.text.Length != 3 || airport_name.text.Length < 4)
        {
            showMessageBox(2, 107);
        }
        else
        {
            // The confirmation passes the slot's stored name, not the text typed into the field.
            showMessageBox(3, 108, gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name, false);
        }
    }

    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);

        // Message 58 comes from the credit check and opens the in-app view; message 108 is the
        // build confirmation.
        if (message_index == 58)
        {
            LoadInAppVC();

            return;
        }
        else
        if (message_index == 108)
        {
            // Field order is request id, city, airport slot, name, code, user id, password.
            string arg = string.Format("{0}` {1}` {2}` {3}` {4}` {5}` {6}",
                 Global.GetRequestID(), gl.SelectedCityforAirport, gl.SelectedAirportforAirport, this.airport_name.text, this.airport_code.text, gl.UserID, gl.Passwd);

            RequestToServer("airport/build_airport.php", arg, (int)REQUEST.BUILD_AIRPORT, 1);

            return;
        }
    }

    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.BUILD_AIRPORT)
        {
            string[] buff;

            // On success the last token is "build_airport_ok" and the first is the build end turn;
            // Int32.Parse throws if that token is not numeric.
            buff = Regex.Split(content, "` ");

            if (buff[buff.Length - 1].Equals("build_airport_ok"))
            {
                gl.AirportBuildEndTurn = Int32.Parse(buff[0]);

                gl.CompanyCash -= gl.AirportBuildCost;
                gl.Credit -= gl.AirportBuildCreditUse;

                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].own = gl.UserIDNum[0];
                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level = -2;
                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owner = gl.CompanyName[0];
                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name = this.airport_name.text;
                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].code = this.airport_code.text;
                // Records where the pending build is, alongside the end turn set above.
                gl.AirportBuildCityIdx = gl.SelectedCityforAirport;
                gl.AirportBuildAirportIdx = gl.SelectedAirportforAirport;

                UpdateMoneyView();
                showDelayMessageBox(1, 109, null, false);
              
                SceneLoader.Pmgr.UpdateCityInfo(gl.SelectedCityforAirport);

                // Disabling the button stops a second request during the 0.5 s before Destroy
                // runs.
                this.button_airport_build.enabled = false;

                if (g.game_main_vc != null)
                {
                    g.game_main_vc.updateAirportBuildDisplay();
                }

                Destroy(this.gameObject, 0.5f);
            }
            else
            if (content.Equals("existing_airport"))
            {
                showDelayMessageBox(2, 114, null, false);

            }
            else
            if (content.Equals("existing_airport_code"))
            {
                showDelayMessageBox(2, 189, null, false);            
            }
            else
            {
                // Any other reply goes to the generic network error display.
                showNetworkErrorMessage(content, true);
            }
        }
    }
}
