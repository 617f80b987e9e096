using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picks the cabin-service set of a route (SubView/MakeRoute/SelectServiceVC): a new route's legs
/// from gl.CityForRoute, or the route open in RouteManagement. The choice is kept in
/// gl.SelectServiceSet per leg and its satisfaction in gl.ServiceSatisfaction; Change Set opens
/// CabinServiceVC on the chosen set, which calls back here after an edit.
/// </summary>
public class SelectServiceVC : BaseObject
{
	public Text[] textSetName;
	public Image[] imageSetCheck;
	public Text textSatisfaction;
	public Button buttonChangeSet;
	public Button buttonNext;

	void Start()
	{
		g.select_service_vc = this;

		if (!gl.IsNewRoute)
		{
			gl.MakeRouteIdx = 0;
			gl.SelectServiceSet[0] = gl.Route[gl.CompanyIndex, gl.SelectedRoute].cabin_service_set;
		}

		// In the tutorial the set must be changed before going on.
		if (gl.TutorialOn)
			SetGui.SetButtonDisable(buttonNext);

		calcServiceSatisfaction();
		updateView();
	}

	void OnDestroy()
	{
		if (g.select_service_vc == this)
		{
			g.select_service_vc = null;
		}
	}

	/// <summary>
	/// A stop-over route has two legs (gl.CityForRoute[2] set), each with its own set.
	/// </summary>
	public void calcServiceSatisfaction()
	{
		if (gl.IsNewRoute)
		{
			int leg_num = gl.CityForRoute[2] == -1 ? 1 : 2;
			for (int i = 0; i < leg_num; i++)
			{
				gl.ServiceSatisfaction[i] = gl.getServiceSatisfaction(gl.CityForRoute[i], gl.CityForRoute[i + 1], gl.SelectServiceSet[i]);
			}
		}
		else
		{
			Global.route route = gl.Route[gl.CompanyIndex, gl.SelectedRoute];
			gl.ServiceSatisfaction[0] = gl.getServiceSatisfaction(route.city[0], route.city[1], gl.SelectServiceSet[0]);
		}
	}

	public void updateView()
	{
		for (int i = 0; i < textSetName.Length; i++)
		{
			textSetName[i].text = gl.UserCabinService[i].description;
			imageSetCheck[i].enabled = i == gl.SelectServiceSet[gl.MakeRouteIdx];
		}
		textSatisfaction.text = gl.ServiceSatisfaction[gl.MakeRouteIdx] + "%";
	}

	public void SelectSet(int set_idx)
	{
		gl.PlaySound_ClickButton();
		gl.SelectServiceSet[gl.MakeRouteIdx] = set_idx;
		calcServiceSatisfaction();
		updateView();
	}

	/// <summary>
	/// Switches between the two legs of a stop-over route.
	/// </summary>
	public void SelectLeg(int leg)
	{
		gl.PlaySound_ClickButton();
		gl.MakeRouteIdx = leg;
		updateView();
	}

	public void ChangeSet()
	{
		gl.PlaySound_OpeningSubMenu();
		if (gl.TutorialOn && gl.TutorialIdx == 25)
			SceneLoader.tutorialMgr.Next();
		Instantiate(Resources.Load<GameObject>("SubView/Investment/CabinServiceVC"));
	}

	public void Back()
	{
		gl.PlaySound_BackButton();
		if (gl.IsNewRoute)
			Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/ScheduleFareVC"));
		else
			Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/RouteManagementVC"));
		Destroy(gameObject);
	}

	public void Close()
	{
		if (gl.TutorialOn)
			return;
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}
}
