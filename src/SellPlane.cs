/*
 * Dialog for the plane at gl.SelectedPlaneIndex in row 0 of gl.Plane, which either sells it at
 * once for 60% of its value or lists it on the used market through a SetSellPrice child view.
 * Start fills in the localized text and the instant price. SellNow and the option toggle lead to
 * SellNowOptionOK, which posts sell_plane.php. RegisterOnMarket opens SetSellPrice, whose OK calls
 * back OkFromSetSellPrice to post register_used_plane_1.php. ResponseFromServer updates the local
 * plane arrays, cash and value to match a successful reply, and closing the resulting message box
 * backs out and destroys this dialog's parent.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class SellPlane : NetworkObject
{
    private Lang lang_mgr;

    public GameObject sell_now_option_vc;
    public Sprite[] spriteCheck;
    public Image imageOption;
    public Text textTitle;
    public Text textMessage;
    public Text textSellNowText;
    public Text textSellNowValueText;
    public Text textSellNowCost;
    public Text textUsedPlaneText;
    public Text textSellNowMessage;
    public Text textSellNowOption;
    public Button buttonSellNow;
    public Button buttonRegist;

    private int font_size;
    /// <summary>
    /// 0 sells only the selected plane and 1 sells in batch; SellNowOptionSelect toggles it, and
    /// the value is sent to the server as it is.
    /// </summary>
    private int option = 0;

    private const int ASCII_FONT_SIZE = 30;
    private const int UNICODE_FONT_SIZE = 25;


    private enum REQUEST
    {
        SELL_PLANE_INSTANT,
        REGISTER_USED_PLANE
    }
    private REQUEST request_idx;

    void Start()
    {
        lang_mgr = new Lang("language", "planelist_" + gl.Language.ToString());
        
        textTitle.text = lang_mgr.getString("sell_plane");
        textMessage.text = lang_mgr.getString("please_select");
        textSellNowText.text = lang_mgr.getString("sell_now");
        textSellNowValueText.text = lang_mgr.getString("sell_now_value");
        textUsedPlaneText.text = lang_mgr.getString("sell_plane");
        textSellNowMessage.text = lang_mgr.getString("sell_now_message");
        textSellNowOption.text = lang_mgr.getString("sell_now_option");
        buttonSellNow.transform.GetComponentInChildren<Text>().text = lang_mgr.getString("sell_now");
        buttonRegist.transform.GetComponentInChildren<Text>().text = lang_mgr.getString("register");

        // Shows 60% of the plane's value, truncated to int, so a value of 1000 shows as 600;
        // ResponseFromServer credits cash at the same ratio.
        textSellNowCost.text = Currency.currencyDollorK(((int)(gl.Plane[0, gl.SelectedPlaneIndex].value * 0.6)));
        sell_now_option_vc.SetActive(false);

        // Planes with lifetime_left below 360 cannot be listed on the used market, so the register
        // button starts disabled.
        if(gl.Plane[0, gl.SelectedPlaneIndex].lifetime_left < 360)
        {
            SetGui.SetButtonDisable(buttonRegist);
        }

        imageOption.enabled = false;
    }


    public void SellNow()
    {
        sell_now_option_vc.SetActive(true);
    }


    public void RegisterOnMarket()
    {
        // Planes with lifetime_left above 1809 get message box 79 instead of the price dialog.
        if(gl.Plane[0, gl.SelectedPlaneIndex].lifetime_left > 1809)
        {
            showMessageBox(2, 79);
        }
        else
        {
            GameObject setSellPriceVC = Instantiate(Resources.Load<GameObject>("SubView/PlaneList/SetSellPriceVC"));
            SetSellPrice setSellPrice = setSellPriceVC.GetComponentInChildren<SetSellPrice>();
            // Passing this lets SetSellPrice.OK call OkFromSetSellPrice once the price is chosen.
            setSellPrice.SetView(this);
        }
    }


    public void Close()
    {
        gl.PlaySound_ClosingPage();
        Destroy(this.gameObject.transform.parent.gameObject);
    }

    public void OkFromSetSellPrice()
    {
        // Fields are joined with a backtick and a space; the price is read from
        // gl.SellPriceOnUsedMarket, which SetSellPrice sets before it calls here.
        string content = gl.Plane[0,gl.SelectedPlaneIndex].idx.ToString() + "` " + gl.SellPriceOnUsedMarket.ToString() + "` " + gl.UserID + "` " + gl.Passwd;
        RequestToServer("plane/register_used_plane_1.php", content, (int)REQUEST.REGISTER_USED_PLANE, 1);
    }

    public void SellNowOptionCancel()
    {
        sell_now_option_vc.SetActive(false);
    }


    public void SellNowOptionOK()
    {
        sell_now_option_vc.SetActive(false);
        // Unlike the register request, this one starts with Global.GetRequestID() and carries the
        // batch option.
        string content = Global.GetRequestID() + "` " + gl.Plane[0, gl.SelectedPlaneIndex].idx + "` " + option + "` " + gl.UserID + "` " + gl.Passwd;
        RequestToServer("plane/sell_plane.php", content, (int)REQUEST.SELL_PLANE_INSTANT, 1);
    }


    public void SellNowOptionSelect()
    {
        // Flips option between 0 and 1; the check image is shown only for 1.
        option = (++option) % 2;

        if(option == 1)
        {
            imageOption.enabled = true;
        }
        else
        {
            imageOption.enabled = false;
        }
    }

    #region Network callback and message

    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);
    }


    /// <summary>
    /// Messages 45 and 46 are the success boxes shown by ResponseFromServer. Closing either one
    /// calls Back on g.plane_detail_vc when it exists and removes this dialog; other indices do
    /// nothing here.
    /// </summary>
    protected override void ChangeViewByMessageClose(int message_index)
    {
        if (message_index == 45)
        {
            if (g.plane_detail_vc != null)
            {
                g.plane_detail_vc.Back();
            }

            Destroy(this.gameObject.transform.parent.gameObject);
        }
        else if (message_index == 46)
        {
            if (g.plane_detail_vc != null)
            {
                g.plane_detail_vc.Back();
            }

            Destroy(this.gameObject.transform.parent.gameObject);

        }
    }
    #endregion
    #region Response
    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.SELL_PLANE_INSTANT)
        {
            if (content.Equals("sell_plane_ok"))       // ok
            {
                showDelayMessageBox(1, 45, null, true);

                //  항공기 판매.
                if (option == 1) // 일괄
                {
                    // The selected plane's remaining lifetime is the threshold. Every plane in row
                    // 0 is sold if its lifetime_left is at or below it, its route_idx is -1, its
                    // value is positive and its order_status is 0, and this can include the
                    // selected plane itself.
                    int standard = gl.Plane[0, gl.SelectedPlaneIndex].lifetime_left;
                    int sellValue = 0;
                    // Walking from the last index down means removing entry i shifts only entries
                    // already visited, so no plane is skipped.
                    for (int i = gl.PlaneNum[0] - 1; i >= 0; i--)
                    {
                        if (gl.Plane[0, i].lifetime_left <= standard && gl.Plane[0, i].route_idx == -1 && gl.Plane[0, i].value > 0 && gl.Plane[0, i].order_status == 0)
                        {
                            sellValue += gl.Plane[0, i].value;


                            // Closes the gap in ItemOrder: every number above the removed plane's
                            // drops by one, so the numbers stay consecutive.
                            for (int j = 0; j < gl.PlaneNum[0]; j++)
                            {
                                if (gl.ItemOrder[j] > gl.ItemOrder[i])
                                {
                                    gl.ItemOrder[j]--;
                                }
                            }

                            // ItemOrder entries above i move down one slot over the removed one,
                            // and gl.CopyPlaneData is called for the same pairs of slots.
                            for (int j = i; j < gl.PlaneNum[0] - 1; j++)
                            {
                                gl.CopyPlaneData(j, j + 1);
                                gl.ItemOrder[j] = gl.ItemOrder[j + 1];
                            }

                            gl.PlaneNum[0]--;
                            gl.OrderMaxNum--;
                        }
                    }

                    // The ratios apply to the summed value: two planes worth 1000 and 500 add 900
                    // to cash and cut CompanyValue[0] by 600.
                    gl.CompanyCash = gl.CompanyCash + (int)(sellValue * 0.6f);
                    gl.CompanyValue[0] = gl.CompanyValue[0] - (int)(sellValue * 0.4f);
                }
                else // 개별
                {
                    gl.CompanyCash = gl.CompanyCash + (int)(gl.Plane[0, gl.SelectedPlaneIndex].value * 0.6f);
                    gl.CompanyValue[0] = gl.CompanyValue[0] - (int)(gl.Plane[0, gl.SelectedPlaneIndex].value * 0.4f);

                    // Same removal as the batch branch, applied once to gl.SelectedPlaneIndex.
                    for (int j = 0; j < gl.PlaneNum[0]; j++)
                    {
                        if (gl.ItemOrder[j] > gl.ItemOrder[gl.SelectedPlaneIndex])
                        {
                            gl.ItemOrder[j]--;
                        }
                    }

                    for (int j = gl.SelectedPlaneIndex; j < gl.PlaneNum[0] - 1; j++)
                    {
                        gl.CopyPlaneData(j, j + 1);
                        gl.ItemOrder[j] = gl.ItemOrder[j + 1];
                    }

                    gl.PlaneNum[0]--;
                    gl.OrderMaxNum--;
                }

                // After removals ItemOrderIndex may point past the shorter order list, so it wraps
                // to 0.
                if (gl.ItemOrderIndex >= gl.OrderMaxNum)
                {
                    gl.ItemOrderIndex = 0;
                }

                gl.ResetPlaneArrayIndex(0);
                // Cash, Value update
                UpdateMoneyView();
                g.game_main_vc.updateValueText();
            }
            else
            {
                showNetworkErrorMessage(content, false);
            }
        }

        else if(request_idx == (int)REQUEST.REGISTER_USED_PLANE)
        {
            if (content.Equals("register_used_plane_ok"))
            {
                showDelayMessageBox(1, 46, null, true);
            
                // An order_status of -12 keeps this plane out of the batch sale above and out of
                // SetRenovation's count, since both require order_status 0.
                gl.Plane[0, gl.SelectedPlaneIndex].order_status = -12;
                g.game_main_vc.updateValueText();
            }
            else
            {                
                showNetworkErrorMessage(content, false);
            }
        }
    }
    #endregion

}
