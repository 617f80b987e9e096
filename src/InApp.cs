/*
 * Runs the store screen: four tabs for buying credit packs through the platform store, exchanging
 * credits for cash, buying promotion cards with credits, and a page with Gold and Platinum lock
 * images. Start fills the localized texts, disables the buy buttons, adds AndroidInApp to this
 * GameObject and requests the account figures. ResponseFromServer parses those figures into fields
 * that updateView draws. A credit purchase runs OnBuyCredit, the plugin's SendMessage callback,
 * saveTryToBuy, verifyReceipt and a fresh getCashCreditInfo. The connecting overlay stays open and
 * the buy buttons stay off until a final result or failure.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Text.RegularExpressions;
using InAppPlugin.Android;

/// <summary>
/// Extends NetworkObject, whose RequestToServer replies come back through the ResponseFromServer
/// and ResponseErrorFromServer overrides, keyed by the REQUEST value passed with each call.
/// </summary>
public class InApp : NetworkObject {

    #region // variable for GUI
    public Text textTitle;
    public GameObject[] frameInApp;
    public Image[] imageTap;
    public Text[] textTap;
    public Sprite[] spriteTapOn;
    public Sprite[] spriteTapOff;
    public Text[] textCost;
    public Text[] textCredit;
    public Text[] textBonusCredit;
    public Text[] textCostText;
    public Button[] buttonBuys;
    public Text textBonusCreditDescription;
    public RectTransform rectTrBonusCreditIcon;
    public GameObject bonusCreditDescription;
    public GameObject bonusCredits;
    public Button buttonMinus;
    public Button buttonPlus;
    public Button buttonExchange;
    public Text textExchangeDescription;
    public Text textExchangeCreditText;
    public Text textExchangeCashText;
    public Text textExchangeButton;
    public Text textExchangeCredit;
    public Text textExchangeCash;
    public Text textExchangeableCredit;
    public Text textExchangeableCreditValue;
    public Text textExchangeRate;
    public Text textExchangeRateValue;
    public Button buttonMinusCard;
    public Button buttonPlusCard;
    public Button buttonBuyCard;
    public Text textBuyCard;
    public Text textOneCardCredit;
    public Text textOneCardCreditValue;
    public Text textOwnedCard;
    public Text textBuyingCard;
    public Text textBuyingCardValue;
    public Text textTotalCardCredit;
    public Text textTotalCardCreditValue;
    public Text textInAppInChannelText;
    public Text textInAppInChannel;
    public Text textInAppSumText;
    public Text textInAppSum;
    public Text textGoldRequirement;
    public Text textGoldBenefit;
    public Text textPlatinumRequirement;
    public Text textPlatinumBenefit;
    public Image imageGoldLock;
    public Image imagePlatinumLock;
    #endregion

    #region // variable for credit purchase
    /// <summary>
    /// Holding the overlay here lets loadLocalConnectingVC avoid stacking a second copy and lets
    /// closeLocalConnectingVC destroy it.
    /// </summary>
    private GameObject local_connecting_vc;

    /// <summary>
    /// Credits in each of the five purchasable packs, indexed like textCost, textCredit and the
    /// item passed to OnBuyCredit.
    /// </summary>
    private int[] credit_num;
    /// <summary>
    /// Credits chosen for exchange; it only moves in steps of two from zero, so it stays even.
    /// </summary>
    private int credit_use;

    private int exchanged_creidt;
    private int max_exchange_credit;
    private int cash_per_credit;

    private int bonus_credit_percent;

    /// <summary>
    /// Counts verification retries; saveTryToBuy resets it and the retry stops at three, so one
    /// purchase gets at most four verifyReceipt calls.
    /// </summary>
    private int verify_cnt;

    /// <summary>
    /// Pack index of the purchase in progress, sent to the server by saveTryToBuy.
    /// </summary>
    private int chk_iap_idx;
    private string receipt;

    private int in_app_sum;
    private int in_app_in_channel;

    /// <summary>
    /// The three parts of the Android purchase result, kept from OnPurchased_Android so
    /// verifyReceipt can send them again on each retry.
    /// </summary>
    private string signature;
    private string signed_data;
    private string payload;
    #endregion

    #region // variable for store card
    /// <summary>
    /// Credit cost of one promotion card, used both for the total shown and for the amount deducted
    /// after a successful buy.
    /// </summary>
    private int one_card_credit = 10;
    private int buying_card;
    private int total_card_credit;
    #endregion

    #region // variable for Button Repeat
    private bool btn_repeating;
    private float btn_repeat_inteval;
    private int btn_repeat_type;
    #endregion

    private Etc.Classes.Lang.Lang lang;
    /// <summary>
    /// Request codes passed to RequestToServer and matched in the response handlers to tell replies
    /// apart.
    /// </summary>
    private enum REQUEST {
        GET_CASH_CREDIT_INFO = 0,
        SAVE_TRY_TO_BUY,
        VERIFY_RECEIPT,
        EXCHANGE_CREDIT,
        BUY_PROMOTION_CARD,
    }
    private const int item_num = 5;
	/// <summary>
	/// Cap on owned plus selected cards; OnPlusCard and updateView both compare against it.
	/// </summary>
	private const int Max_Promotion_Card = 4;

	#region // awake & init

	protected override void Awake() {
        base.Awake();
		// iOSInApp.GetInstance finds this object by this name with GameObject.Find and attaches
		// itself here.
		gameObject.name = "InAppVC";
	}

	void Start() {
        credit_use = 0;
        buying_card = 0;
        credit_num = new int[item_num];
        credit_num[0] = 150;
        credit_num[1] = 330;
        credit_num[2] = 750;
        credit_num[3] = 2100;
        credit_num[4] = 4800;

        lang = new Etc.Classes.Lang.Lang("language", "inapp_" + gl.Language.ToString());
        
        textTitle.text = lang.getString("store");

        textTap[0].text = lang.getString("inapp_purchase");
        textTap[1].text = lang.getString("program");
        textTap[2].text = lang.getString("exchange_credit");
        textTap[3].text = lang.getString("promotion_card");

		textGoldRequirement.text = lang.getString ("gold_requirement");
		textGoldBenefit.text = lang.getString ("gold_benefit");
		textPlatinumRequirement.text = lang.getString ("platinum_requirement");
		textPlatinumBenefit.text = lang.getString ("platinum_benefit");

        textExchangeDescription.text = lang.getString ("exchange_credit_description");
        textExchangeCreditText.text = lang.getString ("exchange_credit_num");
        textExchangeCashText.text = lang.getString ("exchange_cash");
        textExchangeableCredit.text = lang.getString ("exchangeable_credit");
        textExchangeRate.text = lang.getString ("exchange_rate");
        textExchangeButton.text = lang.getString ("exchange");

        textInAppInChannelText.text = lang.getString ("inapp_in_channel");
        textInAppSumText.text = lang.getString ("inapp_sum");

        textOneCardCredit.text = lang.getString ("one_card_credit");
        textBuyingCard.text = lang.getString ("buying_card");
        textTotalCardCredit.text = lang.getString ("total_credit");
        textBuyCard.text = lang.getString ("buy");

        for(int i = 0; i < textCostText.Length; i++) {
			textCostText[i].text = lang.getString("cost");
		}
		for(int i = 0; i < textCost.Length; i++) {
			textCost[i].text = string.Empty;
		}

        // Buy buttons stay disabled until updatePrice receives the store prices;
        // enableBuyButton(false) also sets gl.IsInAppPurchase to true.
        updateView();
        enableBuyButton(false);
        OnTabFrame(0);

        loadLocalConnectingVC();

        // AndroidInApp's Start requests product info and starts its 40-second timer. Its callbacks
        // reach this component by SendMessage because both sit on the same GameObject.
        gameObject.AddComponent<AndroidInApp>();
        getCashCreditInfo(0);
	}
    #endregion

	#region // Update - check input
	/// <summary>
	/// Polls touches each frame to start and stop the hold-to-repeat on the exchange minus and plus
	/// buttons.
	/// </summary>
	void Update () {
        touchBegan();
        touchEnded();
    }
    #endregion

	#region // Destroy
	void OnDestroy() {
		// Clears the flag that enableBuyButton sets while buys are disabled, so it does not
		// outlive the screen.
		gl.IsInAppPurchase = false;
	}
    #endregion

    #region // Input -> touchBegan
    private void touchBegan() {
        if(Input.touchCount != 1) {
            return;
        }

        if(Input.GetTouch(0).phase != TouchPhase.Began) {
            return;
        }

        // The repeat starts only when a single touch begins while the EventSystem's selected
        // object is the minus or plus button; type 1 decreases and type 2 increases.
        if(buttonMinus.gameObject == UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject) {
            btn_repeat_type = 1;
            StartCoroutine("RepeatButton");
        }
        else if(buttonPlus.gameObject == UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject) {
            btn_repeat_type = 2;
            StartCoroutine("RepeatButton");
        }
    }
    #endregion

    #region // Input -> touchEnded
    private void touchEnded() {
        // A touch whose first finger ends stops the repeat started in touchBegan.
        if(Input.touchCount < 1) {
            return;
        }

        if(Input.GetTouch(0).phase != TouchPhase.Ended) {
            return;
        }

        repeatOff();
    }
    #endregion

    #region // Button Repeat
    /// <summary>
    /// Steps once right away, waits 0.5 s, then steps every 0.05 s until repeatOff. A one-second
    /// hold therefore gives about a dozen steps.
    /// </summary>
    private IEnumerator RepeatButton() {
        btn_repeating = true;
        btn_repeat_inteval = 0.5f;
        while(btn_repeating) {
            repeatMinusPlus();
            yield return new WaitForSeconds(btn_repeat_inteval);
            btn_repeat_inteval = 0.05f;
        }
    }

    private void repeatOff() {
        // The string overload is needed because StopCoroutine by name only stops coroutines that
        // were started by name.
        StopCoroutine("RepeatButton");
        btn_repeat_type = 0;
        btn_repeating = false;
    }

    private void repeatMinusPlus() {
        if(btn_repeat_type == 1) {
            minusCredit();
        }
        else if(btn_repeat_type == 2) {
            plusCredit();
        }
    }
    #endregion

    #region // update view
    private void updateView() {
        for(int i = 0; i < item_num; i++) {
            textCredit[i].text = "x " + Currency.currency(credit_num[i]) + " ";
            if(bonus_credit_percent > 0) {
                // The bonus is the pack size times the percent, rounded half up by adding 0.5
                // before truncating. For example, 330 credits at 15 percent gives 49.5 + 0.5 = 50,
                // shown as +50.
                textBonusCredit[i].text = "+" + ((int)(credit_num[i] * bonus_credit_percent * 0.01f + 0.5f)).ToString();
            }
            else {
                textBonusCredit[i].text = string.Empty;
            }
        }

        textExchangeCredit.text = credit_use.ToString();
        textExchangeCash.text = Currency.currencyDollorK(cash_per_credit * credit_use);
        // Shows remaining over maximum; for example, a maximum of 100 with 40 exchanged shows 60 /
        // 100.
        textExchangeableCreditValue.text = (max_exchange_credit - exchanged_creidt) + " / " + max_exchange_credit;
        textExchangeRateValue.text = Currency.currencyDollorK(cash_per_credit);

        if(credit_use == 0) {
            SetGui.SetButtonDisable(buttonMinus);
            SetGui.SetButtonDisable(buttonExchange);
        }
        else {
            SetGui.SetButtonEnable(buttonMinus);
            SetGui.SetButtonEnable(buttonExchange);
        }
        // For integers, credit_use + 1 >= remaining equals credit_use + 2 > remaining, and
        // gl.Credit <= credit_use + 1 equals gl.Credit < credit_use + 2. The button is therefore
        // off exactly when plusCredit would refuse a step.
        if(credit_use + 1 >= max_exchange_credit - exchanged_creidt || gl.Credit <= credit_use + 1) {
            SetGui.SetButtonDisable(buttonPlus);
        }
        else {
            SetGui.SetButtonEnable(buttonPlus);
        }

        if(bonus_credit_percent > 0) {
            bonusCreditDescription.SetActive(true);
            bonusCredits.SetActive(true);
            // With no purchases yet (in_app_sum zero) the first-purchase wording is used,
            // otherwise the more-credit wording; both are formatted with the percent.
            if(in_app_sum == 0) {
                textBonusCreditDescription.text = string.Format(lang.getString("first_purchase"), bonus_credit_percent);
            }
            else {
                textBonusCreditDescription.text = string.Format(lang.getString("more_credit"), bonus_credit_percent);
            }

            Vector2 v = rectTrBonusCreditIcon.anchoredPosition;
            // Places the icon half the text's preferred width plus its own width left of the
            // anchor; a 300-wide text and a 40-wide icon give x = -190.
            v.x = -textBonusCreditDescription.preferredWidth * 0.5f - rectTrBonusCreditIcon.sizeDelta.x;
            rectTrBonusCreditIcon.anchoredPosition = v;
        }
        else {
            bonusCreditDescription.SetActive(false);
            bonusCredits.SetActive(false);
            textBonusCreditDescription.text = string.Empty;
        }

        textOwnedCard.text = gl.PromotionCard.ToString();
        textOneCardCreditValue.text = one_card_credit.ToString();
        textBuyingCardValue.text = buying_card.ToString();
        textTotalCardCreditValue.text = (buying_card * one_card_credit).ToString();

        if(buying_card <= 0) {
            SetGui.SetButtonDisable(buttonMinusCard);
            SetGui.SetButtonDisable(buttonBuyCard);
        }
        else {
            SetGui.SetButtonEnable(buttonMinusCard);
            SetGui.SetButtonEnable(buttonBuyCard);
        }
        // Plus turns off once owned and selected cards reach four, for example two owned and two
        // selected.
        if(gl.PromotionCard + buying_card >= Max_Promotion_Card) {
            SetGui.SetButtonDisable(buttonPlusCard);
        }
        else {
            SetGui.SetButtonEnable(buttonPlusCard);
        }

        textInAppInChannel.text = "$ " + Currency.currency(in_app_in_channel);
        textInAppSum.text = "$ " + Currency.currency(in_app_sum);

		// Gold hides only the Gold lock, Platinum hides both locks, and any other value shows
		// both.
		if( gl.UserVIP == Global.VIP.Gold )
		{
			imageGoldLock.enabled = false;
			imagePlatinumLock.enabled = true;
		}
		else if( gl.UserVIP == Global.VIP.Platinum )
		{
			imageGoldLock.enabled = false;
			imagePlatinumLock.enabled = false;
		}
		else
		{
			imageGoldLock.enabled = true;
			imagePlatinumLock.enabled = true;
		}
    }

    private void enableBuyButton(bool enable) {
        if(enable) {
            for(int i = 0; i < buttonBuys.Length; i++) {
                SetGui.SetButtonEnable(buttonBuys[i]);
            }
        }
        else {
            for(int i = 0; i < buttonBuys.Length; i++) {
                SetGui.SetButtonDisable(buttonBuys[i]);
            }
        }

        // The flag is the inverse of the button state: true while a purchase is pending or prices
        // have not loaded.
        gl.IsInAppPurchase = !enable;
    }
    #endregion

    #region // receive data from outer program
    /// <summary>
    /// Init failure only closes the overlay; the buy buttons stay disabled because no prices
    /// arrived.
    /// </summary>
    public void localFailedInAppInit() {
        closeLocalConnectingVC();
    }

    public void updatePrice(string products) {
        closeLocalConnectingVC();

        // The part before the first separator is discarded and parts 1 to 5 are the pack prices.
        // Any other count, such as five parts instead of six, returns with the buttons still
        // disabled.
        string[] substring = Regex.Split(products, "`§");
        if(substring.Length != (item_num + 1)) {
            return;
        }

        for(int i = 0; i < item_num; i++) {
            textCost[i].text = substring[i + 1];
        }

        enableBuyButton(true);
    }

    public void localTimerFired() {
        closeLocalConnectingVC();

        string message = "Sorry. No response from Google in-app server. Please try it later.";
        showMessageBox(2, -1, message, false);
    }

    public void localFailedTransaction() {
        closeLocalConnectingVC();

        // Buttons come back on so the player can try again after the store reports a failed
        // transaction.
        enableBuyButton(true);
        showDelayMessageBox(1, 84, null, false);
    }

    //iOS
    public void OnPurchased(string receipt) {
        // Keeps the iOS receipt, then starts the same server sequence that the Android path uses.
        this.receipt = receipt;
        saveTryToBuy();
    }
    
    //Android
    public void OnPurchased_Android(string data) {
        #region parsing
        string[] substring = Regex.Split(data, "`§");
        // Expects signature, signed data and payload in that order; any other part count ends here
        // without contacting the server.
        if(substring.Length != 3) {
            return;
        }
        signature = substring[0];
        signed_data = substring[1];
        payload = substring[2];

        #endregion

        saveTryToBuy();
    }

    private void saveTryToBuy() {
        www_timeout = 10f;

        // Each new purchase starts with a fresh retry count for verifyReceipt.
        verify_cnt = 0;

        string content;
        // Sends only the pack index and user ID. The ok reply triggers verifyReceipt; an error or
        // any other reply shows message 214, whose Yes repeats this call.
        content = chk_iap_idx.ToString() + "`§" + gl.UserID;
        RequestToServer("in_app/save_try_to_buy_android.php", content, (int)REQUEST.SAVE_TRY_TO_BUY, 1);
    }

    private void verifyReceipt() {
        www_timeout = 15f;

        string content;
        // Sends a new request ID with the stored Android purchase parts and the credentials; the
        // response handler repeats this call while verify_cnt is below three.
        content = Global.GetRequestID() + "`§" + 
		          signature + "`§" + 
			      signed_data + "`§" +
		          payload + "`§" + 
			      gl.UserID + "`§" + gl.Passwd;
        RequestToServer("in_app/verify_receipt_android.php", content, (int)REQUEST.VERIFY_RECEIPT, 1);
    }
    #endregion

    #region // Request to server
    //open vc
    private void getCashCreditInfo(int connecting_vc_type) {
        www_timeout = 10f;
        
		string content;
		content = gl.UserID + "`§" + gl.Passwd;
        // Start passes 0 and the later refreshes pass 1; the value goes to RequestToServer
        // unchanged.
        RequestToServer("in_app/get_cash_credit.php", content, (int)REQUEST.GET_CASH_CREDIT_INFO, connecting_vc_type);
    }
    #endregion

    #region // in-app purchase of credit
    public void OnTabFrame(int frame) {
        gl.PlaySound_ClickButton();

        // Expects four entries in frameInApp, imageTap, spriteTapOn, spriteTapOff and textTap. The
        // chosen tab gets the on sprite and full gray text; the rest get the off sprite and gray
        // at half alpha.
        for(int i = 0; i < 4; i++) {
            if(i == frame) {
                frameInApp[i].SetActive(true);
                imageTap[i].sprite = spriteTapOn[i];
                textTap[i].color = ImageColor._Gray;
            }
            else {
                frameInApp[i].SetActive(false);
                imageTap[i].sprite = spriteTapOff[i];
                Color textColor = ImageColor._Gray;
                textColor.a = 0.5f;
				textTap[i].color = textColor;
            }
        }
    }

    public void OnBuyCredit(int item) {
        gl.PlaySound_CreditPurchase();

        // Kept for saveTryToBuy. BuyItem goes to AndroidInApp, or to iOSInApp once attached, on
        // this GameObject, and no receiver is required.
        chk_iap_idx = item;
        loadLocalConnectingVC();
        enableBuyButton(false);
        gameObject.SendMessage("BuyItem", item, SendMessageOptions.DontRequireReceiver);
    }

    private void minusCredit() {
        if(credit_use > 0) {
            gl.PlaySound_PlusMinus();

            // Steps of two match plusCredit, so credit_use stays even and the > 0 check never lets
            // it drop below zero.
            credit_use -= 2;
            updateView();
        }
    }

    private void plusCredit() {
        // Allows a step only if the new total fits both the remaining exchange allowance and the
        // owned credits; with 9 remaining and credit_use 8 it refuses, since 10 exceeds 9.
        if(credit_use + 2 <= max_exchange_credit - exchanged_creidt &&
            gl.Credit >= credit_use + 2) {
            gl.PlaySound_PlusMinus();

            credit_use += 2;
            updateView();
        }
    }

    public void OnExchange() {
        gl.PlaySound_ClickButton();

        string content;
        // On exchange_ok the response handler resets credit_use to zero and reloads the account
        // figures.
        content = Global.GetRequestID() + "`§" + credit_use + "`§" + 
				  gl.UserID + "`§" + gl.Passwd;
        RequestToServer("in_app/exchange_credit.php", content, (int)REQUEST.EXCHANGE_CREDIT, 1);
    }
    #endregion

    #region // in-app purchase of card
    public void OnMinusCard() {
        if(buying_card > 0) {
            gl.PlaySound_PlusMinus();

            buying_card--;
            updateView();
        }
    }

    public void OnPlusCard() {
		if(gl.PromotionCard + buying_card < Max_Promotion_Card) {
            gl.PlaySound_PlusMinus();

            buying_card++;
            updateView();
        }
    }

    public void OnBuyPromotionCard() {
        // If the cards cost more than the owned credits, message 58 appears and its Yes switches
        // to the first tab. Otherwise message 185 asks for confirmation and its Yes sends the buy
        // request. For example, 3 cards at 10 credits need 30.
        if(buying_card * one_card_credit > gl.Credit) {
            showMessageBox(3, 58);
            return;
        }
        showMessageBox(3, 185);
    }
    #endregion

    #region // close
    public void OnClose() {
        gl.PlaySound_ClosingPage();
        Destroy(gameObject);
    }
    #endregion

    #region // Message Box Event (except close)
    /// <summary>
    /// Routes the Yes answers: 58 opens tab 0, 185 posts the card purchase with buying_card, and
    /// 214 reopens the overlay and retries saveTryToBuy.
    /// </summary>
    protected override void closeMessageYes(int message_index) {
        base.closeMessageYes(message_index);

        if(message_index == 58) {
            OnTabFrame(0);
        }
        else if(message_index == 185) {
            string content = buying_card + "`§" + gl.UserID + "`§" + gl.Passwd;
            RequestToServer("airport/buy_promotion_card.php", content, (int)REQUEST.BUY_PROMOTION_CARD, 1);
        }
        else if(message_index == 214) {
            loadLocalConnectingVC();
            saveTryToBuy();
        }
    }

    protected override void closeMessageNo(int message_index) {
        base.closeMessageNo(message_index);
        
        // Declining the retry ends the purchase attempt by turning the buy buttons back on.
        if(message_index == 214) {
            enableBuyButton(true);
        }
    }
    #endregion

    #region // Response From Server
    protected override void ResponseErrorFromServer(string error, int request_idx) {
        // Errors on the save step get the retry prompt instead of the base handling; every other
        // request error goes to the base class.
        if(request_idx == (int)REQUEST.SAVE_TRY_TO_BUY) {
            showMessageBox(3, 214);
            closeLocalConnectingVC();
        }
        else {
            base.ResponseErrorFromServer(error, request_idx);
        }
    }

    protected override void ResponseFromServer(string content, int request_idx) {
        if(request_idx == (int)REQUEST.GET_CASH_CREDIT_INFO) {
            //get cash credit info
            int pos = 0;
            string[] substring = Regex.Split(content, "`§");
            // The reply must end with the ok tag. The fields before it are read in this fixed
            // order, so the server's order must match this sequence.
            if(substring[substring.Length - 1].Equals("get_cash_credit_ok")) {
                gl.CompanyCash = long.Parse(substring[pos++]);
                gl.Credit = int.Parse(substring[pos++]);
                exchanged_creidt = int.Parse(substring[pos++]);
                cash_per_credit = int.Parse(substring[pos++]);
                max_exchange_credit = int.Parse(substring[pos++]);
                bonus_credit_percent = int.Parse(substring[pos++]);
                in_app_sum = int.Parse(substring[pos++]);
				gl.CompanyValue[0] = long.Parse(substring[pos++]);
				int Package = int.Parse(substring[pos++]);
				// Package 1 maps to Gold, 2 to Platinum, and any other value to Normal.
				if( Package == 1 )
				{
					gl.UserVIP =  Global.VIP.Gold;
				}
				else if( Package == 2 )
				{
					gl.UserVIP = Global.VIP.Platinum;
				}
				else
				{
					gl.UserVIP = Global.VIP.Normal;
				}
				
                in_app_in_channel = int.Parse(substring[pos++]);
                updateView();
                UpdateMoneyView();
            } else {
                showNetworkErrorMessage(content, false);
            }
        }
        else if(request_idx == (int)REQUEST.SAVE_TRY_TO_BUY) {
            //save_try_to_buy
            if(content.Equals("save_try_to_buy_ok")) {
                verifyReceipt();
            }
            else {
                showMessageBox(3, 214);
                closeLocalConnectingVC();
            }
        }
        else if(request_idx == (int)REQUEST.VERIFY_RECEIPT) {
            //verify_receipt
            if(content.Equals("0")) {
                getCashCreditInfo(1);

                showDelayMessageBox(1, 82, null, false);
                closeLocalConnectingVC();
                enableBuyButton(true);
            }
            else if(verify_cnt < 3) {
                verify_cnt++;
                verifyReceipt();
            }
            else {
                showDelayMessageBox(2, 85, null, false);
                closeLocalConnectingVC();
                enableBuyButton(true);
            }
        }
        else if(request_idx == (int)REQUEST.EXCHANGE_CREDIT) {
            //exchange credit
            if(content.Equals("exchange_ok")) {
                credit_use = 0;
                getCashCreditInfo(1);
                showMessageBox(1, 66);
            } else {
                showNetworkErrorMessage(content, false);
            }
        }
        else if(request_idx == (int)REQUEST.BUY_PROMOTION_CARD) {
            //buy promotion card
            if(content.Equals("buy_promotion_card_ok")) {
                // Applies the purchase locally instead of reloading; buying 3 cards at 10 credits
                // adds 3 cards and removes 30 credits.
                gl.PromotionCard += buying_card;
                gl.Credit -= buying_card * one_card_credit;
                buying_card = 0;

                updateView();
                UpdateMoneyView();
                g.game_main_vc.updatePromotionButton();

                showDelayMessageBox(1, 26, null, false);
            } else {
                showNetworkErrorMessage(content, false);
            }
        }
    }
    #endregion

    #region // load local connecting vc
    private void loadLocalConnectingVC() {
        // The null check keeps a second call from stacking another overlay on top of an open one.
        if(local_connecting_vc == null) {
            local_connecting_vc = Instantiate(Resources.Load<GameObject>("Prefabs/Misc/ConnectingVC")) as GameObject;
        }
    }

    private void closeLocalConnectingVC() {
        if(local_connecting_vc != null) {
            Destroy(local_connecting_vc);
            // Clearing the field lets the next loadLocalConnectingVC create a fresh overlay.
            local_connecting_vc = null;
        }
    }
    #endregion
}
