/*
 * Fills one row of the city investment scroll list. UpdateUnit turns the row position into a city
 * index through the owner list's CurrentCityList, then shows flag, name, hub mark, monthly cost,
 * name value, investment cost and a 9-step gauge from gl.UserCity for the current company. Init
 * must run first because it stores the owner whose gauge sprites and SelectUnit this row uses.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class CityInvestmentListUnit : ScrollViewUnit
{
    public Image imageFlag;
    public Text textCity;

    public Image imageHub;
    public Text textRunningCost;
    public Image[] imageInvestLevel = new Image[9];
    public Text textNameValue;
    public Text textInvestCost;

    Global gl;
    CityInvestmentListVC city_investment_list_vc;

    public override void Init(MonoBehaviour _unit_controller)
    {
        base.Init(_unit_controller);        
        gl = SceneLoader.gl;
        city_investment_list_vc = _unit_controller as CityInvestmentListVC;
    }

    public override void UpdateUnit(int _main_idx)
    {
        main_idx = _main_idx;

        // _main_idx is a position in CurrentCityList, not a city index.
        int city_idx = g.city_investment_list_vc.CurrentCityList[_main_idx];

        //국기
        imageFlag.sprite = gl.createNationalFlagSprite(city_idx);

        //도시명

        textCity.text = gl.City[city_idx].name;
        // The name is gray when the company has no branch there (branch <= 0), sky blue otherwise.
        if (gl.UserCity[gl.CompanyIndex, city_idx].branch <= 0)
        {
            textCity.color = ImageColor._Gray;
        }
        else
        {
            textCity.color = ImageColor._SkyBlue;
        }

        //허브
        if(gl.City[city_idx].hub <= 0)
        {            
            imageHub.gameObject.SetActive(false);
        }
        else
        {     
            imageHub.gameObject.SetActive(true);
        }

        //월별 지출
        textRunningCost.text = Currency.currencyDollorK(gl.UserCity[gl.CompanyIndex, city_idx].branch_exp);

        //지명도
        textNameValue.text = string.Format("{0:F1}", gl.UserCity[gl.CompanyIndex, city_idx].name_value);

        //투자비
        textInvestCost.text = Currency.currencyDollorK(gl.UserCity[gl.CompanyIndex, city_idx].invest_cost);

        //투자 단계
        for (int i = 0; i < 9; i++)
        {
            // The first invest_level slots get sprites 1 to the level: invest_level 3 gives
            // sprites 1, 2, 3 and sprite 0 for the other six.
            if (i < gl.UserCity[gl.CompanyIndex, city_idx].invest_level)
                imageInvestLevel[i].sprite = city_investment_list_vc.spriteGuage[i + 1];
            else
                imageInvestLevel[i].sprite = city_investment_list_vc.spriteGuage[0];
        }
    }

    public void SelectUnit()
    {
        // Passes the list position; the owner maps it to the city.
        city_investment_list_vc.SelectUnit(main_idx);
    }
}
