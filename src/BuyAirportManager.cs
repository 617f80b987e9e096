/*
 * Shows the purchase screen for the airport picked by gl.SelectedCityforAirport and
 * gl.SelectedAirportforAirport, and buys it through two server calls. Start fills the image and
 * labels, then asks airport/get_airport_info.php for the price. That reply sets buyCash and
 * buyCredit, and updateView then decides whether the buy button is usable. BuyAirport checks both
 * balances and shows a confirmation, whose yes-handler sends airport/buy_airport.php. The buy
 * reply updates the gl balances and the AirportInfo entry, refreshes the AirportUIManager found in
 * Start, and closes the screen.
 */
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

public class BuyAirportManager : NetworkObject
{
    private AirportUIManager _AirportUIManager;

    /// <summary>
    /// Request tags passed to RequestToServer and handed back as request_idx, so ResponseFromServer
    /// can tell the two replies apart.
    /// </summary>
    private enum REQUEST
    {
        GET_AIRPORT_INFO,
        BUY_AIRPORT
    }

    public Text textTitle;
    public Image imageAirport;
    public Text textCostText;
    public Text textCash;
    public Text textCredit;
    public Button buttonBuy;

    /// <summary>
    /// Price in cash and credit, read from the info reply; both stay 0 until that reply arrives.
    /// </summary>
    private int buyCash;
    private int buyCredit;

    void Start()
    {
        _AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();
                
        // The sprite name uses the next level, e.g. level 2 loads Sprite/Airport/airport_up3.
        imageAirport.GetComponent<Image>().sprite = Resources.Load<Sprite>(
            "Sprite/Airport/airport_up" + (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level + 1)
        );

        // Prices stay blank until the info reply fills them through updateView.
        textCash.text = string.Empty;
        textCredit.text = string.Empty;

        updateText();

        // Fields are joined with the "` " separator that replies are also split on; the third
        // field is a fixed 0.
        string parameter = gl.SelectedCityforAirport + "` " + gl.SelectedAirportforAirport + "` 0` " + gl.UserID + "` " + gl.Passwd;
        RequestToServer("airport/get_airport_info.php", parameter, (int)REQUEST.GET_AIRPORT_INFO, 1);
    }
    
    private void updateView()
    {
        textCash.text = Currency.currency(buyCash) + "K";
        textCredit.text = buyCredit + "";

        // Buying is offered only when both balances cover the price; otherwise the button is
        // disabled and greyed.
        if (gl.CompanyCash >= buyCash && gl.Credit >= buyCredit)
        {
            buttonBuy.interactable = true;
            buttonBuy.image.color = Color.white;
        }
        else
        {
            buttonBuy.interactable = false;
            buttonBuy.image.color = Color.gray;
        }
    }

    public void updateText()
    {
        if (gl == null)
            return;

        // Labels come from the buyairport_ table for gl.Language, so calling this again after a
        // language change relabels the screen.
        Lang lang = new Lang("language", "buyairport_" + gl.Language);

        textTitle.text = lang.getString("title");
        textCostText.text = lang.getString("cost");

        buttonBuy.transform.Find("Text").GetComponent<Text>().text = lang.getString("buy");
    }

    /// <summary>
    /// Cash is checked before credit, so a player short of both sees message 44. Message 58 leads
    /// to LoadInAppVC through closeMessageYes, and 124 is the confirmation that sends the purchase.
    /// </summary>
    public void BuyAirport()
    {
        if (gl.CompanyCash < buyCash)
        {
            showMessageBox(2, 44);
        }
        else if (gl.Credit < buyCredit)
        {
            showMessageBox(3, 58);
        }
        else
        {
            showMessageBox(3, 124, gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name, false);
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

        // Only the confirmation from BuyAirport (124) sends the purchase; the request is prefixed
        // with a fresh Global.GetRequestID().
        if (message_index == 58)
        {
            LoadInAppVC();
        }
        else if (message_index == 124)
        {
            string parameter = Global.GetRequestID() + "` " + gl.SelectedCityforAirport + "` " + gl.SelectedAirportforAirport + "` " + gl.UserID + "` " + gl.Passwd;
            RequestToServer("airport/buy_airport.php", parameter, (int)REQUEST.BUY_AIRPORT, 1);
        }
    }

    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.GET_AIRPORT_INFO)
        {
            string[] splitData = System.Text.RegularExpressions.Regex.Split(content, "` ");

            // The status token is the last field; on success field 0 is the cash price and field 3
            // the credit price, e.g. "500` a` b` 20` get_airport_info_ok" gives 500 and 20.
            if (splitData[splitData.Length - 1].Equals("get_airport_info_ok"))
            {
                buyCash = int.Parse(splitData[0]);
                buyCredit = int.Parse(splitData[3]);

                updateView();
            }
            else
            {
                showNetworkErrorMessage(content, false);
            }
        }
        else if (request_idx == (int)REQUEST.BUY_AIRPORT)
        {
            string[] splitData = System.Text.RegularExpressions.Regex.Split(content, "` ");

            // Success requires the whole reply to be buy_airport_ok, while the holding case is
            // read from the last field.
            if (content.Equals("buy_airport_ok"))
            {
                // Balances are reduced locally by the shown price, then the airport is marked as
                // the player's and each next cost is reset to its current cost.
                gl.CompanyCash -= buyCash;
                gl.Credit -= buyCredit;

                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].own = gl.UserIDNum[0];
                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owner = gl.CompanyName[0];

                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_cost_next
                    = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_cost;

                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_cost_next
                    = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_cost;

                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_cost_next
                    = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_cost;

                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_cost_next
                    = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_cost;

                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse_cost_next
                    = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse_cost;
                
                // Money and airport totals are refreshed before Close destroys this object.
                UpdateMoneyView();

                _AirportUIManager.updateTotalView();
                
                Close();
            }
            else if (splitData[splitData.Length - 1].Equals("holding_by_user"))
            {
                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].own = int.Parse(splitData[0]);
                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owner = splitData[1];

                showMessageBox(2, 190);

                _AirportUIManager.updateTotalView();

                Close();
            }
            else
            {
                showNetworkErrorMessage(content, true);
            }
        }
    }
}
