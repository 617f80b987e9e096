/*
 * Shows the next airport level for the selected airport, fetches its cost and slot count from the
 * server, and performs the upgrade once confirmed. Start draws the static labels and sends the
 * info request. Its reply fills upgradeCost and upgradeTotalSlot, which later drive the cash check
 * and the local update. A confirmed upgrade is sent to the server. On success, level, total slots,
 * runaway count and cash are updated locally, the airport scene is refreshed, and the panel
 * closes.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeAirportManager : NetworkObject
{
    private enum REQUEST { GET_AIRPORT_INFO, UPGRADE_AIRPORT };

    public Text textTitle;
    public Image imageAirport;
    public Text textUpgradeLevelText;
    public Text textUpgradeSlotText;
    public Text textUpgradeCostText;
    public Text textUpgradeLevel;
    public Text textUpgradeSlot;
    public Text textUpgradeCost;

    public Button buttonUpgrade;

    private int upgradeCost;
    private int upgradeTotalSlot;

    private void Start()
    {
        updateView();
        
        // The literal 1 sits between the airport index and the user id as its own field.
        string _msg = gl.SelectedCityforAirport.ToString() + "` " + gl.SelectedAirportforAirport.ToString() + "` 1` " + gl.UserID + "` " + gl.Passwd;
        RequestToServer("airport/get_airport_info.php", _msg, (int)REQUEST.GET_AIRPORT_INFO, 1);
    }

    private void updateView()
    {
        Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang("language", "upgradeairport_" + gl.Language.ToString());

        textTitle.text = lang.getString("title");
        // Image and level text use the stored level plus 2, e.g. a stored level of 1 shows 3 and
        // loads airport_up3.
        imageAirport.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Airport/airport_up" + (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level + 2));
        textUpgradeLevelText.text = lang.getString("level");
        textUpgradeLevel.text = (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level + 2).ToString();
        textUpgradeSlotText.text = lang.getString("totalslot");
        // Slot and cost stay blank until the info reply arrives.
        textUpgradeSlot.text = string.Empty;
        textUpgradeCostText.text = lang.getString("cost");
        textUpgradeCost.text = string.Empty;
        buttonUpgrade.transform.Find("Text").GetComponent<Text>().text = lang.getString("upgrade");
    }

    private void updateCost()
    {
        textUpgradeCost.text = Currency.currency(upgradeCost) + "K";

        // The button is enabled when cash equals or exceeds the cost, and greyed out otherwise.
        if (gl.CompanyCash >= upgradeCost)
        {
            buttonUpgrade.interactable = true;
            buttonUpgrade.image.color = Color.white;
        }
        else
        {
            buttonUpgrade.interactable = false;
            buttonUpgrade.image.color = Color.gray;
        }
    }

    public void UpgradeAirport()
    {
        
        // Rechecks cash because the button state was set when the cost arrived and cash may have
        // changed since.
        if (gl.CompanyCash < upgradeCost)
        {
            showMessageBox(2, 44);
        }
        else
        {
            showMessageBox(3, 115);
        }
    }

    public void Close()
    {
        gl.PlaySound_ClosingPage();

        gl.IsAirportSubView = false;

        Destroy(gameObject);
    }

    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);

        if (message_index == 115)
        {
            string _msg = Global.GetRequestID().ToString() + "` " + gl.SelectedCityforAirport.ToString() + "` " + gl.SelectedAirportforAirport.ToString() + "` " + gl.UserID + "` " + gl.Passwd;
            RequestToServer("airport/upgrade_airport.php", _msg, (int)REQUEST.UPGRADE_AIRPORT, 1);
        }
    }

    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.GET_AIRPORT_INFO)
        {
            // The reply is split on backtick-space; the last field must be the success token, the
            // first is the cost and the second is the total slot count.
            string[] _each = Regex.Split(content, "` ");

            if (string.Compare(_each[_each.Length - 1], "get_airport_info_ok") == 0)
            {
                upgradeCost = int.Parse(_each[0]);
                upgradeTotalSlot = int.Parse(_each[1]);
                textUpgradeSlot.text = Currency.currency(upgradeTotalSlot);
                updateCost();
            }
            else
            {
                showNetworkErrorMessage(content, false);
            }
        }
        else if (request_idx == (int)REQUEST.UPGRADE_AIRPORT)
        {
            if (string.Compare(content, "upgrade_airport_ok") == 0)
            {
                // Applies the slot count fetched earlier, so the info reply must have arrived
                // before an upgrade succeeds.
                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot = upgradeTotalSlot;
                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level++;
                // runaway_num follows the new level: 5 or more gives 3, 2 to 4 gives 2, anything
                // lower gives 1; e.g. going from 1 to 2 gives 2.
                if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level >= 5)
                {
                    gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].runaway_num = 3;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level >= 2)
                {
                    gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].runaway_num = 2;
                }
                else
                {
                    gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].runaway_num = 1;
                }
                gl.CompanyCash -= upgradeCost;
                UpdateMoneyView();


                // Refreshes totals and airport objects through the scene loader's manager, since
                // this class keeps no reference of its own.
                SceneLoader.AirportScene._AirportUIManager.updateTotalView();
                SceneLoader.AirportScene._AirportUIManager._AirportManager.updateAirportObject();
                Close();
            }
            else
            {
                showNetworkErrorMessage(content, false);
            }
        }
    }
}
