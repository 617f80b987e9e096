using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plane shop (SubView/BuyPlane/OrderPlaneVC) with three tabs: buy and lease list the models in
/// production this turn, and the used tab holds the UsedPlaneList market. Picking a model hides the
/// shop and opens PlaneDetailVC in ordering mode; the later screens show the shop again through
/// g.order_plane_vc or close it.
/// </summary>
public class OrderPlaneVC : BaseObject
{
	public const int TAB_BUY = 0, TAB_LEASE = 1, TAB_USED = 2;

	public LeftSideButton[] buttonTab;
	public GameObject objModelList;
	public RectTransform rectTrModelList;
	public LeaseModelUnit prefabModelUnit;
	public UsedPlaneList usedPlaneList;

	private int selected_tab;

	void Start()
	{
		g.order_plane_vc = this;
		gl.IsOrdering = false;

		prefabModelUnit.gameObject.SetActive(false);
		for (int i = 0; i < Global.PlaneModelNum; i++)
		{
			if (gl.PlaneInfo[i].time_production <= gl.TurnNum && gl.PlaneInfo[i].time_prod_end > gl.TurnNum)
			{
				addModelUnit(i);
			}
		}

		// Back from a used plane's detail comes to the used tab again.
		selected_tab = gl.IsUsedPlaneDetail ? TAB_USED : TAB_BUY;
		gl.IsUsedPlaneDetail = false;
		updateView();
	}

	void OnEnable()
	{
		g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), 1);
	}

	void OnDisable()
	{
		g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
	}

	void OnDestroy()
	{
		if (g.order_plane_vc == this)
		{
			g.order_plane_vc = null;
		}
	}

	void addModelUnit(int model)
	{
		GameObject obj = Instantiate(prefabModelUnit.gameObject);
		obj.transform.SetParent(rectTrModelList, false);
		obj.SetActive(true);

		LeaseModelUnit unit = obj.GetComponent<LeaseModelUnit>();
		unit.updateUnit(model);
		unit.buttonUnit.onClick.AddListener(() => SelectModel(model));
	}

	void updateView()
	{
		for (int i = 0; i < buttonTab.Length; i++)
		{
			if (i == selected_tab)
				buttonTab[i].select();
			else
				buttonTab[i].deselect();
		}
		objModelList.SetActive(selected_tab != TAB_USED);
		usedPlaneList.gameObject.SetActive(selected_tab == TAB_USED);
	}

	public void SelectTab(int tab)
	{
		gl.PlaySound_ClickButton();
		selected_tab = tab;
		updateView();
	}

	/// <summary>
	/// Starts the order of one model: the cabin starts as all economy seats at 1.2 times the
	/// minimum pitch, the pitch at which seats neither add to nor take from satisfaction, filling
	/// the payload (for a cargo model the payload in tons), with no style, options or upgrades.
	/// </summary>
	public void SelectModel(int model)
	{
		gl.PlaySound_OpeningPage();

		gl.IsOrdering = true;
		gl.IsBuying = selected_tab == TAB_BUY;
		gl.IsRenovation = false;
		gl.BuyPlaneIdx = model;
		for (int i = 0; i < 3; i++)
		{
			gl.BuyPlaneSeatNum[i] = 0;
			gl.BuyPlanePitch[i] = (int)(gl.MinSeatPitch[i] * 1.2f + 0.5f);
			gl.BuyPlaneSeatType[i] = 0;
			gl.BuyPlaneSeat[i] = 0;
			for (int j = 0; j < 4; j++)
				gl.BuyPlaneSeatOption[i, j] = false;
		}
		if (gl.PlaneInfo[model].classnum > 0)
			gl.BuyPlaneSeatNum[0] = (int)(gl.PlaneInfo[model].max_payload * gl.MinSeatPitch[0] / (gl.SeatRatio[0] * gl.BuyPlanePitch[0]));
		else
			gl.BuyPlaneSeatNum[0] = gl.PlaneInfo[model].max_payload;
		gl.BuyPlaneEngine = 0;
		gl.BuyPlaneCoating = 0;
		SeatConfiguration.calcPriceSatisfaction(gl);

		if (gl.TutorialOn && gl.TutorialIdx == 7)
			SceneLoader.tutorialMgr.Next();

		Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC"));
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Ends the ordering; used when the order is left for a used plane's detail.
	/// </summary>
	public void closeSelf()
	{
		gl.IsOrdering = false;
		Destroy(gameObject);
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		closeSelf();
	}
}
