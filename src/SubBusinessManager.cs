/*
 * Shows one of three side businesses (hotel, limousine, travel agency) at the airport the player
 * has selected, and handles buying or selling it. setBusinessType picks the business and redraws
 * the panel from the player's airport and city data. The action button calls OnSetBusiness, which
 * records whether this is a sale and opens a confirmation box. Confirming sends a buy or sell
 * request to the server. On a success reply, ResponseFromServer updates ownership and company
 * cash, then refreshes this panel, the money display and the airport totals.
 */
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

public class SubBusinessManager : NetworkObject
{
    /// <summary>
    /// Request ids passed to RequestToServer and matched in ResponseFromServer to tell the two
    /// replies apart.
    /// </summary>
    private enum REQUEST { BUY_SUBBIZ, SELL_SUBBIZ };

    private AirportUIManager _AirportUIManager;

    public Text textTitle;

    public Image FrameBusiness;
    public Image imageFrameBusiness;
    public Image imageBusiness;
    public Text textBusiness;
    public Image iconBusinessCost;
    public Text textBusinessCostText;
    public Text textBusinessCost;

    public Button buttonBusiness;

    /// <summary>
    /// Index 0 is the not-owned look and index 1 the owned look, chosen by whether _set_business is
    /// above zero.
    /// </summary>
    public Sprite[] spriteFrame = new Sprite[2];
    public Sprite[] spriteState = new Sprite[2];
    /// <summary>
    /// Indexed directly by selected_sub_biz, so the business type value must fall within these
    /// three-element arrays.
    /// </summary>
    public Sprite[] spriteBusinessOn = new Sprite[3];
    public Sprite[] spriteBusinessOff = new Sprite[3];

    public Sprite spriteIconCash;
    public Sprite spriteIconArrowUp;
    public Sprite spriteIconBar;
    public Sprite spriteIconArrowDown;

    public Sprite spriteBuy;
    public Sprite spriteSell;

    /// <summary>
    /// Localized price label, cached by updateView so SelectItem can build the confirmation text
    /// without reloading the language table.
    /// </summary>
    private string text_price;

    /// <summary>
    /// Raw business type value compared against Global.SubBusinessType; any value other than Hotel
    /// or Limousine is drawn as the travel agency.
    /// </summary>
    private int selected_sub_biz;
    /// <summary>
    /// Latched by OnSetBusiness so that closeMessageYes and ResponseFromServer know whether the
    /// confirmed action was a sale.
    /// </summary>
    private bool sub_biz_sell;
    /// <summary>
    /// Ownership flag read from the selected airport; above zero means owned.
    /// </summary>
    private int _set_business;
    private int _business_price;

    private void Start()
    {
        // Returning here leaves _AirportUIManager unset and the panel undrawn, so later refreshes
        // after a server reply would need it assigned elsewhere.
        if (gl == null)
        {
            return;
        }

        _AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();

        updateView();
    }

    public void setBusinessType(int type)
    {
        selected_sub_biz = type;

        updateView();
    }

