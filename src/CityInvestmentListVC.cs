/*
 * Lists the current company's cities that have a positive name value, shows totals for route
 * cities, invested cities and total investment, and lets the player sort the list and open a city.
 * Start runs initData, which registers this list, builds CurrentCityList, computes the totals and
 * starts the scroll view with the name order; it then runs updateText and updateView. GetOrder
 * turns a sort key into a rank for each list entry, and the scroll view uses those ranks as the
 * item order. sort_up and sort_by are static, so they keep their values for the next list,
 * although the first order always uses key 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;
/// <summary>
/// 도시 이름, 월별 지출 , 지명도, 투자금액, 단계 
/// 오름차순, 내림차순
/// </summary>
public class CityInvestmentListVC : BaseObject
{
    public Text textTitle;        
    public Text textRouteCityText, textRouteCity;
    public Text textInvestCityText, textInvestCity;
    public Text textInvestCostText, textInvestCost;

    public Sprite[] spriteGuage = new Sprite[10];

    public ScrollViewController scrollView;

    Etc.Classes.Lang.Lang lang_mgr;

    /// <summary>
    /// City indices (0 to 486) in scan order; row positions index into this list.
    /// </summary>
    public List<int> CurrentCityList = new List<int>();

    int total_item_num;

    int route_city_num;
    int invest_city_num;
    int total_invest_cost;


    /// <summary>
    /// True mirrors GetOrder's ranks to reverse the order.
    /// </summary>
    static bool sort_up = false;
    static int sort_by = 0; //0: 도시명, 1: 월별지출, 2: 지명도, 3: 투자금, 4: 단계

    void Start()
    {
        initData();
        updateText();
                
        updateView();
    }

    void updateText()
    {
        lang_mgr = new Lang("language", "city_investment_" + gl.Language);
        textTitle.text = lang_mgr.getString("title");
        textRouteCityText.text = lang_mgr.getString("route_city");
        textInvestCityText.text = lang_mgr.getString("invest_city");
        textInvestCostText.text = lang_mgr.getString("total_invest_cost");
    }

    // 도시 리스트에 필요한 데이터 셋팅
    void initData()
    {
        // Rows look up CurrentCityList through this registration, so it must be in place before
        // the scroll view creates rows.
        g.city_investment_list_vc = this;

        CurrentCityList.Clear();

        // Zeroed here because updateTotalInfo only adds to these counters.
        route_city_num = 0;
        invest_city_num = 0;
        total_invest_cost = 0;

        for (int i = 0; i < 487; i++)
        {
            // Only cities with a positive name value are listed.
            if (gl.UserCity[gl.CompanyIndex, i].name_value > 0.0f)
            {
                CurrentCityList.Add(i);
            }                
        }

        updateTotalInfo();
        scrollView.Init(transform.GetComponent<Canvas>(), this, 16, 487, GetOrder(0));
    }

    public void updateTotalInfo()
    {
        //경유도시 계산을 위한 배열 초기화
        bool[] isRouteCityArray = new bool[487];
        // Marks both end cities of each route, so a city on several routes is counted once.
        for (int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++)
        {
            isRouteCityArray[gl.Route[gl.CompanyIndex, i].city[0]] = true;
            isRouteCityArray[gl.Route[gl.CompanyIndex, i].city[1]] = true;
        }

        for (int i = 0; i < 487; i++)
        {
            if (isRouteCityArray[i])
                route_city_num++;

            // Only cities with an investment level above 0 count toward the invested total and the
            // cost sum.
            if (gl.UserCity[gl.CompanyIndex, i].invest_level > 0)
            {
                invest_city_num++;
                total_invest_cost += gl.UserCity[gl.CompanyIndex, i].invest_cost;
            }
        }
    }

    void updateView()
    {
        textRouteCity.text = route_city_num.ToString();
        textInvestCity.text = invest_city_num.ToString();
        textInvestCost.text = Currency.currencyDollorK(total_invest_cost);
    }

    // 정렬버튼
    public void SortUnit(int _sort_by)
    {
        gl.PlaySound_SortingButton();
        //현재 선택된 버튼을 또 클릭한 경우 오름차순 <-> 내림차순
        if (sort_by == _sort_by)
        {
            // Clicking the active key flips the direction; choosing a new key keeps the current
            // direction.
            sort_up = !sort_up;
        }

        sort_by = _sort_by;

        scrollView.SetItemOrder(GetOrder(_sort_by));
    }

    private int[] GetOrder(int sort_by)
    {
        // Each entry's rank is the number of pairwise comparisons it wins, which gives each entry
        // a distinct position from 0 to n-1 in ascending order; ties credit the later entry, so
        // ranks never repeat.
        total_item_num = CurrentCityList.Count;
        int[] item_order = new int[total_item_num];

        switch (sort_by)
        {
            //이름순 정렬
            case 0:
                for (int i = 0; i < total_item_num - 1; i++)
                {
                    for (int j = i + 1; j < total_item_num; j++)
                    {
                        //비교결과 (this >x)면 1 (this<x)면 -1 (this==x)면 0, null은 1로 간주
                        int aa = gl.City[CurrentCityList[i]].name.CompareTo(gl.City[CurrentCityList[j]].name);
                        // Only a result of exactly 1 counts as greater; any other result credits
                        // entry j.
                        if (aa == 1)
                        {
                            item_order[i]++;
                        }
                        else
                        {
                            item_order[j]++;
                        }
                    }
                }
                break;
            //월별지출내림차순 정렬
            case 1:
                // With branch_exp values 5, 2, 9: pair (0,1) raises rank 0, and pairs (0,2) and
                // (1,2) raise rank 2, giving ranks 1, 0, 2.
                for (int i = 0; i < total_item_num - 1; i++)
                {
                    for (int j = i + 1; j < total_item_num; j++)
                    {
                        if (gl.UserCity[gl.CompanyIndex, CurrentCityList[i]].branch_exp >
                            gl.UserCity[gl.CompanyIndex, CurrentCityList[j]].branch_exp)
                        {
                            item_order[i]++;
                        }
                        else
                        {
                            item_order[j]++;
                        }
                    }
                }
                break;
            //지명도내림차순 정렬
            case 2:
                for (int i = 0; i < total_item_num - 1; i++)
                {
                    for (int j = i + 1; j < total_item_num; j++)
                    {
                        if (gl.UserCity[gl.CompanyIndex, CurrentCityList[i]].name_value >
                            gl.UserCity[gl.CompanyIndex, CurrentCityList[j]].name_value)
                        {
                            item_order[i]++;
                        }
                        else
                        {
                            item_order[j]++;
                        }
                    }
                }
                break;
            //투자금액순 정렬    
            case 3:
                for (int i = 0; i < total_item_num - 1; i++)
                {
                    for (int j = i + 1; j < total_item_num; j++)
                    {
                        if (gl.UserCity[gl.CompanyIndex, CurrentCityList[i]].invest_cost >
                            gl.UserCity[gl.CompanyIndex, CurrentCityList[j]].invest_cost)
                        {
                            item_order[i]++;
                        }
                        else
                        {
                            item_order[j]++;
                        }
                    }
                }
                break;
            //단계
            case 4:
                for (int i = 0; i < total_item_num - 1; i++)
                {
                    for (int j = i + 1; j < total_item_num; j++)
                    {
                        if (gl.UserCity[gl.CompanyIndex, CurrentCityList[i]].invest_level >
                            gl.UserCity[gl.CompanyIndex, CurrentCityList[j]].invest_level)
                        {
                            item_order[i]++;
                        }
                        else
                        {
                            item_order[j]++;
                        }

                    }
                }
                break;
        }

        //내림차순 정렬
        if (sort_up)
        {
            // Copies the ranks, then mirrors each one as n - rank - 1: with n = 3, ranks 1, 0, 2
            // become 1, 2, 0.
            int[] tmp_item_order = new int[total_item_num];
            for (int i = 0; i < total_item_num; i++)
            {
                tmp_item_order[i] = item_order[i];
            }
            for (int i = 0; i < total_item_num; i++)
            {
                item_order[i] = total_item_num - tmp_item_order[i] - 1;
            }
        }

        return item_order;
    }

    //개별 도시 투자 화면
    public void SelectUnit(int unit_idx)
    {
        gl.PlaySound_OpeningPage();
        // Converts the list position to a city index before opening the single-city view.
        g.gl.SelectedInvestmentCityIdx = CurrentCityList[unit_idx];
        Instantiate(Resources.Load<GameObject>("SubView/Investment/CityInvestmentVC"));
    }

    // 닫기
    public void OnClose()
    {
        // Clears the registration made in initData before the object is destroyed.
        g.city_investment_list_vc = null;
        gl.PlaySound_ClosingPage();
        Destroy(gameObject);
    }
}
