/*
 * Runs a fuel trading panel that totals the player's tanks and shows held fuel, capacity, average
 * and current price, and a price-history graph. It lets the player pick an amount on a purchase
 * tab or a sell tab, then sends the trade to the server. fuel_count is the one pending amount
 * shared by both tabs. Every change to it is followed by UpdateView, which recomputes fuel_price,
 * so the price held when a request is sent matches the count. The purchase unit price is
 * FuelPriceHistory[0] times discountRate, and selling pays 0.98 of that. On a successful reply the
 * shared gl values for held fuel, cash and average price are changed locally, then this view and
 * the parent are refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

using Etc.Classes.Lang;

using Vectrosity;

using DG.Tweening;

public class FuelTradeVC : NetworkObject
{
    private GameObject parent_vc;

    private Lang lang_mgr;

    public RectTransform frame;
    public Text fuelTitle;
    public Text fuelCurrentWholesalePrice;
    public Text fuelOffPrice;
    public Text fuelPurchase;
    public Text fuelPurchaseMsg;
    public Text fuelTotalExpense;
    public Text fuelPurchaseBtn;
    public Text fuelSell;
    public Text fuelSellMsg;
    public Text fuelTotalIncome;
    public Text fuelSellBtn;

    public Image graphPanel;

    public Text textTotalFuelText;
    public Text totalFuel;
    public Text textHoldingCapacityText;
    public Text holdingCapacity;
    public Text fuelStorageCapacity;
    public Slider fuelCapacity;
    public Text fuelCapacityText;
    public Image fuelCapacityFill;
    public Text fuelAveragePriceText;
    public Text fuelAveragePrice;
    public Text currentWholesalePrice;
    public Text textFuelTradeText;

    public Button[] tab;
    public Sprite[] tabImage;

    public GameObject[] panel;

    public Text fuelPurchaseCount;
    public Button fuelPurchaseMinus, fuelPurchasePlus, fuelPurchaseFull;
    public Text fuelPurchasePrice;
    public Button fuelPurchaseButton;

    public Text fuelSellCount;
    public Button fuelSellMinus, fuelSellPlus, fuelSellFull;
    public Text fuelSellPrice;
    public Button fuelSellButton;

    /// <summary>
    /// Number of history points copied into row 0 of gl.GraphData, and the upper bound on points
    /// passed to the graph.
    /// </summary>
    int GraphDataNum = 60;
    /// <summary>
    /// Sum of fuel_tank over every UserAirport entry, set in InitView; the capacity shown and
    /// enforced is 80 times this value.
    /// </summary>
    int total_oil_storage;
    string text_month;

    /// <summary>
    /// Pending amount for whichever tab is open; reset to 0 on a tab switch and after a successful
    /// trade.
    /// </summary>
    long fuel_count;
    /// <summary>
    /// Rounded total cost or income for fuel_count, written by UpdateView and read by
    /// ResponseFromServer to move cash.
    /// </summary>
    long fuel_price;

    /// <summary>
    /// 0 selects the purchase tab; any other value selects sell.
    /// </summary>
    int now_tab;
    RectTransform rt_tab_purchase;
    RectTransform rt_tab_sell;
    Vector2 on_tab_size, off_tab_size;

    /// <summary>
    /// Multiplies FuelPriceHistory[0] wherever a trade price or the wholesale label is computed.
    /// </summary>
    float discountRate = 0.75f;

    /// <summary>
    /// Passed as request_idx to RequestToServer and matched again in ResponseFromServer to tell a
    /// buy reply from a sell reply.
    /// </summary>
    private enum REQUEST {
        BUY_FUEL = 0,
        SELL_FUEL
    }

    /// <summary>
    /// Receives an "UpdateView" message after each successful trade.
    /// </summary>
    public void SetParentVC(GameObject parent_vc)
    {
        this.parent_vc = parent_vc;
    }

    void Start()
    {
        now_tab = 0;
        rt_tab_purchase = tab[0].GetComponent<RectTransform>();
        rt_tab_sell = tab[1].GetComponent<RectTransform>();
        // The purchase tab is taken as selected at start, so its current size becomes the active
        // size and the sell tab's the inactive size; both must be read before UpdateView starts
        // swapping them.
        on_tab_size = rt_tab_purchase.rect.size;
        off_tab_size = rt_tab_sell.rect.size;

        // InitView must come before FuelInfoUpdate, which displays total_oil_storage and divides
        // by it.
        InitView();
        FuelInfoUpdate();
        UpdateView();
        GraphUpdate();
    }

    public void InitView()
    {
        // Without gl, the labels stay unset and total_oil_storage keeps its default of 0.
        if (gl == null) return;

        // The string table is chosen by appending gl.Language to the "fuel_trade_" prefix.
        lang_mgr = new Lang("language", "fuel_trade_" + gl.Language);

        fuelTitle.text = lang_mgr.getString("title");
        textTotalFuelText.text = lang_mgr.getString("tank_num");
        textHoldingCapacityText.text = lang_mgr.getString("tank_capacity");
        fuelCurrentWholesalePrice.text = lang_mgr.getString("currentwholesaleprice");
        fuelAveragePriceText.text = lang_mgr.getString("averagepurchaseprice");
        fuelOffPrice.text = lang_mgr.getString("offprice");
        fuelPurchase.text = lang_mgr.getString("purchase");
        fuelPurchaseMsg.text = lang_mgr.getString("purchasemsg");
        fuelTotalExpense.text = lang_mgr.getString("totalexpense");
        fuelPurchaseBtn.text = lang_mgr.getString("purchase");
        fuelSell.text = lang_mgr.getString("sell");
        fuelSellMsg.text = lang_mgr.getString("sellmsg");
        fuelTotalIncome.text = lang_mgr.getString("totalincome");
        fuelSellBtn.text = lang_mgr.getString("sell");
        textFuelTradeText.text = lang_mgr.getString("title");

        total_oil_storage = 0;
        // Walks the full 487 by 3 UserAirport grid, so entries with no tanks simply add 0.
        for (int i = 0; i < 487; i++)
            for (int j = 0; j < 3; j++)
                total_oil_storage += gl.UserAirport[i, j].fuel_tank;
    }
    
    public void GraphUpdate()
    {
        // Reverses the history: FuelPriceHistory[0], the price used everywhere else, lands at
        // index 59 and FuelPriceHistory[59] at index 0, each scaled by 1000 and truncated to long.
        for (int i = 0; i < GraphDataNum; i++)
        {
            gl.GraphData[0, GraphDataNum - 1 - i] = (long)(gl.FuelPriceHistory[i] * 1000);
        }
		
        // Leading zeros are dropped from the count. If indices 0..14 are zero and 15 is not,
        // dataNum ends at 45. A zero after the first non-zero value is kept.
        int dataNum = GraphDataNum;
        for (int i = 0; i < GraphDataNum; i++)
        {
            if (gl.GraphData[0, i] == 0) dataNum--;
            else break;            
        }
        for (int i = 0; i < dataNum; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                // Shifts the real points down to index 0. All 4 GraphData rows are shifted, not
                // only row 0.
                gl.GraphData[j, i] = gl.GraphData[j, i + GraphDataNum - dataNum];
            }
        }

        // Draws one line starting at row 0, with 6 as the x grid gap, no axis labels and 0 as
        // y_max_value.
        AddGraph(0, 1, gl.Yellow, 2.0f, new Color(1.0f, 1.0f, 1.0f), 1.0f, dataNum, 6, string.Empty, string.Empty, 0);
    }

    public void FuelInfoUpdate()
    {
        totalFuel.text = total_oil_storage.ToString();
        holdingCapacity.text = Currency.currency((int)gl.HoldingFuel) + " Mℓ";
        fuelStorageCapacity.text = Currency.currency(80 * total_oil_storage) + " Mℓ";
        // Fill ratio of held fuel to capacity; holding 400 with 10 tanks gives 400 / 800 = 0.5.
        fuelCapacity.value = gl.HoldingFuel / (80 * total_oil_storage);
        fuelAveragePrice.text = "$" + Currency.currencyL(gl.AveFuelPrice) + "/Mℓ ";
        currentWholesalePrice.text = CustomCurrency("$ ", gl.FuelPriceHistory[0] * discountRate, "K/Mℓ");
        // SelectTab returns at once when the index matches now_tab, so this call neither clears
        // fuel_count nor refreshes; callers run UpdateView themselves.
        SelectTab(now_tab);
    }

    public void UpdateView()
    {
        if (gl == null)
            return;

        // Purchase tab: shows its panel and gives the purchase tab the active sprite and size,
        // with no hover tint and no clicks.
        if(now_tab == 0)
        {
            panel[0].SetActive(true);
            panel[1].SetActive(false);            

            tab[0].image.sprite = tabImage[0];
            tab[1].image.sprite = tabImage[1];
            rt_tab_purchase.sizeDelta = on_tab_size;
            rt_tab_sell.sizeDelta = off_tab_size;
            tab[0].transition = Selectable.Transition.None;
            tab[1].transition = Selectable.Transition.ColorTint;
            tab[0].interactable = false;
            tab[1].interactable = true;

            if (fuel_count == 0) SetGui.SetButtonDisable(fuelPurchaseMinus);
            else SetGui.SetButtonEnable(fuelPurchaseMinus);

            // Plus and Full are disabled when one more unit is unaffordable or the tanks are full.
            // With a price of 1000 the unit costs 750; at count 2 with cash 2000, 3 × 750 = 2250 >
            // 2000 disables them. Otherwise they are disabled once HoldingFuel + fuel_count
            // reaches 80 times the tank count.
            if ((int)((fuel_count + 1) * (gl.FuelPriceHistory[0] * discountRate)) > gl.CompanyCash)
            {
                SetGui.SetButtonDisable(fuelPurchasePlus);
                SetGui.SetButtonDisable(fuelPurchaseFull);
            }
            else if (gl.HoldingFuel + fuel_count >= total_oil_storage * 80)
            {
                SetGui.SetButtonDisable(fuelPurchasePlus);
                SetGui.SetButtonDisable(fuelPurchaseFull);
            }
            else
            {
                SetGui.SetButtonEnable(fuelPurchasePlus);
                SetGui.SetButtonEnable(fuelPurchaseFull);
            }

            fuelPurchaseCount.text = Currency.currency(fuel_count) + " Mℓ";
            // Adding 0.5 before the int cast rounds to the nearest dollar; 3 units at price 1000
            // give 3 × 750 = 2250.
            fuel_price = (int)(fuel_count * (gl.FuelPriceHistory[0] * discountRate) + 0.5f);
            fuelPurchasePrice.text = "$ " + Currency.currencyL(fuel_price);

            if (fuel_count == 0)
                SetGui.SetButtonDisable(fuelPurchaseButton);
            else
                SetGui.SetButtonEnable(fuelPurchaseButton);
        }
        else
        {
            // Sell tab: mirrors the purchase branch with the sprites, sizes and interactivity
            // swapped.
            panel[0].SetActive(false);
            panel[1].SetActive(true);

            tab[0].image.sprite = tabImage[1];
            tab[1].image.sprite = tabImage[0];
            rt_tab_purchase.sizeDelta = off_tab_size;
            rt_tab_sell.sizeDelta = on_tab_size;
            tab[0].transition = Selectable.Transition.ColorTint;
            tab[1].transition = Selectable.Transition.None;
            tab[0].interactable = true;
            tab[1].interactable = false;
                        
            if (fuel_count == 0)
                SetGui.SetButtonDisable(fuelSellMinus);
            else
                SetGui.SetButtonEnable(fuelSellMinus);

            // Selling is capped at the amount held; at count 5 with 5 held, Plus and Full turn
            // off.
            if (fuel_count+1 > gl.HoldingFuel)
            {
                SetGui.SetButtonDisable(fuelSellPlus);
                SetGui.SetButtonDisable(fuelSellFull);
            }
            else
            {
                SetGui.SetButtonEnable(fuelSellPlus);
                SetGui.SetButtonEnable(fuelSellFull);
            }

            fuelSellCount.text = Currency.currency(fuel_count) + " Mℓ";
            // The sell price is 0.98 of the purchase price; 3 units at price 1000 give 3 × 750 ×
            // 0.98 = 2205.
            fuel_price = (int)(fuel_count * gl.FuelPriceHistory[0] * discountRate * 0.98f + 0.5f);            
            fuelSellPrice.text = "$ " + Currency.currencyL(fuel_price);

            if (fuel_count == 0)
                SetGui.SetButtonDisable(fuelSellButton);
            else
                SetGui.SetButtonEnable(fuelSellButton);
        }
    }

    public void OnTouchMinus()
    {
        // Keeps fuel_count from going below 0 even if Minus is pressed while the button is
        // disabled.
        if (fuel_count <= 0)
            return;

        gl.PlaySound_PlusMinus();
        --fuel_count;
        UpdateView();
    }

    public void OnTouchPlus()
    {
        // Repeats UpdateView's limits, so a press does nothing once the cash or capacity limit, or
        // the held amount when selling, is reached.
        if (now_tab == 0)
        {
            if ((int)((fuel_count + 1) * (gl.FuelPriceHistory[0] * discountRate)) > gl.CompanyCash)
                return;

            if (gl.HoldingFuel + fuel_count >= total_oil_storage * 80)
                return;

            gl.PlaySound_PlusMinus();
            fuel_count++; ;
            UpdateView();
        }
        else
        {
            if (fuel_count+1 > gl.HoldingFuel)
                return;

            gl.PlaySound_PlusMinus();
            fuel_count++; ;
            UpdateView();
        }

    }

    public void OnTouchFull()
    {
        gl.PlaySound_ClickButton();

        // Full rebuilds the count from 0 rather than adding to the current value.
        fuel_count = 0;

        if(now_tab == 0)
        {
            // Counts up while one more unit is affordable. With a unit price of 750 and cash 2000
            // it stops at 2, because 3 × 750 exceeds the cash.
            for (int i = 0;
                (int)((i + 1) * (gl.FuelPriceHistory[0] * discountRate)) <= gl.CompanyCash;
                i++)
            {
                // Stops early when the tanks would be full, refreshing before returning so the
                // buttons match the new count.
                if (gl.HoldingFuel +fuel_count>= total_oil_storage * 80)
                {
                    UpdateView();
                    return;
                }

                fuel_count++;
            }
        }
        else
        {
            // Ends with fuel_count equal to the number of passes where i + 1 <= HoldingFuel;
            // holding 37 gives 37.
            for (int i = 0;
               i+1 <= gl.HoldingFuel;
               i++)
            {
                Debug.Log(i + " + 1 = " + i+1 +" is true! fuel is " + gl.HoldingFuel);
                fuel_count++;
            }
        }


        Debug.Log("count is " + fuel_count);
        UpdateView();
    }

    private void AddGraph(int start_array_idx, int lines, Color line_color, float line_width, Color frame_color, float frame_width, int x_points, int x_grid_gap, string x_axis_label, string y_axis_label, long y_max_value)
    {
        // Builds a GraphView from the arguments and has it draw into graphPanel's rect, handing it
        // gl as well.
        GraphView graph_view = new GraphView();
        graph_view.start_array_idx = start_array_idx;
        graph_view.lines = lines;
        graph_view.line_color = line_color;
        graph_view.line_width = line_width;
        graph_view.frame_color = frame_color;
        graph_view.frame_width = frame_width;
        graph_view.x_points = x_points;
        graph_view.x_grid_gap = x_grid_gap;
        graph_view.x_axis_label = x_axis_label;
        graph_view.y_axis_label = y_axis_label;
        graph_view.y_max_value = y_max_value;
        
        graph_view.drawGraph(gl, graphPanel.rectTransform);

        // Rebuild layout.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
    

    public void SelectTab(int index)
    {
        // Re-selecting the current tab is a no-op, which keeps the pending amount.
        if (now_tab == index)
            return;

        gl.PlaySound_ClickButton();
        now_tab = index;
        // The count is cleared on a switch because the purchase and sell limits differ.
        fuel_count = 0;
        UpdateView();
    }

    public void OnTouchPurchase()
    {
        gl.PlaySound_ClickButton();

        // Fields are the request id, the amount, 1 for a buy, the user id and the password, joined
        // by a backtick and a space. Selling uses the same endpoint with 0.
        string msg = Global.GetRequestID() + "` " + fuel_count + "` " + 1 + "` " + gl.UserID + "` " + gl.Passwd;
        RequestToServer("invest/trade_fuel.php", msg, (int)REQUEST.BUY_FUEL);
    }

    public void OnTouchSell()
    {
        gl.PlaySound_ClickButton();

        string msg = Global.GetRequestID() + "` " + fuel_count + "` " + 0 + "` " + gl.UserID + "` " + gl.Passwd;
        RequestToServer("invest/trade_fuel.php", msg, (int)REQUEST.SELL_FUEL);
    }
    

    public void OnTouchClose()
    {
        // The graph lines live on Vectrosity's shared VectorLine canvas, so that canvas is
        // destroyed along with this panel.
        Destroy(Vectrosity.VectorLine.canvas.gameObject);
        gl.PlaySound_BackButton();
        Destroy(gameObject);
    }

    public void OnFuelValueChanged()
    {
        if (gl == null) return;

        // Shows the slider value as a percentage with one decimal; 0.4567 shows "45.7%".
        fuelCapacityText.text = string.Format("{0:f1}%", fuelCapacity.value * 100);
    }

    #region ### Server Request, Response Function ###

    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.BUY_FUEL)
        {
            if (content.Equals("trade_fuel_ok"))
            {
                // Weighted average of old stock and the new lot, using the holding from before the
                // purchase, so it must run before HoldingFuel is increased. For 100 held at 600
                // plus 50 bought at 750: (60000 + 37500) / 150 = 650.
                gl.AveFuelPrice = (int)((gl.HoldingFuel * gl.AveFuelPrice + fuel_count * gl.FuelPriceHistory[0] * discountRate + 0.5f) /
                                         (gl.HoldingFuel + fuel_count));
                
                gl.HoldingFuel += fuel_count;
                // Charges the fuel_price set by the last UpdateView for this same fuel_count.
                gl.CompanyCash -= fuel_price;

                FuelInfoUpdate();
                // fuel_count is cleared and UpdateView reruns, so the buttons and fuel_price
                // reflect a count of 0.
                fuel_count = 0;
                UpdateView();
                UpdateMoneyView();
                // DontRequireReceiver lets the message go out even if the parent has no UpdateView
                // method.
                if (parent_vc != null) parent_vc.SendMessage("UpdateView", SendMessageOptions.DontRequireReceiver);                

                showDelayMessageBox(1, 26);
            }
            else
                showNetworkErrorMessage(content);
        }
        else if (request_idx == (int)REQUEST.SELL_FUEL)
        {
            if (content.Equals("trade_fuel_ok"))
            {
                // A sale changes the held amount and cash but leaves AveFuelPrice as it was.
                gl.HoldingFuel -= fuel_count;
                gl.CompanyCash += fuel_price;
                                
                FuelInfoUpdate();
                fuel_count = 0;
                UpdateView();
                UpdateMoneyView();
                if (parent_vc != null) parent_vc.SendMessage("UpdateView", SendMessageOptions.DontRequireReceiver);                

                showDelayMessageBox(1, 26);

            }
            else
                showNetworkErrorMessage(content);
        }
    }

    // 포맷팅시킨 값을 리턴함
    private string CustomCurrency(string head, float value, string tail)
    {
        // Wraps head and tail around a grouped, one-decimal pattern; 1234.5 with "$ " and "K/Mℓ"
        // gives "$ 1,234.5K/Mℓ".
        return string.Format("{0:" + head + ",#,0.0" + tail + "}", value);
    }

    // 포맷팅시킨 값을 리턴함
    private string CustomCurrency(string head, long value, string tail)
    {
        // Same pattern as the float version, but with no decimal places.
        return string.Format("{0:" + head + "#,0" + tail + "}", value);
    }

    // 포맷팅시킨 값을 리턴함
    private string CustomCurrency(string head, int value, string tail)
    {
        return string.Format("{0:" + head + "#,0" + tail + "}", value);
    }

    public void OnTouchDebug()
    {
        if (gl == null) return;

        // Writes the current company cash to the log between marker lines.
        Debug.Log("#\tD E B U G\t#");
        Debug.Log(string.Empty);
        Debug.Log(gl.CompanyCash);
        Debug.Log(string.Empty);
        Debug.Log("################");
    }

    #endregion
}
