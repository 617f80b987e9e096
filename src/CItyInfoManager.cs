/*
 * Fills the city panel for the city and airport picked on the airport screen: flag, name (tinted
 * when the player's company has a branch there), hub icon, business and travel levels, and the
 * city name value. It also decides whether the promotion and investment buttons are usable.
 * OnEnable refreshes only while the airport view is active, and AirportUIManager.updateTotalView
 * also calls updateView. OnCityInvestment copies the selected city into
 * gl.SelectedInvestmentCityIdx and opens the investment view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CItyInfoManager : MonoBehaviour
{
	public Image imageFlag;
	public Text textCity;
	public Image imagePromo;
	public Image iconHub;
	public Image iconBranch;
	public Text textBusiness;
	public Text textTravel;
	public Text textCityValue;
	
	public Button buttonPromo;
	public Button buttonInvestment;

	/// <summary>
	/// Each sprite pair holds the off state at index 0 and the on state at index 1.
	/// </summary>
	public Sprite[] spriteIconPromo = new Sprite[2];
	public Sprite[] spriteIconHub = new Sprite[2];
	public Sprite[] spriteIconBranch = new Sprite[2];

	void OnEnable()
	{
		if (SceneLoader.gl.IsAirportView)
		{
			updateView();
		}
	}

	public void updateView()
	{
		imageFlag.sprite = SceneLoader.gl.createNationalFlagSprite(SceneLoader.gl.SelectedCityforAirport);

		textCity.text = string.Format("{0}", SceneLoader.gl.City[SceneLoader.gl.SelectedCityforAirport].name);

		if (SceneLoader.gl.City[SceneLoader.gl.SelectedCityforAirport].hub > 0) 
		{
			iconHub.sprite = spriteIconHub[1];
		} 
		else 
		{
			iconHub.sprite = spriteIconHub[0];
		}

		if (SceneLoader.gl.UserCity[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedCityforAirport].branch > 0) 
		{
			iconBranch.sprite = spriteIconBranch[1];
			textCity.color = ImageColor._SkyBlue;
		} 
		else 
		{
			iconBranch.sprite = spriteIconBranch[0];
			textCity.color = ImageColor._White;
		}

		textBusiness.text = SceneLoader.gl.City[SceneLoader.gl.SelectedCityforAirport].busi_level.ToString();
		textTravel.text = SceneLoader.gl.City[SceneLoader.gl.SelectedCityforAirport].tour_level.ToString();
		textCityValue.text = string.Format("{0:0.0}", SceneLoader.gl.UserCity[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedCityforAirport].name_value);
		
		// If a promotion is running at this airport, the promo icon turns on and the button is
		// locked; the investment button is not changed in this branch.
		if (SceneLoader.gl.UserAirport[SceneLoader.gl.SelectedCityforAirport, SceneLoader.gl.SelectedAirportforAirport].promotion > 0)
		{
			imagePromo.sprite = spriteIconPromo[1];
			buttonPromo.interactable = false;
		}
		else
		{
			imagePromo.sprite = spriteIconPromo[0];
			
			bool anyslot = false;
			
			// A promotion needs at least one used slot at any of the city's three airports, not
			// only the selected one.
			for (int i = 0; i < 3; i++)
			{
				if (SceneLoader.gl.UserAirport[SceneLoader.gl.SelectedCityforAirport, i].used_slot > 0)
				{
					anyslot = true;
					break;
				}
			}
			
			if (SceneLoader.gl.PromotionCard > 0 && anyslot == true && !SceneLoader.gl.IsEndTurn && SceneLoader.gl.PromotionCityNum < 2)
			{
                // A new promotion is allowed only more than 23 turns after the last one started.
                // Example: a start turn of 10 enables the button from turn 34.
                if (SceneLoader.gl.UserAirport[SceneLoader.gl.SelectedCityforAirport,SceneLoader.gl.SelectedAirportforAirport].promotion_start_turn + 23 < SceneLoader.gl.TurnNum) 
				{
					buttonPromo.interactable = true;
				}
				else
				{
					buttonPromo.interactable = false;
				}
			}
			else
			{
				buttonPromo.interactable = false;
			}
			
			// The investment button is disabled first and re-enabled only if one of the company's
			// routes starts or ends in this city.
			SetGui.SetButtonDisable(buttonInvestment);
			
			for (int i = 0; i < g.gl.RouteNum[g.gl.CompanyIndex]; i++)
			{
				if (g.gl.Route[g.gl.CompanyIndex, i].city[0] == g.gl.SelectedCityforAirport ||
				    g.gl.Route[g.gl.CompanyIndex, i].city[1] == g.gl.SelectedCityforAirport)
				{
					SetGui.SetButtonEnable(buttonInvestment);
					break;
				}
			}
		}

        // The tutorial overrides both results: promotion is always locked and investment is always
        // available.
        if (SceneLoader.gl.TutorialOn)
        {
            buttonPromo.interactable = false;
            SetGui.SetButtonEnable(buttonInvestment);
        }
	}

	public void OnCityInvestment()
	{
		SceneLoader.gl.PlaySound_OpeningPage();
		
		SceneLoader.gl.SelectedInvestmentCityIdx = SceneLoader.gl.SelectedCityforAirport;
		
        // The investment view is created without a parent.
        Instantiate(Resources.Load<GameObject>("SubView/Investment/CityInvestmentVC"));
	}
}