    private void updateView()
    {
        // The language table is rebuilt on every redraw, so text follows gl.Language at the moment
        // of the call.
        Lang lang = new Lang("language", "subbusiness_" + gl.Language.ToString());

        textTitle.text = lang.getString("title");

        text_price = lang.getString("price");

        int _profit;

        if (selected_sub_biz == (int)Global.SubBusinessType.Hotel)
        {
            textBusiness.text = lang.getString("hotel");
            _set_business = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].hotel;
            _business_price = gl.City[gl.SelectedCityforAirport].hotel_price;
            _profit = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].hotel_profit;
        }
        else if (selected_sub_biz == (int)Global.SubBusinessType.Limousine)
        {
            textBusiness.text = lang.getString("limousine");
            _set_business = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].limousine;
            _profit = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].limousine_profit;
            _business_price = gl.City[gl.SelectedCityforAirport].limousine_price;
        }
        else
        {
            textBusiness.text = lang.getString("travel");
            _set_business = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].travel_agency;
            _business_price = gl.City[gl.SelectedCityforAirport].travel_agency_price;
            _profit = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].travel_agency_profit;
        }

        // Owned businesses show profit plus a trend arrow and a sell button; others show the
        // purchase price and a buy button.
        if (_set_business > 0)
        {
            FrameBusiness.sprite = spriteFrame[1];
            imageFrameBusiness.sprite = spriteState[1];
            imageBusiness.sprite = spriteBusinessOn[selected_sub_biz];

            textBusinessCostText.text = lang.getString("profit");
            textBusinessCost.text = "$" + Currency.currency(_profit) + "K";

            // Places the arrow icon to the left of the right-hand profit text, using the text's
            // preferred width plus a 5-unit gap, so it moves with the length of the amount.
            iconBusinessCost.GetComponent<RectTransform>().anchoredPosition = new Vector2(-textBusinessCost.preferredWidth - 5, 0.0f);
            iconBusinessCost.gameObject.SetActive(true);

            // A positive profit gets an up arrow, a negative one a down arrow, and exactly zero a
            // flat bar.
            if (_profit > 0)
            {
                iconBusinessCost.sprite = spriteIconArrowUp;
            }
            else if (_profit < 0)
            {
                iconBusinessCost.sprite = spriteIconArrowDown;
            }
            else
            {
                iconBusinessCost.sprite = spriteIconBar;
            }

            buttonBusiness.image.sprite = spriteSell;
            buttonBusiness.transform.Find("Text").GetComponent<Text>().text = lang.getString("sell");
            buttonBusiness.transform.Find("Text").GetComponent<Text>().color = ImageColor._Gray;
        }
        else
        {
            FrameBusiness.sprite = spriteFrame[0];
            imageFrameBusiness.sprite = spriteState[0];
            imageBusiness.sprite = spriteBusinessOff[selected_sub_biz];

            iconBusinessCost.gameObject.SetActive(false);

            textBusinessCostText.text = lang.getString("buy_price");
            textBusinessCost.text = "$" + Currency.currency(_business_price) + "K";

            buttonBusiness.image.sprite = spriteBuy;
            buttonBusiness.transform.Find("Text").GetComponent<Text>().text = lang.getString("buy");
            buttonBusiness.transform.Find("Text").GetComponent<Text>().color = ImageColor._White;
        }
    }

    /// <summary>
    /// Decides buy or sell from the ownership state computed by the most recent updateView, so the
    /// view must be current before the button is pressed.
    /// </summary>
    public void OnSetBusiness()
    {
        if (_set_business > 0)
        {
            sub_biz_sell = true;
        }
        else
        {
            sub_biz_sell = false;
        }
        SelectItem();
    }

    private void SelectItem()
    {
        // Works from the cached price of the selected city rather than re-reading it from gl.City.
        int _price = _business_price;

        if (sub_biz_sell)
        {
            // A sale returns 90 percent of the price, truncated to an int, e.g. 1000 becomes 900;
            // ResponseFromServer credits cash with the same formula.
            _price = (int)(_price * 0.9f);
            string _message = string.Format("{0} ${1}K", text_price, Currency.currency(_price));
            showMessageBox(3, 105, _message, false);
        }
        else
        {
            // Cash exactly equal to the price still lets the purchase go ahead; only a strictly
            // higher price shows the refusal box.
            if (_price > gl.CompanyCash)
            {
                showMessageBox(2, 44);
            }
            else
            {
                string _message = string.Format("{0} ${1}K", text_price, Currency.currency(_price));
                showMessageBox(3, 30, _message, false);
            }
        }
    }

    public void Close()
    {
        gl.PlaySound_ClosingPage();

        gl.IsAirportSubView = false;

        if (gl.IsAirportView)
        {
            // The camera is reset only while the airport view is active, through the camera rig
            // two parents above the airport camera.
            _AirportUIManager._AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>().resetCameraPosition();
        }

        Destroy(gameObject);
    }


    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);

        // Fields are joined with a backtick-space separator in the order request id, city,
        // airport, business type, user id and password.
        string _msg = Global.GetRequestID().ToString() + "` " + gl.SelectedCityforAirport.ToString() + "` " + gl.SelectedAirportforAirport.ToString() + "` " + selected_sub_biz + "` " + gl.UserID + "` " + gl.Passwd;
        // The endpoint is chosen from sub_biz_sell as latched at button time, not from the current
        // ownership state.
        if (sub_biz_sell)
        {
            RequestToServer("airport/sell_subbiz.php", _msg, (int)REQUEST.SELL_SUBBIZ, 1);
        }
        else
        {
            RequestToServer("airport/buy_subbiz.php", _msg, (int)REQUEST.BUY_SUBBIZ, 1);
        }
    }

    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.BUY_SUBBIZ)
        {
            if (content.CompareTo("buy_ok") == 0)
            {
                showDelayMessageBox(1, 26, null, false);

                // The ownership flag is set at indices 0 to 2 of the selected city, not only at
                // the selected airport.
                for (int a = 0; a < 3; a++)
                {
                    if (selected_sub_biz == (int)Global.SubBusinessType.Hotel)
                    {
                        gl.UserAirport[gl.SelectedCityforAirport, a].hotel = 1;
                    }
                    else if (selected_sub_biz == (int)Global.SubBusinessType.Limousine)
                    {
                        gl.UserAirport[gl.SelectedCityforAirport, a].limousine = 1;
                    }
                    else if (selected_sub_biz == (int)Global.SubBusinessType.Travel)
                    {
                        gl.UserAirport[gl.SelectedCityforAirport, a].travel_agency = 1;
                    }
                }

                if (selected_sub_biz == (int)Global.SubBusinessType.Hotel)
                {
                    // Deducts the full city price read again from gl.City, not the value cached in
                    // _business_price.
                    gl.CompanyCash -= gl.City[gl.SelectedCityforAirport].hotel_price;
                }
                else if (selected_sub_biz == (int)Global.SubBusinessType.Limousine)
                {
                    gl.CompanyCash -= gl.City[gl.SelectedCityforAirport].limousine_price;
                }
                else if (selected_sub_biz == (int)Global.SubBusinessType.Travel)
                {
                    gl.CompanyCash -= gl.City[gl.SelectedCityforAirport].travel_agency_price;
                }

                // Redraw order matters: updateView flips the panel to its owned state before the
                // money and total views read the new cash.
                updateView();
                UpdateMoneyView();
                _AirportUIManager.updateTotalView();
            }
            else
            {
                showNetworkErrorMessage(content, false);
            }
        }
        else if (request_idx == (int)REQUEST.SELL_SUBBIZ)
        {
            if (content.CompareTo("sell_ok") == 0)
            {
                showDelayMessageBox(1, 26, null, false);

                // Clears the flag at indices 0 to 2 of the selected city, mirroring the purchase
                // branch.
                for (int a = 0; a < 3; a++)
                {
                    if (selected_sub_biz == (int)Global.SubBusinessType.Hotel)
                    {
                        gl.UserAirport[gl.SelectedCityforAirport, a].hotel = 0;
                    }
                    else if (selected_sub_biz == (int)Global.SubBusinessType.Limousine)
                    {
                        gl.UserAirport[gl.SelectedCityforAirport, a].limousine = 0;
                    }
                    else if (selected_sub_biz == (int)Global.SubBusinessType.Travel)
                    {
                        gl.UserAirport[gl.SelectedCityforAirport, a].travel_agency = 0;
                    }
                }

                if (selected_sub_biz == (int)Global.SubBusinessType.Hotel)
                {
                    // Credits 90 percent of the city price, truncated, matching the amount shown
                    // in the sell confirmation.
                    gl.CompanyCash += (int)(gl.City[gl.SelectedCityforAirport].hotel_price * 0.9f);
                }
                else if (selected_sub_biz == (int)Global.SubBusinessType.Limousine)
                {
                    gl.CompanyCash += (int)(gl.City[gl.SelectedCityforAirport].limousine_price * 0.9f);
                }
                else if (selected_sub_biz == (int)Global.SubBusinessType.Travel)
                {
                    gl.CompanyCash += (int)(gl.City[gl.SelectedCityforAirport].travel_agency_price * 0.9f);

                }

                
                updateView();
                UpdateMoneyView();
                _AirportUIManager.updateTotalView();
            }
            else
            {
                showNetworkErrorMessage(content, false);
            }
        }
    }
}
