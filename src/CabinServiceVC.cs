/*
 * Lets the player edit one numbered cabin service set and send the changes to the server. A set
 * holds a memo, a meal level, a meal count from 0 to 3 and a 0/1 flag for each of 11 goods. Start
 * picks the set, resetCabinServiceData loads that set's stored values into the local fields,
 * initView builds the labels and goods buttons, and updateView redraws prices, check marks and the
 * Confirm state from those fields. Every handler changes a field and then calls updateView.
 * Confirm sends the fields as a backtick-separated request, and only ResponseFromServer, on the
 * success reply, writes them back into gl.UserCabinService and refreshes the routes and views that
 * depend on them.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class CabinServiceVC : NetworkObject
{
    public Text textTitle;
    public Text textMealText, textMealPersonCostText, textMealCountText, textMealCount;
    public Text textGoodsText;
    public Text textGoodsPersonCostText;
    public Text textTotalPersonCostText;
    public Text[] textMealCost;
    public Text[] textGoodsCost;
    public Text[] textTotalCost;

    public Button buttonMealCountMinus, buttonMealCountPlus;
    public Button buttonConfirm, buttonClose, buttonBgClose, buttonHelp;

    public Button[] buttonMeal;
    public Button[] buttonSelectSet;
    public InputField inputFieldMemo;

    public Sprite[] spriteTabBg;
    public Sprite[] spriteGoods;
    public RectTransform rectTrGoodsScrollLayer;
    public GameObject prefabGoodsUnit;

    private Button[] buttonGoodsUnit;
    private GameObject[] objMealCheck;
    private GameObject[] objGoodsCheck;

    /// <summary>
    /// 1-based index into gl.UserCabinService of the set being edited; set tab button i stands for
    /// set i+1.
    /// </summary>
    private int set_idx;

    /// <summary>
    /// buttonMeal[i] selects level i+1, and the level also indexes the first dimension of
    /// gl.MealCost.
    /// </summary>
    private int meal_level;//0:미제공 1:간식 2:밀저그 3:훌륭한

    /// <summary>
    /// PlusMealCount and MinusMealCount keep this between 0 and 3.
    /// </summary>
    private int meal_count;
    /// <summary>
    /// One 0/1 flag per goods item, 11 entries; Confirm packs them into a bit mask.
    /// </summary>
    private int[] goods_selected;
    /// <summary>
    /// Three cost columns recomputed by updateView; Confirm and ResponseFromServer reuse the last
    /// computed values instead of recomputing them.
    /// </summary>
    private int[] meal_cost;
    private int[] goods_cost;

    private REQUEST request_idx;
        
    private enum REQUEST
    {
        CHANGE_CABIN_SERVICE = 0
    }

	// Use this for initialization
	void Start () {
        objMealCheck = new GameObject[buttonMeal.Length];

        buttonGoodsUnit = new Button[11];
        objGoodsCheck = new GameObject[11];
        goods_selected = new int[11];

        meal_cost = new int[   3];
        goods_cost = new int[3];
        
        // A stored value of 0 for the current route falls back to set 1, so set_idx is at least 1
        // from here on.
        if (gl.SelectServiceSet[gl.MakeRouteIdx] == 0)
            set_idx = 1;
        else
            set_idx = gl.SelectServiceSet[gl.MakeRouteIdx];
        
        // Order matters: the fields must be loaded, and initView must create objMealCheck and
        // objGoodsCheck, before updateView reads them.
        resetCabinServiceData();        
        initView();
        updateView();

        //튜토리얼
        if (gl.TutorialOn && gl.TutorialIdx == 26)
        {
            // At tutorial step 26 the tutorial advances, and help and both close paths are
            // switched off while this window is open.
            SceneLoader.tutorialMgr.Next();
            buttonHelp.interactable = false;
            buttonClose.interactable = false;
            buttonBgClose.enabled = false;
        }
    }

    private void resetCabinServiceData()
    {        
        // Overwrites every unsaved local edit, which is how switching sets discards changes.
        inputFieldMemo.text = gl.UserCabinService[set_idx].description;

        meal_level = gl.UserCabinService[set_idx].meal_level;
        meal_count = gl.UserCabinService[set_idx].meal_count;
            
        for (int i = 0; i < 11; i++)
            goods_selected[i] = gl.UserCabinService[set_idx].supply_goods[i];
    }

    private void initView()
    {
        
        // Labels come from the investment_<language> string table.
        Etc.Classes.Lang.Lang langMgr = new Lang("language", "investment_" + gl.Language);
        textTitle.text = langMgr.getString("cabin_service_set");        
        textMealText.text = langMgr.getString("food");
        textGoodsText.text = langMgr.getString("service_list");
        textMealPersonCostText.text = langMgr.getString("person_cost");
        textGoodsPersonCostText.text = langMgr.getString("person_cost");
        textTotalPersonCostText.text = langMgr.getString("total_person_cost");
        textMealCountText.text = langMgr.getString("meal_supply_count");
        buttonConfirm.GetComponentInChildren<Text>().text = langMgr.getString("confirm");


        //식사 서비스 버튼 초기화
        for(int i = 0; i < buttonMeal.Length; i++)
        {
            // Child 1 of each meal button is taken as its check mark.
            objMealCheck[i] = buttonMeal[i].transform.GetChild(1).gameObject;                        
            
            buttonMeal[i].transform.Find("Text").GetComponent<Text>().text = langMgr.getString("meal_type_" + (i + 1).ToString());
        }

        //서비스 상품 버튼 초기화
        Vector2 goodsUnitPos = new Vector2(7.5f, 0);
        // Units are placed left to right, 111 apart, starting at x = 7.5; after 11 units x is 7.5
        // + 11*111 = 1228.5, which becomes the scroll layer width.
        for (int i = 0; i < 11; i++)
        {
            GameObject unit = Instantiate(prefabGoodsUnit);
            unit.transform.SetParent(rectTrGoodsScrollLayer.transform, false);
            unit.GetComponent<RectTransform>().anchoredPosition = goodsUnitPos;
            goodsUnitPos.x += 111;

            buttonGoodsUnit[i] = unit.GetComponent<Button>();
            buttonGoodsUnit[i].image.sprite = spriteGoods[i];
            // Copy of i so that each listener captures its own index instead of the shared loop
            // variable.
            int tmp_i = i;
            buttonGoodsUnit[i].onClick.AddListener(()=> { SelectGoods(tmp_i); });
            // Child 0 of the prefab is taken as its check mark.
            objGoodsCheck[i] = unit.transform.GetChild(0).gameObject;                    
        }
        rectTrGoodsScrollLayer.sizeDelta = new Vector2(goodsUnitPos.x, rectTrGoodsScrollLayer.sizeDelta.y);
    }        

    private void updateView()
    {        
        //서비스 세트 선택 버튼
        for (int i = 0; i < buttonSelectSet.Length; i++)
        {
            // Tab i is highlighted when it shows set i+1.
            if (i + 1 == set_idx) //선택한 서비스 세트
            {
                buttonSelectSet[i].image.sprite = spriteTabBg[1];
                buttonSelectSet[i].GetComponentInChildren<Text>().color = ImageColor._SkyBlue;
            }
            else
            {
                buttonSelectSet[i].image.sprite = spriteTabBg[0];
                buttonSelectSet[i].GetComponentInChildren<Text>().color = ImageColor._White;
            }
                
        }

        //식사 종류별 제공 체크 표시
        for(int i = 0; i < buttonMeal.Length; i++)
        {
            if (i + 1 == meal_level)
                objMealCheck[i].SetActive(true);
            else
                objMealCheck[i].SetActive(false);            
        }
            
        //식사 제공 수
        textMealCount.text = meal_count.ToString();
        SetGui.SetButton(buttonMealCountMinus, meal_count > 0);
        SetGui.SetButton(buttonMealCountPlus, meal_count < 3);

        //식사 서비스 비용
        for(int i = 0; i < 3; i++)
        {
            // No meal level or zero meals gives a cost of 0 in all three columns.
            if(meal_level == 0 || meal_count == 0)
            {
                meal_cost[i] = 0;
                textMealCost[i].text = "$ 0";
            }
            else
            {
                // For example, level 2, count 3 and gl.MealCost[2, i] = 40 give 120 for column i.
                meal_cost[i] = gl.MealCost[meal_level, i] * meal_count;
                textMealCost[i].text = string.Format("$ {0}", meal_cost[i]);
            }            
        }
        
        //서비스 상품별 제공 체크 표시
        for (int i = 0; i < 3; i++)
            goods_cost[i] = 0;
        // Goods costs are summed from zero on each call, and each selected item adds its row of
        // gl.GoodsCost to all three columns.
        for(int i = 0; i < goods_selected.Length; i++)
        {
            if (goods_selected[i] == 1)
            {
                objGoodsCheck[i].SetActive(true);
                for(int j = 0; j < 3; j++)
                    goods_cost[j] += gl.GoodsCost[i, j];
            }
            else
                objGoodsCheck[i].SetActive(false);
        }

        //서비스 상품 비용
        for (int i = 0; i < 3; i++)            
            textGoodsCost[i].text = string.Format("$ {0}", goods_cost[i]);

        //합계
        for(int i = 0; i < 3; i++)
        {
            // Each column total is that column's meal cost plus its goods cost.
            textTotalCost[i].text = string.Format("$ {0}", meal_cost[i] + goods_cost[i]);
        }
        
        //Confirm 버튼
        bool isChangeState = false;
        for (int i = 0; i < goods_selected.Length; i++)
        {
            if (goods_selected[i] != gl.UserCabinService[set_idx].supply_goods[i])
            {
                isChangeState = true;
                break;
            }
        }

        // Confirm is enabled when any field differs from the stored set, and it is always enabled
        // while the tutorial is on.
        if (isChangeState
            || meal_level != gl.UserCabinService[set_idx].meal_level
            || meal_count != gl.UserCabinService[set_idx].meal_count
            || inputFieldMemo.text.Equals(gl.UserCabinService[set_idx].description) == false
            || gl.TutorialOn)
        {
            SetGui.SetButtonEnable(buttonConfirm);
        }
        else
        {
            SetGui.SetButtonDisable(buttonConfirm);
        }
    }
        
    public void SelectSet(int set_idx)
    {
        gl.PlaySound_ClickButton();
        // The parameter shadows the field, hence this.
        this.set_idx = set_idx;

        // Unsaved edits to the previously shown set are discarded.
        resetCabinServiceData();        

        updateView();
    }
    public void EditMemo()
    {
        gl.PlaySound_ClickButton();
        inputFieldMemo.ActivateInputField();
    }


    //포맷 때문에 `을 공백으로 치환
    public void InputEndMemo()
    {
        // The backtick separates fields in Confirm's request, so it is replaced here for display
        // and again before sending.
        inputFieldMemo.text = inputFieldMemo.text.Replace('`', ' ');

        updateView();
    }

    public void SelectMeal(int meal_idx)
    {
        gl.PlaySound_ClickButton();        
        // Clicking the level that is already selected clears it to 0.
        if (meal_level == meal_idx)
            meal_level = 0;
        else
            meal_level = meal_idx;        

        updateView();
    }
    public void MinusMealCount()
    {
        gl.PlaySound_PlusMinus();
        if (meal_count > 0)
            meal_count--;

        updateView();
    }
    public void PlusMealCount()
    {
        gl.PlaySound_PlusMinus();
        if (meal_count < 3)
            meal_count++;

        updateView();
    }    
    public void SelectGoods(int goods_idx)
    {
        gl.PlaySound_ClickButton();
        // 1 - x flips the flag between 0 and 1.
        goods_selected[goods_idx] = 1 - goods_selected[goods_idx];

        updateView();
    }

    public void Confirm()
    {
        gl.PlaySound_ClickButton();

        // A level with no meals, or meals with no level, both become no meal service, so both
        // values are sent as 0; updateView already priced either case at 0.
        if (meal_level == 0)
            meal_count = 0;
        if (meal_count == 0)
            meal_level = 0;

        //`문자 제거
        inputFieldMemo.text = inputFieldMemo.text.Replace('`', ' ');    

        int goods = 0;
        // Bit i is set when item i is selected: items 0 and 3 give 1 + 8 = 9.
        for (int i = 0; i < 11; i++)
            goods += goods_selected[i] << i;        
            
        int[] cost = new int[3];        
        for (int i = 0; i < 3; i++)
            cost[i] = meal_cost[i] + goods_cost[i];

        // Point is the column-0 total plus 15, the same formula ResponseFromServer stores.
        int point = (cost[0]+15);

        // Fields are joined by a backtick and a space, which is why the memo must not contain
        // backticks.
        string request = string.Format("{0}` {1}` {2}` {3}` {4}` {5}` {6}` {7}` {8}` {9}` {10}` {11}",
            Global.GetRequestID(),
            set_idx, inputFieldMemo.text, meal_level, meal_count, goods, cost[0], cost[1], cost[2], point, gl.UserID, gl.Passwd);
        // Stored data stays unchanged until ResponseFromServer sees the success reply.
        RequestToServer("route/change_cabin_service.php", request, (int)REQUEST.CHANGE_CABIN_SERVICE, 1);
    }

    public void Close()
    {
        gl.PlaySound_ClosingPage();
        // Closing does not save, so local edits are dropped.
        Destroy(gameObject);        
    }

    public void Help()
    {
        gl.PlaySound_HelpButton();
        gl.HelpNum = 6;
        Instantiate(Resources.Load<GameObject>("SubView/HelpVC"));
    }

    /// <summary>
    /// Any reply other than the success string is shown as a network error, and the window stays
    /// open.
    /// </summary>
    override protected void ResponseFromServer(string content, int request_idx)
    {
        if(request_idx == (int)REQUEST.CHANGE_CABIN_SERVICE)
        {
            if (content.Equals("change_cabin_service_ok"))
            {
                // Copies the confirmed local fields into the stored set so later openings load
                // them.
                gl.UserCabinService[set_idx].description = inputFieldMemo.text;
                gl.UserCabinService[set_idx].meal_count = meal_count;
                gl.UserCabinService[set_idx].meal_level = meal_level;

                for (int i = 0; i < 11; i++)
                    gl.UserCabinService[set_idx].supply_goods[i] = goods_selected[i];
                for (int i = 0; i < 3; i++)
                    gl.UserCabinService[set_idx].cost[i] = meal_cost[i] + goods_cost[i];
                gl.UserCabinService[set_idx].point = gl.UserCabinService[set_idx].cost[0] + 15;

                //서비스 세트 변경시 서비스 만족도 계산
                for (int i = 0; i < gl.RouteNum[0]; i++)
                {
                    // Only routes at company index 0 that use this set have their satisfaction
                    // recomputed from their two cities.
                    if (gl.Route[0, i].cabin_service_set == set_idx)
                    {
                        gl.Route[0, i].service_satisfaction = gl.getServiceSatisfaction(gl.Route[0, i].city[0],
                        gl.Route[0, i].city[1],
                        set_idx);
                    }
                }

                // Other views that are open get refreshed before this window closes.
                if (g.select_service_vc != null)
                {
                    g.select_service_vc.calcServiceSatisfaction();
                    g.select_service_vc.updateView();
                }

                //튜토리얼
                if (gl.TutorialOn && gl.TutorialIdx == 27)
                {
                    SceneLoader.tutorialMgr.Next();
                    SetGui.SetButtonDisable(g.select_service_vc.buttonChangeSet);
                    SetGui.SetButtonEnable(g.select_service_vc.buttonNext);
                }

                if (g.investment_vc != null)
                    g.investment_vc.UpdateView();

                Destroy(gameObject);
            }
            else
            {
                showNetworkErrorMessage(content, true);
            }
        }
    }
}
