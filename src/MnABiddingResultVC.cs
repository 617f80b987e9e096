/*
 * Shows the outcome of an M&A bid from g.gl.CompanyBidResult. Start loads the bidding language
 * table, sets the fixed labels, then fills in the company, bidder count, winner and both prices.
 * OnClose plays a sound and destroys the view.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Etc.Classes.Lang;

public class MnABiddingResultVC : MonoBehaviour
{
	private Lang lang;

	public Text textTitle;

	public Image imageLogo;
	public Text textCompanyName;
	public Text textPlane;
	public Text textRoute;
	public Text textPassenger;
	public Text textCargo;
	public Text textProfit;
	public Text textCompanyValue;

	public GameObject FrameResult;
	public Image imageResult;
	public Text textResult;
	public Text textBidInfoText;
	public Text textBidderText;
	public Text textBidder;

	public Image imageFrameBidCompany;
	public Text textBidCompanyText;
	public Text textBidCompany;

	public Text textConfirmPriceText;
	public Text textConfirmPrice;

	public Text textBidPriceText;
	public Text textBidPrice;

	public Sprite[] spriteResult;
	public Sprite[] spriteFrame;

	private void Start()
	{
		lang = new Lang("language", "mna_bidding_" + g.gl.Language.ToString());
		updateText();
		updateView();
	}

	public void updateText()
	{
		textTitle.text = lang.getString("bid_result");

		/* 하단 */

		textBidInfoText.text = lang.getString("bid_info");
		textBidderText.text = lang.getString("bid_company");

		textBidCompanyText.text = lang.getString("confirm_company");
		textConfirmPriceText.text = lang.getString("confirm_price");

		textBidPriceText.text = lang.getString("bid_price");
	}

	public void updateView()
	{
		textCompanyName.text = g.gl.CompanyBidResult.mna_company_name;

		textBidder.text = g.gl.CompanyBidResult.bidder_num.ToString();

		// win == 1 selects sprite index 1 for both the result badge and the frame; any other value
		// selects index 0.
		int idx = g.gl.CompanyBidResult.win == 1 ? 1 : 0;
		imageResult.sprite = spriteResult[idx];
		imageFrameBidCompany.sprite = spriteFrame[idx];

		// Only win == 2 shows failure, with the winner's name in gray. Every other value shows
		// success, with the player's own company name, CompanyName[0], in yellow.
		if (g.gl.CompanyBidResult.win == 2)
		{
			textResult.text = lang.getString("bid_fail");
			textBidCompanyText.color = ImageColor._Gray;

			textBidCompany.text = g.gl.CompanyBidResult.win_company_name;
			textBidCompany.color = ImageColor._Gray;
		}
		else
		{
			textResult.text = lang.getString("bid_success");
			textBidCompanyText.color = ImageColor._White;

			textBidCompany.text = g.gl.CompanyName[0];
			textBidCompany.color = ImageColor._Yellow;
		}

		// The winning price and the player's own bid are both shown in dollar format.
		textConfirmPrice.text = Currency.currencyLDollor(g.gl.CompanyBidResult.winner_bid_price);

		textBidPrice.text = Currency.currencyLDollor(g.gl.CompanyBidResult.user_bid_price);
	}

	public void OnClose()
	{
		g.gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}
}
