/*
 * Drives the airport screen's HUD for the selected city and airport (gl.SelectedCityforAirport,
 * gl.SelectedAirportforAirport): it shows or hides the info panels and button frame, fills each
 * facility row with cost, count, usage gauge and colour, and opens the matching sub-view prefab
 * when a button is pressed. OnEnable decides between the ending screens, the normal airport view
 * and the hidden state. updateView reads totalFuelTank, so countFuelTank must run before it, and
 * OnEnable and updateTotalView both keep that order. Back and BackForRouteOpen clear the
 * airport-view flags in the shared gl state and refresh the screens that depend on them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Etc.Classes.Lang;

using UnityEngine.EventSystems;

public class AirportUIManager : BaseObject
{
	public AirportManager _AirportManager;
	Animator _uiAnimator;

	public AirportInfoManager _AirportInfoManager;
	public CItyInfoManager _CityInfoManager;

	public GameObject _ButtonFrame;

	public Button buttonSlot;
	public Text textSlotCost;
	public Text textUsedSlot;
	public Text textOwnedSlot;
	public Text textSlotPer;
	public Image imageSlotPer;

	public Button buttonCounter;
	public Text textCounterNum;
	public Text textCounterPer;
	public Image imageCounterPer;
	public Text textCounterCost;

	public Button buttonOffice;
	public Text textOfficeNum;
	public Text textOfficePer;
	public Image imageOfficePer;
	public Text textOfficeCost;  

	public Button buttonTank;
	public Text textTankNum;
	public Text textTankPer;
	public Image imageTankPer;
	public Text textTankCost;  

	public Button buttonCargo;
	public Text textCargoCost;   

	public Button buttonMaintenance;
	public Text textMaintenanceCost;

	public Button buttonLounge;
	public Text textLoungeCost;

	public Button buttonHelp;
	public Button buttonBack;
	
	/// <summary>
	/// Sum of fuel_tank over every entry countFuelTank visits, cached so the tank gauge in
	/// updateView can divide by it; it is stale until countFuelTank runs again.
	/// </summary>
	int totalFuelTank;

	protected override void Awake()
	{
		// Registers this instance as the global airport UI so other code can reach it; Back sets
		// the reference back to null.
		g.airport_ui_manager = this;
		base.Awake ();

		_uiAnimator = GetComponent<Animator>();
	}

	void OnEnable()
	{
		// In the ending state the normal panels are hidden and a scene-specific ending view is
		// spawned, and the early return skips all facility updates.
		if (g.gl.IsEnding)
		{
			setEndingUI();

			// The scene name picks the prefab: "Airport" spawns EndingVC, "AirportNight" spawns
			// GameCompleteVC and also turns on the camera rig's ending particles; any other scene
			// spawns nothing.
			if (SceneManager.GetActiveScene().name.Equals("Airport"))
			{
				Instantiate(Resources.Load<GameObject>("SubView/Misc/EndingVC"));
			}
			else if (SceneManager.GetActiveScene().name.Equals("AirportNight"))
			{
				Instantiate(Resources.Load<GameObject>("SubView/Misc/GameCompleteVC"));
				_AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>()._endingParticle.SetActive(true);
			}
			return;
		}

		if (gl.IsAirportView)
		{
			_AirportInfoManager.gameObject.SetActive(true);
			_CityInfoManager.gameObject.SetActive(true);
			_ButtonFrame.SetActive(true);
			// Must run before updateView, whose fuel tank gauge divides by totalFuelTank.
			countFuelTank();

            if (gl.TutorialOn)
            {
                // Tutorial step 17 advances as soon as this screen opens.
                if (gl.TutorialIdx == 17)
                {
                    SceneLoader.tutorialMgr.Next();
                }
            }

            updateView();
		}
        else
        {
            _AirportInfoManager.gameObject.SetActive(false);
            _CityInfoManager.gameObject.SetActive(false);
            _ButtonFrame.SetActive(false);
        }
	}

	public void setEndingUI()
	{
		_AirportInfoManager.gameObject.SetActive(false);
        _CityInfoManager.gameObject.SetActive(false);
		_ButtonFrame.SetActive(false);
	}

	/// <summary>
	/// Rebuilds the total from zero on each call, summing fuel_tank for first indices 0 to 486 and
	/// second indices 0 to 2.
	/// </summary>
	void countFuelTank()
	{
		totalFuelTank = 0;
		for (int h = 0; h < 487; h++)
		{
			for (int i = 0; i < 3; i++)
			{
				totalFuelTank += gl.UserAirport[h,i].fuel_tank;
			}
		}
	}

	public void updateTotalView()
	{
		// The tank total is refreshed first because updateView below reads it; the info panels and
		// the airport's sub-building and sub-business displays are refreshed in the same pass.
		countFuelTank();

		_AirportInfoManager.updateView();
		_CityInfoManager.updateView();

		updateView();

		_AirportManager.updateSubBuiding();
		_AirportManager.updateSubBusiness();
	}

    void updateView()
    {
        if (gl == null) return;

        // The language table is looked up on every refresh, so a change to gl.Language shows up on
        // the next update.
        var lang = new Lang("language", "airport_ui_" + gl.Language);

        if(!gl.TutorialOn)
        {
            SetGui.SetButtonEnable(buttonSlot);

            // Without owned slots, each facility button is enabled only if that facility count is
            // nonzero; once any slot is owned, every facility button is enabled.
            if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot == 0) // No ownership
            {
                if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter == 0)
                {
                    SetGui.SetButtonDisable(buttonCounter);
                }
                else
                {
                    SetGui.SetButtonEnable(buttonCounter);
                }

                if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office == 0)
                {
                    SetGui.SetButtonDisable(buttonOffice);
                }
                else
                {
                    SetGui.SetButtonEnable(buttonOffice);
                }

                if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge == 0)
                {
                    SetGui.SetButtonDisable(buttonLounge);
                }
                else
                {
                    SetGui.SetButtonEnable(buttonLounge);
                }

                if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank == 0)
                {
                    SetGui.SetButtonDisable(buttonTank);
                }
                else
                {
                    SetGui.SetButtonEnable(buttonTank);
                }

                if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse == 0)
                {
                    SetGui.SetButtonDisable(buttonCargo);
                }
                else
                {
                    SetGui.SetButtonEnable(buttonCargo);
                }

                if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].mnt_depot == 0)
                {
                    SetGui.SetButtonDisable(buttonMaintenance);
                }
                else
                {
                    SetGui.SetButtonEnable(buttonMaintenance);
                }
            }
            else // With owner
            {
                SetGui.SetButtonEnable(buttonCounter);
                SetGui.SetButtonEnable(buttonOffice);
                SetGui.SetButtonEnable(buttonLounge);
                SetGui.SetButtonEnable(buttonTank);
                SetGui.SetButtonEnable(buttonCargo);
                SetGui.SetButtonEnable(buttonMaintenance);
            }
        }
        else // Tutorial Mode
        {
            // In tutorial mode only the slot button can be active, and only at step 18; help and
            // every facility button are disabled.
            if(gl.TutorialIdx == 18)
                SetGui.SetButtonEnable(buttonSlot);
            else
                SetGui.SetButtonDisable(buttonSlot);

			SetGui.SetButtonDisable(buttonCounter);
            SetGui.SetButtonDisable(buttonOffice);
            SetGui.SetButtonDisable(buttonLounge);
            SetGui.SetButtonDisable(buttonTank);
            SetGui.SetButtonDisable(buttonCargo);
            SetGui.SetButtonDisable(buttonMaintenance);
            SetGui.SetButtonDisable(buttonHelp);
        }

		// fillAmount maps usage t in 0..1 to 0.11 + 0.78 * t, so even a tiny usage shows a visible
		// sliver. Example: 3 of 4 slots used gives t = 0.75, fillgauge = 0.89 - 0.585 = 0.305,
		// fillAmount 0.695, text "75.0%".
		if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot > 0)
		{
			buttonSlot.image.color = Color.white;

			textSlotCost.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_cost.ToString() + "K/" + lang.getString("month");
			textUsedSlot.text = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot.ToString();
			textOwnedSlot.text = "/" + gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot.ToString();

			if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot > 0)
			{
				float fillgauge = 0.89f - (0.89f - 0.11f) * (Mathf.InverseLerp(0, gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot, gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot));
				imageSlotPer.fillAmount = 1f - fillgauge;

				float per = (float)gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot / (float)gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot * 100f;
				textSlotPer.text = string.Format("{0:f1}", per) + "%";

				// Colour bands: above 80 % red, above 60 % yellow, otherwise light green; the 75 %
				// example above is yellow.
				if(per > 80f)
				{
					imageSlotPer.color = ImageColor._Red;
				}
				else if(per > 60f)
				{
					imageSlotPer.color = ImageColor._Yellow;
				}
				else
				{
					imageSlotPer.color = ImageColor._LightGreen;
				}
			}
			else
			{
				imageSlotPer.fillAmount = 0;
				textSlotPer.text = "0%";
			}
		}
		else
		{
			// Without owned slots the row is greyed and shows fixed zero text that does not come
			// from the language table.
			buttonSlot.image.color = Color.gray;

			textSlotCost.text = "0 /mo";
			textUsedSlot.text = "0";
			textOwnedSlot.text = "/ 0";
			imageSlotPer.fillAmount = 0;
			textSlotPer.text = "0%";
		}

		// The cost line is filled whether or not a counter exists, so the price stays visible on a
		// greyed button.
		textCounterCost.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_cost.ToString() + "K/" + lang.getString("month");

		if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter > 0)
		{
			buttonCounter.image.color = Color.white;

			textCounterNum.text = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter.ToString();

			if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage == 0f)
			{
				imageCounterPer.fillAmount = 0f;
				textCounterPer.text = "0%";
			}
			else
			{
				float fillgauge = 0.89f - (0.89f - 0.11f) * (Mathf.InverseLerp(0f, 100f, gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage));
				imageCounterPer.fillAmount = 1 - fillgauge;

				textCounterPer.text = string.Format("{0:f1}", gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage) + "%";

				// The red and yellow thresholds move up by 5 points per unit of gl.EmployeeRate.
				// Example: EmployeeRate 2 turns the gauge red above 90 and yellow above 70.
				if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage > (gl.EmployeeRate * 5) + 80f)
				{
					imageCounterPer.color = ImageColor._Red;
				}
				else if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage > (gl.EmployeeRate * 5) + 60f)
				{
					imageCounterPer.color = ImageColor._Yellow;
				}
				else
				{
					imageCounterPer.color = ImageColor._LightGreen;
				}
			}
		}
		else
		{
			buttonCounter.image.color = Color.gray;

			textCounterNum.text = "-";
			imageCounterPer.fillAmount = 0f;
		}

		textOfficeCost.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_cost.ToString() + "K/" + lang.getString("month");

		if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office > 0)
		{
			buttonOffice.image.color = Color.white;

			textOfficeNum.text = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office.ToString();

			if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage == 0f)
			{
				imageOfficePer.fillAmount = 0f;
				textOfficePer.text = "0%";
			}
			else
			{
				float fillgauge = 0.89f - (0.89f - 0.11f) * (Mathf.InverseLerp(0f, 100f, gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage));
				imageOfficePer.fillAmount = 1 - fillgauge;

				textOfficePer.text = string.Format("{0:f1}", gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage) + "%";

				if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage > (gl.EmployeeRate * 5) + 80f)
				{
					imageOfficePer.color = ImageColor._Red;
				}
				else if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage > (gl.EmployeeRate * 5) + 60f)
				{
					imageOfficePer.color = ImageColor._Yellow;
				}
				else
				{
					imageOfficePer.color = ImageColor._LightGreen;
				}
			}
		}
		else
		{
			buttonOffice.image.color = Color.gray;

			textOfficeNum.text = "-";
			imageOfficePer.fillAmount = 0f;
		}

		textTankCost.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fueltank_cost.ToString() + "K/" + lang.getString("month");

		if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank > 0)
		{
			buttonTank.image.color = Color.white;

			textTankNum.text = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank.ToString();

			// This check avoids a division by zero when no fuel is held or no tanks exist
			// anywhere.
			if(gl.HoldingFuel == 0 || 80 * totalFuelTank == 0)
			{
				imageTankPer.fillAmount = 0f;
				textTankPer.text = "0%";
			}
			else
			{
				// Like the slot, counter and office gauges, this fill is set to 1 - fillgauge.
				float fillgauge = 0.89f - (0.89f - 0.11f) * (Mathf.InverseLerp(0f, 1f, gl.HoldingFuel / (80 * totalFuelTank)));
				imageTankPer.fillAmount = 1f - fillgauge;

				textTankPer.text = string.Format("{0:f1}", (gl.HoldingFuel / (80 * totalFuelTank) * 100f));
			}
		}
		else
		{
			buttonTank.image.color = Color.gray;

			textTankNum.text = "-";
			imageTankPer.fillAmount = 0f;
		}

		// Cargo, maintenance and lounge rows have no gauge; only their cost text and button tint
		// change.
		textCargoCost.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse_cost.ToString() + "K/" + lang.getString("month");

		if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse > 0)
		{
			buttonCargo.image.color = Color.white;
		}
		else
		{
			buttonCargo.image.color = Color.gray;
		}

		textMaintenanceCost.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].mnt_depot_cost.ToString() + "K/" + lang.getString("month");

		if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].mnt_depot > 0)
		{
			buttonMaintenance.image.color = Color.white;
		}
		else
		{
			buttonMaintenance.image.color = Color.gray;
		}

		textLoungeCost.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_cost.ToString() + "K/" + lang.getString("month");

		if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge > 0)
		{
			buttonLounge.image.color = Color.white;
		}
		else
		{
			buttonLounge.image.color = Color.gray;
		}

        // During the tutorial the back button is usable only at step 21, so the player cannot
        // leave the screen at any other step.
        if(SceneLoader.gl.TutorialOn)
        {
            if(SceneLoader.gl.TutorialIdx == 21)
            {
                SetGui.SetButtonEnable(buttonBack);
            }
            else
            {
                SetGui.SetButtonDisable(buttonBack);
            }
        }
	}

	public void Slot()
	{
		gl.SelectedFacility = 0;

		// Requests are refused once owned slots reach three quarters of the airport's total.
		// Example: total_slot 20 gives a limit of 15, so owning 15 shows the message box and no
		// view opens.
		if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot >= gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot * 0.75f)
		{
			showMessageBox(2, 215);
			return;
		}

		gl.PlaySound_OpeningPage();

		gl.IsAirportSubView = true;

		// Sub-views are parented to this UI's parent so they share its canvas.
		var vc = Instantiate(Resources.Load<GameObject>("SubView/AirportScene/RequestSlotsVC"));
		vc.transform.SetParent(this.transform.parent);

        if (gl.TutorialOn)
        {
            if(gl.TutorialIdx == 18)
            {
                SceneLoader.tutorialMgr.Next();
            }                
		}
	}

	public void RequestSub()
	{
		gl.PlaySound_OpeningPage();

		// The clicked button's tag must be a numeric string; int.Parse throws if it is not. The
		// value then becomes gl.SelectedFacility for the sub-view.
		gl.SelectedFacility = int.Parse(EventSystem.current.currentSelectedGameObject.tag);
		gl.IsAirportSubView = true;

		// Only facility 3 triggers a camera animation before the request view opens.
		if (gl.SelectedFacility == 3)
		{
			_AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>().setCameraAnimation(gl.SelectedFacility);
		}

		var vc = Instantiate(Resources.Load<GameObject>("SubView/AirportScene/RequestSubVC"));
		vc.transform.SetParent(this.transform.parent);
	}

	public void BuildSub()
	{
		gl.PlaySound_OpeningPage();

		gl.SelectedFacility = int.Parse(EventSystem.current.currentSelectedGameObject.tag);
		gl.IsAirportSubView = true;

		if (gl.SelectedFacility == 4 || gl.SelectedFacility == 5) // 창고 정비소
		{
			_AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>().setCameraAnimation(gl.SelectedFacility);
		}

		var vc = Instantiate(Resources.Load<GameObject>("SubView/AirportScene/BuildSubVC"));
		vc.transform.SetParent(this.transform.parent);
	}

	public void AirportManagement()
	{
		gl.PlaySound_OpeningPage();

		gl.IsAirportSubView = true;

		var vc = Instantiate(Resources.Load<GameObject>("SubView/AirportScene/AirportManagementVC"));
		vc.transform.SetParent(this.transform.parent);
	}

	public void ViewRoute()
	{
		gl.PlaySound_OpeningPage();

		var vc = Instantiate(Resources.Load<GameObject>("SubView/RouteList/RouteListByAirportVC"));
		vc.transform.SetParent(this.transform.parent);
	}

	public void CompanyList()
	{
		gl.PlaySound_OpeningPage();

		gl.IsAirportSubView = true;
			
		var vc = Instantiate(Resources.Load<GameObject>("SubView/AirportScene/CompanyListVC"));
		vc.transform.SetParent(this.transform.parent);
	}

	public void BuyAirport()
	{
		// Only an airport with own == 0 can be bought. If the player's company
		// (gl.UserIDNum[gl.CompanyIndex]) already owns any of the city's three airports, a message
		// box appears instead of the purchase view.
		if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].own == 0)
		{
			bool already = false;
			
			for(int i = 0; i < 3; i++)
			{
				if(gl.AirportInfo[gl.SelectedCityforAirport, i].own == gl.UserIDNum[gl.CompanyIndex])
				{
					already = true;
					break;
				}
			}
			
			if(already)
			{	
				showMessageBox(1, 113);
			}
			else
			{
				gl.PlaySound_OpeningPage();

				gl.IsAirportSubView = true;
					
				var vc = Instantiate(Resources.Load<GameObject>("SubView/AirportScene/BuyAirportVC"));
				vc.transform.SetParent(this.transform.parent);
			}
		}
	}

	public void UpgradeAirport()
	{
		// The upgrade view opens only when the selected airport belongs to the player's company;
		// otherwise the call does nothing.
		if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].own == gl.UserIDNum[gl.CompanyIndex])
		{
			gl.PlaySound_OpeningPage();

			gl.IsAirportSubView = true;
			
			var vc = Instantiate(Resources.Load<GameObject>("SubView/AirportScene/UpgradeAirportVC"));
			vc.transform.SetParent(this.transform.parent);
		}
	}

	public void SubBusiness(int business_type)
	{
		gl.PlaySound_OpeningPage();
		
		gl.IsAirportSubView = true;

		_AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>().setCameraAnimation(business_type);

		GameObject vc = Instantiate(Resources.Load<GameObject>("SubView/AirportScene/SubBusinessVC"));
		vc.transform.SetParent(this.transform.parent);
		// The business type is passed to the new view after it is created and parented, so the
		// camera and the view both use the same type.
		vc.GetComponent<SubBusinessManager>().setBusinessType(business_type);
	}

	public void AirportDesign()
	{
		// Each call toggles design mode, and the animator's IsUIHide bool follows it, hiding the
		// HUD while design mode is on.
		_AirportManager.isAirportDesingMode = !_AirportManager.isAirportDesingMode;
		_uiAnimator.SetBool("IsUIHide", _AirportManager.isAirportDesingMode);
		Debug.Log("Design Mode State :" + _AirportManager.isAirportDesingMode);
	}

	public void Promotion()
	{
		gl.PlaySound_OpeningPage();
		
		gl.IsAirportSubView = true;
		
		var vc = Instantiate(Resources.Load<GameObject>("SubView/PromotionVC"));
		vc.transform.SetParent(this.transform.parent);
	}

	public void Back()
	{
		gl.PlaySound_BackButton();

		gl.IsAirportSubView = false;
		gl.IsAirportView = false;

		// Refreshes whichever airport list is visible, the full list or the user's own list, so it
		// reflects changes made here before the main scene loads.
		if(g.airport_list_manager_vc != null)
		{
			if(g.airport_list_manager_vc.FrameAirportList.activeSelf)
			{ 
				g.airport_list_manager_vc.FrameAirportList.GetComponent<AirportList>().scrollView.UpdateScrollView();
			}
			else
			{
				g.airport_list_manager_vc.FrameUserAirportList.GetComponent<UserAirportList>().scrollView.UpdateScrollView();
			}
		}

		// The global reference is cleared after the main scene load is requested.
		SceneLoader.LoadGameMainScene(false,SubviewType.AirportUI,SubviewType.None);
		g.airport_ui_manager = null;
	}

	public void BackForRouteOpen()
	{
		gl.PlaySound_ClosingPage();

		gl.IsAirportSubView = false;
		gl.IsAirportView = false;

		// Counts the routes in row 0 of gl.Route whose cs is 0, 3 or 4, scanning the first
		// gl.RouteNum[gl.CompanyIndex] entries.
		int cnt = 0;
		for (int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++)
		{
			if (gl.Route[0, i].cs == 0 || gl.Route[0, i].cs == 3 || gl.Route[0, i].cs == 4)
			{
				cnt++;
			}
		}

		// Sets the new-quest flag when the count meets the target of a tier at or above
		// gl.QuestComplete[0]. Example: QuestComplete[0] = 2 skips tiers 0 and 1, and the flag is
		// set if cnt >= QuestRouteNum[2].
		for (int i = 0; i < 5; i++)			//Check First Quest
		{
			if (cnt >= gl.QuestRouteNum[i])
			{
				if (gl.QuestComplete[0] - 1 < i)
				{
					gl.IsNewQuestComplete = true;
					break;
				}
			}
		}

		// Unlike Back, no scene is loaded here; only the city labels and the main view's instant
		// buttons are refreshed.
		SceneLoader.Cmgr.SetCityLabel();

		if (g.game_main_vc != null)
		{
			g.game_main_vc.updateInstantButton();
		}

		if (gl.TutorialOn)
		{
			// From tutorial step 30 onward, closing this screen advances the tutorial.
			if(gl.TutorialIdx >= 30) 
			{
				SceneLoader.tutorialMgr.Next();	
			}
		}
	}
}
