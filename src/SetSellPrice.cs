/*
 * Price picker for listing the selected plane on the used market. It starts
 * gl.SellPriceOnUsedMarket at 80% of the plane's value, and Plus and Minus move it in steps of 100
 * between that cap and a 60% floor. SetView must be called with the owning SellPlane before OK,
 * which calls SellPlane.OkFromSetSellPrice and destroys this view's parent.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class SetSellPrice : NetworkObject 
{
    private Lang lang_mgr;

	public Text textTitle;
    public Text textMessage;
    public Text textNotice;
    public Text textPrice;
    public Button buttonCancel;
    public Button buttonOK;
    public Button buttonPlus;
    public Button buttonMinus;

    private SellPlane sell_plane_vc;

    private int font_size;

    private const int ASCII_FONT_SIZE = 30;
    private const int UNICODE_FONT_SIZE = 25;
	
	void Start () 
    {
        lang_mgr = new Lang("language", "planelist_" + gl.Language.ToString());
        
        textTitle.text = lang_mgr.getString("set_sell_price");
        textMessage.text = lang_mgr.getString("message");
        textNotice.text = lang_mgr.getString("notice");
        buttonCancel.GetComponentInChildren<Text>().text = lang_mgr.getString("cancel");
        buttonOK.GetComponentInChildren<Text>().text = lang_mgr.getString("ok");

        gl.SellPriceOnUsedMarket = (int)(gl.Plane[0, gl.SelectedPlaneIndex].value * 0.8);

		UpdateView ();
	}

	private void UpdateView()
	{
        textPrice.text = Currency.currencyDollorK(gl.SellPriceOnUsedMarket);

        // For a value of 1000 the price starts at the 800 cap, so Plus starts disabled; Minus
        // allows 700 and 600 and is then disabled.
        if (gl.SellPriceOnUsedMarket + 100 <= (int)(gl.Plane[0, gl.SelectedPlaneIndex].value * 0.8))
        {
            buttonPlus.interactable = true;
        }
        else
        {
            buttonPlus.interactable = false;
        }

        if (gl.SellPriceOnUsedMarket - 100 >= (int)(gl.Plane[0, gl.SelectedPlaneIndex].value * 0.6))
        {
            buttonMinus.interactable = true;
        }
        else
        {
            buttonMinus.interactable = false;
        }
    }

    public void Cancel()
    {
        gl.PlaySound_ClickButton();
        Destroy(this.gameObject.transform.parent.gameObject);
    }

	public void OK()
	{
        sell_plane_vc.OkFromSetSellPrice();
        Destroy(this.gameObject.transform.parent.gameObject);
	}

    public void SetView(SellPlane sell_plane)
    {
        sell_plane_vc = sell_plane;
    }

	public void Plus()
	{
		gl.PlaySound_PlusMinus ();
        // Checks the same limit as UpdateView, so a press that would pass the cap changes nothing.
        if (gl.SellPriceOnUsedMarket + 100 <= (int)(gl.Plane[0, gl.SelectedPlaneIndex].value * 0.8))
        {
            gl.SellPriceOnUsedMarket += 100;
            UpdateView();
        }
	}

	public void Minus()
	{
		gl.PlaySound_PlusMinus ();
        if (gl.SellPriceOnUsedMarket - 100 >= (int)(gl.Plane[0, gl.SelectedPlaneIndex].value * 0.6))
        {
            gl.SellPriceOnUsedMarket -= 100;
            UpdateView();
        }
    }
}
