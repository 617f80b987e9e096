/*
 * Runs the bid panel for one company in the list held by g.mna_vc, using its selected_company_idx
 * for every lookup. Start registers the panel in g.mna_bidding_vc, restores any existing bid
 * price, and fills text and view. The input field feeds updateSetPrice for a formatted preview and
 * updatePrice to commit set_bid_price, which decides which of the bid, change and cancel buttons
 * show and whether they are enabled. Placing or cancelling a bid goes through a confirmation and
 * is sent from closeMessageYes, while a change is sent at once. ResponseFromServer then updates
 * gl.CompanyBid, redraws the panel and refreshes the list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using Etc.Classes.Lang;

public class MnABiddingVC : NetworkObject
{
    public Text textTitle;

    public Image imageLogo;
    public Text textCompanyName;
    public Text textBidTime;
    public Text textPlane;
    public Text textRoute;
    public Text textPassenger;
    public Text textCargo;
    public Text textProfit;
    public Text textCompanyValue;

    public Text textBidderText;
    public Text textBidder;
    public Text textSetBidPriceText;
    public InputField inputFieldBidPrice;
    public Text textSetPrice;
    public Text textInputBidPriceText;
    public Text textMessage;

    public Button buttonBidding;
    public Text textButtonBidding;
    public Button buttonBidCancel;
    public Text textButtonBidCancel;
    public Button buttonBidChange;
    public Text textButtonBidChange;

    /// <summary>
    /// The last committed bid amount, where 0 means nothing was entered or the value was not
    /// positive. It is compared against the company's min_bid_price, the current bid price and
    /// CompanyCash.
    /// </summary>
    long set_bid_price;

    /// <summary>
    /// Request codes passed to RequestToServer and handed back as request_idx in
    /// ResponseFromServer.
    /// </summary>
    enum REQUEST
    {
        BIDDING = 0,
        BID_CANCEL,
        BID_CHANGE,
    };

    Lang lang;

    int request_type;

    private void Start()
    {
        // Registers this panel globally so other code can reach it through g.
        g.mna_bidding_vc = this;

        lang = new Lang("language", "mna_bidding_" + gl.Language);
        
        // A CompanyBid.idx above 0 marks an existing bid, so its price is committed and prefilled
        // into the field.
        if (g.gl.CompanyBid.idx > 0)
        {
            set_bid_price = g.gl.CompanyBid.bid_price;
            inputFieldBidPrice.text = set_bid_price.ToString();
        }
        else
            set_bid_price = 0;

        updateText();
        updateView();
    }

    public void updateText()
    {
        textTitle.text = lang.getString("mna_bidding");
        textBidderText.text = lang.getString("bidder");
        textSetBidPriceText.text = lang.getString("set_bid_price");
        textInputBidPriceText.text = lang.getString("input_field_msg");
        textButtonBidding.text = lang.getString("bidding");
        textButtonBidCancel.text = lang.getString("bid_cancel");
        textButtonBidChange.text = lang.getString("bid_change");
    }

    public void updateView()
    {
        imageLogo.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_" + g.mna_vc.mna_company[g.mna_vc.selected_company_idx].logo_idx);
        textCompanyName.text = g.mna_vc.mna_company[g.mna_vc.selected_company_idx].company_name;
        textPlane.text = Currency.currency(g.mna_vc.mna_company[g.mna_vc.selected_company_idx].passenger_plane_num) + " / " + Currency.currency(g.mna_vc.mna_company[g.mna_vc.selected_company_idx].cargo_plane_num);
        textRoute.text = Currency.currency(g.mna_vc.mna_company[g.mna_vc.selected_company_idx].passenger_route_num) + " / " + Currency.currency(g.mna_vc.mna_company[g.mna_vc.selected_company_idx].cargo_route_num);
        textPassenger.text = Currency.currency(g.mna_vc.mna_company[g.mna_vc.selected_company_idx].passenger_num);
        textCargo.text = Currency.currency(g.mna_vc.mna_company[g.mna_vc.selected_company_idx].cargo_ton);
        textProfit.text = "$" + Currency.currency(g.mna_vc.mna_company[g.mna_vc.selected_company_idx].profit);
        textCompanyValue.text = Currency.currencyLDollor(g.mna_vc.mna_company[g.mna_vc.selected_company_idx].company_value);
        // Remaining turns are bid_end_turn minus the current turn; for example, 12 - 9 shows 3
        // through the bid_time format.
        textBidTime.text = string.Format(lang.getString("bid_time"), g.mna_vc.mna_company[g.mna_vc.selected_company_idx].bid_end_turn - g.gl.TurnNum);
        textBidder.text = string.Empty + g.mna_vc.mna_company[g.mna_vc.selected_company_idx].bidder;

        // Three states follow: no active bid, an active bid on this company, or an active bid on
        // another company.
        if (g.gl.CompanyBid.idx <= 0)
        {
            // An uncommitted amount leaves the field empty rather than showing 0.
            if (set_bid_price == 0)
                inputFieldBidPrice.text = string.Empty;
            textMessage.text = lang.getString("bid_rule");
            buttonBidding.gameObject.SetActive(true);
            buttonBidCancel.gameObject.SetActive(false);
            buttonBidChange.gameObject.SetActive(false);

            // Bidding is enabled only once the committed price reaches the minimum; with a minimum
            // of 5000, an entry of 4000 stays disabled.
            if (set_bid_price < g.mna_vc.mna_company[g.mna_vc.selected_company_idx].min_bid_price)
                SetGui.SetButtonDisable(buttonBidding);
            else
                SetGui.SetButtonEnable(buttonBidding);
        }
        else
        {
            if (g.gl.CompanyBid.company_id == g.mna_vc.mna_company[g.mna_vc.selected_company_idx].company_idx)
            {
                textMessage.text = lang.getString("bid_rule");
                buttonBidding.gameObject.SetActive(false);
                buttonBidCancel.gameObject.SetActive(true);
                buttonBidChange.gameObject.SetActive(true);

                // A change also needs an amount different from the current bid, so entering the
                // same price again leaves the button disabled.
                if (set_bid_price < g.mna_vc.mna_company[g.mna_vc.selected_company_idx].min_bid_price || set_bid_price == g.gl.CompanyBid.bid_price)
                    SetGui.SetButtonDisable(buttonBidChange);
                else
                    SetGui.SetButtonEnable(buttonBidChange);
            }
            else
            {
                // With a bid on another company, the field is cleared and disabled, and the cancel
                // button is moved to the horizontal centre and relabelled as close; OnBidCancel
                // then only closes the panel.
                inputFieldBidPrice.text = string.Empty;
                inputFieldBidPrice.enabled = false;
                textInputBidPriceText.text = string.Empty;
                textMessage.text = lang.getString("bid_rule_2");
                buttonBidding.gameObject.SetActive(false);
                buttonBidCancel.gameObject.SetActive(true);
                buttonBidChange.gameObject.SetActive(false);

                buttonBidCancel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, buttonBidCancel.GetComponent<RectTransform>().anchoredPosition.y);
                textButtonBidCancel.text = lang.getString("close");
            }
        }
    }

    public void updateTimer()
    {
        // Closes the panel once the bidding period has run out; otherwise it refreshes the
        // remaining-turns text.
        if (g.mna_vc.mna_company[g.mna_vc.selected_company_idx].bid_end_turn - g.gl.TurnNum <= 0)
            Destroy(gameObject);
        else
            textBidTime.text = string.Format(lang.getString("bid_time"), g.mna_vc.mna_company[g.mna_vc.selected_company_idx].bid_end_turn - g.gl.TurnNum);
    }

    public void updateSetPrice()
    {
		// Preview only: this formats the typed value without touching set_bid_price, so the
		// buttons do not change until updatePrice runs.
		if (inputFieldBidPrice.text != null && inputFieldBidPrice.text != string.Empty)
		{
			long bid_price = long.Parse(inputFieldBidPrice.text);

			if (bid_price > 0)
				textSetPrice.text = Currency.currencyLDollor(bid_price);
			else
				textSetPrice.text = string.Empty;
		}
		else
			textSetPrice.text = string.Empty;	
    }

    public void updatePrice()
    {
		if (inputFieldBidPrice.text != null && inputFieldBidPrice.text != string.Empty)
		{
			long bid_price = long.Parse(inputFieldBidPrice.text);

			// Zero and negative values commit as 0.
			if (bid_price > 0)
				set_bid_price = bid_price;
			else
				set_bid_price = 0;
		}
		else
			set_bid_price = 0;
        
        // An amount above the company's cash is still committed but shows message 44; OnBidding
        // and OnBidChange check cash again before acting.
        if (set_bid_price > g.gl.CompanyCash)
            showMessageBox(2, 44);
        
        updateView();
    }

    public void OnBidding()
    {
        // Message 221 is a confirmation, and answering yes sends the bid from closeMessageYes.
        if (set_bid_price <= g.gl.CompanyCash)
            showMessageBox(3, 221);
        else
            showMessageBox(2, 44);
    }

    public void OnBidCancel()
    {
        // When the active bid is on another company, this button acts as close; otherwise
        // cancelling goes through confirmation 222.
        if (g.gl.CompanyBid.company_id != g.mna_vc.mna_company[g.mna_vc.selected_company_idx].company_idx && g.gl.CompanyBid.idx > 0)
            OnClose();
        else
            showMessageBox(3, 222);
    }

    public void OnBidChange()
    {
        if (set_bid_price <= g.gl.CompanyCash)
        {
            // Fields are joined with a backquote and a space, the same separator the bidding
            // response is split on. A change is sent with no confirmation step.
            string param = string.Format("{0}` {1}` {2}` {3}` {4}", Global.GetRequestID(), g.mna_vc.mna_company[g.mna_vc.selected_company_idx].company_idx, set_bid_price, gl.UserID, gl.Passwd);
            RequestToServer("mna/change_bid_price.php", param, (int)REQUEST.BID_CHANGE, 1);
        }
        else
            showMessageBox(2, 44);
    }

    protected override void closeMessageYes(int message_index)
	{
		// Base handling runs first, and only messages 221 and 222 start requests here.
		base.closeMessageYes(message_index);

		if (message_index == 221)
        {
            string param = string.Format("{0}` {1}` {2}` {3}` {4}", Global.GetRequestID(), g.mna_vc.mna_company[g.mna_vc.selected_company_idx].company_idx, set_bid_price, gl.UserID, gl.Passwd);
            RequestToServer("mna/bid_company.php", param, (int)REQUEST.BIDDING, 1);
        }
        else if (message_index == 222)
        {
            // The cancel request carries no price, so it has one field fewer than the bid request.
            string param = string.Format("{0}` {1}` {2}` {3}", Global.GetRequestID(), g.mna_vc.mna_company[g.mna_vc.selected_company_idx].company_idx, gl.UserID, gl.Passwd);
            RequestToServer("mna/cancel_bid.php", param, (int)REQUEST.BID_CANCEL, 1);
        }
	}

    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.BIDDING)
        {
            int idx = 0;
            string[] data = Regex.Split(content, "` ");

            // Success is judged by the last field. The first field becomes the new bid's idx,
            // which makes CompanyBid.idx positive and switches updateView to the change/cancel
            // state.
            if (data[data.Length - 1].Equals("bid_company_ok"))
            {
                gl.CompanyBid.idx = int.Parse(data[idx++]);
                gl.CompanyBid.company_id = g.mna_vc.mna_company[g.mna_vc.selected_company_idx].company_idx;
                gl.CompanyBid.bid_price = set_bid_price;

                updateView();

                // The list is refreshed so its rows pick up the bid marker for this company.
                if (g.mna_vc != null)
                    g.mna_vc.scrollView.UpdateScrollView();
            }
            else
                showNetworkErrorMessage(content, false);
        }
        else if (request_idx == (int)REQUEST.BID_CHANGE)
        {
            if (content.Equals("change_bid_price_ok"))
            {
                gl.CompanyBid.bid_price = set_bid_price;
                updateView();

                if (g.mna_vc != null)
                    g.mna_vc.scrollView.UpdateScrollView();
            }
            else
                showNetworkErrorMessage(content, false);
        }
        else if (request_idx == (int)REQUEST.BID_CANCEL)
        {
            if (content.Equals("cancel_bid_ok"))
            {
                // Setting idx and company_id back to 0 returns gl.CompanyBid to the no-bid state,
                // which the list shows after its refresh.
                gl.CompanyBid.idx = 0;
                gl.CompanyBid.company_id = 0;
                
                if (g.mna_vc != null)
                    g.mna_vc.scrollView.UpdateScrollView();

                Destroy(gameObject);
            }
            else
                showNetworkErrorMessage(content, false);
        }
    }

    public void OnClose()
    {
        gl.PlaySound_ClosingPage();

        Destroy(gameObject);
    }
}
