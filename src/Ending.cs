/*
 * Shows the end-of-game screen: a summary of company 0, an optional plane model tinted in company
 * colours, and a credits-style list of the company's routes that scrolls upward. Start computes
 * sizes, builds a pool of 26 row objects and fills the summary. A coroutine started by StartScroll
 * fades a panel in, loads the airport scene, fades the panel partly back and then moves the list
 * layer up. As the layer moves, scrollViewDidScroll moves rows from one end of the pool to the
 * other, and UpdateScrollView rewrites every row from the shared SceneLoader.gl data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Ending : MonoBehaviour
{
	public Image imagePanel;
	public Image imageTextComplete;
	public Image imageMan;
	public Transform planeModel;

	public Image imageCompanyLogo;
	public Text textCompanyName;
	public Text textCash;
	public Text textValue;
	public Text textRank;
	public Text textBonus;
	public Image imageTGL;

	public GameObject scrollView;
	public GameObject prefab_scroll_list;
	public GameObject scrolling_layer;
	public GameObject scroll_bar;

	/// <summary>
	/// Row count, equal to RouteNum[0] and set in Start.
	/// </summary>
	[HideInInspector] private int total_item_num;

	/// <summary>
	/// Pooled rows, kept in order from top to bottom; each row's name suffix is the route index it
	/// shows.
	/// </summary>
	private List<GameObject> unit_list;
	/// <summary>
	/// Only x is taken from the layer; y stays 0 and is the reference for scroll offsets.
	/// </summary>
	private Vector3 begin_drag_position;
	/// <summary>
	/// Route index shown by the top pooled row.
	/// </summary>
	private int start_main_idx;
	/// <summary>
	/// Prefix of row names; stripping it and parsing the rest gives the row's index.
	/// </summary>
	private string prefab_name = "scroll_content_";
	private bool is_init_complete;

	/// <summary>
	/// Pool size; routes beyond this count reuse row objects by renaming them.
	/// </summary>
	private const int max_display_scroll_num = 26;
	/// <summary>
	/// Gap added to each row's height to get the row pitch.
	/// </summary>
	private const int ofs = 4;

	private int scroll_item_distance;

	/// <summary>
	/// Height of the scrolling layer: all rows plus one screen above and one below.
	/// </summary>
	private float endingLength;
	private bool isScroll = false;
	private float scrollUpSpeed = 3.0f;
	/// <summary>
	/// False while the panel fades in, true once the airport scene has been requested.
	/// </summary>
	private bool isAirportView = false;

	/// <summary>
	/// Screen height in a 1280-wide reference space; a 720x1280 screen gives 1280/720*1280 ≈
	/// 2275.6.
	/// </summary>
	private float screenSizeHeight;

	private GameObject modelling;
	/// <summary>
	/// Eight colourable parts, indexed to match the second index of CompanyPlaneColor.
	/// </summary>
	private Material[] partMaterial;
	private Material modelLogo;


	// Use this for initialization
	void Start()
	{
		SceneLoader.gl.IsEndTurn = true;

		g.game_main_vc.startSlideUICoroutine(-1);
		SceneLoader.MoneyVCmgr.startSlideUICoroutine(1);

		screenSizeHeight = ((1280.0f / Screen.width) * Screen.height);

		Debug.Log("Screen : " + Screen.width + " * " + Screen.height
		          + "    /  Fix Size H : " + screenSizeHeight);

		// For 40 routes, a row height of 60 and a screen of 2275.6: 40*64 + 4551.2 = 7111.2.
		endingLength = (SceneLoader.gl.RouteNum[0] * ((int)prefab_scroll_list.GetComponent<RectTransform>().rect.height + ofs)) + (screenSizeHeight * 2);

		total_item_num = SceneLoader.gl.RouteNum[0];
		int count = 0;
		// Identity order, ItemOrder[i] = i, so row index i shows route i.
		for(int i = 0; i < SceneLoader.gl.RouteNum[SceneLoader.gl.CompanyIndex]; i++)
		{
			SceneLoader.gl.ItemOrder[i] = count;
			count++;
		}

		unit_list= new List<GameObject>();
		begin_drag_position = new Vector3(scrolling_layer.GetComponent<RectTransform>().anchoredPosition.x, 0, 0);
		scroll_item_distance = (int)prefab_scroll_list.GetComponent<RectTransform>().rect.height + ofs;

		// The pool must exist before ResetScrollList positions it and before UpdateScrollView
		// fills it.
		InitScrollList();
		ResetScrollList();
		updateView();

		// The list stays hidden until StartScroll activates it.
		scrollView.SetActive(false);
	}

	/// <summary>
	/// Fills the summary for company 0: logo, name, cash, value, the rank stored in
	/// UserHistory[0,4,0], and a bonus multiplier.
	/// </summary>
	void updateView()
	{
		imageCompanyLogo.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_" + SceneLoader.gl.CompanyLogoIndex[0]);
		textCompanyName.text = SceneLoader.gl.CompanyName[0];
		textCash.text = Currency.currencyL(SceneLoader.gl.CompanyCash);
		textValue.text = Currency.currencyL(SceneLoader.gl.CompanyValue[0]);
		textRank.text = SceneLoader.gl.UserHistory[0, 4, 0].ToString();
		// The multiplier depends on the rank tier: 1 gives 1000, 2–3 give 500, 4–10 give 300,
		// 11–20 give 200, 21–50 give 100, each divided by Reward. For example, rank 2 with Reward
		// 5 shows "X 100". Ranks above 50 clear the text, and ranks below 1 leave it unchanged.
		if(SceneLoader.gl.UserHistory[0, 4, 0] == 1)
		{
			textBonus.text = "X " + (1000 / SceneLoader.gl.Reward);
		}
		else if(SceneLoader.gl.UserHistory[0, 4, 0] == 2 || SceneLoader.gl.UserHistory[0, 4, 0] == 3)
		{
			textBonus.text = "X " + (500 / SceneLoader.gl.Reward);
		}
		else if(SceneLoader.gl.UserHistory[0, 4, 0] >= 4 && SceneLoader.gl.UserHistory[0, 4, 0] <= 10)
		{
			textBonus.text = "X " + (300 / SceneLoader.gl.Reward);
		}
		else if(SceneLoader.gl.UserHistory[0, 4, 0] >= 11 && SceneLoader.gl.UserHistory[0, 4, 0] <= 20)
		{
			textBonus.text = "X " + (200 / SceneLoader.gl.Reward);
		}
		else if(SceneLoader.gl.UserHistory[0, 4, 0] >= 21 && SceneLoader.gl.UserHistory[0, 4, 0] <= 50)
		{
			textBonus.text = "X " + (100 / SceneLoader.gl.Reward);
		}
		else if(SceneLoader.gl.UserHistory[0, 4, 0] > 50)
		{
			textBonus.text = "";
		}
	}

	public void DisableAirplaneModel()
	{
		Destroy(planeModel.gameObject);
	}

	public void SetAirplaneModel()
	{
		// Nothing is shown when the company owns no planes.
		if(SceneLoader.gl.PlaneNum[0] <= 0)
			return;

		SceneLoader.gl.SelectedPlaneIndex = 0;

		// The earlier model is destroyed, so repeated calls keep only one.
		if(modelling != null)
		{
			Destroy(modelling);
		}
		modelling = Instantiate(Resources.Load<GameObject>("Airplane/Modelling/" + SceneLoader.gl.PlaneInfo[SceneLoader.gl.Plane[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedPlaneIndex].model].name));
		modelling.transform.SetParent(planeModel.transform);
		modelling.transform.localPosition = Vector3.zero;
		modelling.transform.localEulerAngles = Vector3.zero;
		// A uniform scale of 62 divided by the model length makes every model span the same size;
		// a length of 31 gives a scale of 2.
		modelling.transform.localScale = new Vector3((62.0f / SceneLoader.gl.PlaneInfo[SceneLoader.gl.Plane[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedPlaneIndex].model].length), (62.0f / SceneLoader.gl.PlaneInfo[SceneLoader.gl.Plane[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedPlaneIndex].model].length), (62.0f / SceneLoader.gl.PlaneInfo[SceneLoader.gl.Plane[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedPlaneIndex].model].length));
		modelling.layer = LayerMask.NameToLayer("UI");

		PlaneRotate p = planeModel.gameObject.GetComponent<PlaneRotate>();
		// Hands the new model's transform to the PlaneRotate on the container.
		p.SendMessage("setModelling", modelling.transform);

		// color set
		partMaterial = new Material[8];
		for(int i = 0; i < 8; i++)
			partMaterial[i] = null;

		// Renderer.materials returns per-object instances, whose names carry the " (Instance)"
		// suffix matched below. Parts a model lacks stay null and are skipped when colouring.
		Material[] materials = modelling.GetComponent<Renderer>().materials;
		for(int i = 0; i < materials.Length; i++)
		{
			if(materials[i].name.Equals("body_1 (Instance)"))
			{
				partMaterial[0] = materials[i];
			}
			else if(materials[i].name.Equals("body_2 (Instance)"))
			{
				partMaterial[1] = materials[i];
			}
			else if(materials[i].name.Equals("body_3 (Instance)"))
			{
				partMaterial[2] = materials[i];
			}
			else if(materials[i].name.Equals("wingTop (Instance)"))
			{
				partMaterial[3] = materials[i];
			}
			else if(materials[i].name.Equals("enginebody (Instance)"))
			{
				partMaterial[4] = materials[i];
			}
			else if(materials[i].name.Equals("backwing_1 (Instance)"))
			{
				partMaterial[5] = materials[i];
			}
			else if(materials[i].name.Equals("backwing_2 (Instance)"))
			{
				partMaterial[6] = materials[i];
			}
			else if(materials[i].name.Equals("body_4 (Instance)"))
			{
				partMaterial[7] = materials[i];
			}
			else if(materials[i].name.Equals("logo (Instance)"))
			{
				modelLogo = materials[i];
			}
		}

		for(int i = 0; i < 8; i++)
		{
			if(partMaterial[i] != null)
			{
				// Company colour channels are stored as 0–255 and scaled to Unity's 0–1 range.
				partMaterial[i].color = new Color((SceneLoader.gl.CompanyPlaneColor[0, i, 0] / 255.0f), (SceneLoader.gl.CompanyPlaneColor[0, i, 1] / 255.0f), (SceneLoader.gl.CompanyPlaneColor[0, i, 2] / 255.0f));
			}
		}
		// end color set
		if(SceneLoader.gl.CompanyLogoIndex[0] < 0)
		{
			// A negative logo index gets a placeholder texture at alpha 0, which hides the decal.
			// Otherwise the logo sprite's texture is shown at full alpha.
			modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
			Color color = modelLogo.color;
			color.a = 0;
			modelLogo.color = color;
		}
		else if(SceneLoader.gl.CompanyLogoIndex[0] >= 0)
		{
			modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + SceneLoader.gl.CompanyLogoIndex[0].ToString()).texture);
			Color color = modelLogo.color;
			color.a = 1;
			modelLogo.color = color;
		}
	}

	public void CloseEnding()
	{
		// Clearing the flag ends the ScrollingView loop at its next check.
		isScroll = false;

		SceneLoader.gl.IsAirportSubView = false;
		SceneLoader.gl.IsAirportView = false;

		SceneLoader.LoadGameMainScene(true, SubviewType.None, SubviewType.None);
		StopCoroutine("ScrollingView");

		SceneLoader.MoneyVCmgr.startSlideUICoroutine(-1);
		SceneLoader.MoneyVCmgr.disableButtonForEnding();
		g.game_main_vc.startSlideUICoroutine(1);
		g.game_main_vc.disableButtonForEnding();

		Destroy(gameObject);
	}

	/// <summary>
	/// Activates the list and starts the scrolling coroutine.
	/// </summary>
	void StartScroll()
	{
		isScroll = true;
		scrollView.SetActive(true);
		StartCoroutine (ScrollingView());
	}

	/// <summary>
	/// Ticks every 0.02 s in three phases. First it raises the panel alpha by 0.02 until opaque,
	/// about 50 ticks. Then it lowers the alpha back to 0.8. Finally it moves the layer up 3 units
	/// per tick until the layer reaches endingLength minus one screen, where the loop stops.
	/// </summary>
	IEnumerator ScrollingView()
	{
		while(isScroll)
		{
			yield return new WaitForSeconds(0.02f);

			if(isAirportView == false)
			{
				imagePanel.color = new Color(imagePanel.color.r, imagePanel.color.g, imagePanel.color.b, imagePanel.color.a + 0.02f);
				if(imagePanel.color.a >= 1)
				{
					isAirportView = true;
					// The airport scene is requested only once, for the first airport of company
					// 0's main city, with Ending as the subview.
					SceneLoader.gl.SelectedCityforAirport = SceneLoader.gl.MainCity[0];
					SceneLoader.gl.SelectedAirportforAirport = 0;
					SceneLoader.gl.IsAirportView = false;
					SceneLoader.LoadAirportScene(SceneLoader.gl.AirportInfo[SceneLoader.gl.SelectedCityforAirport, SceneLoader.gl.SelectedAirportforAirport].background_img, SubviewType.Ending);

					if(SceneLoader.gl.CityInfoOn)   SceneLoader.Pmgr.OnTouchRouteInfoClear(0);
				}
			}
			else
			{
				if(imagePanel.color.a > 0.8f)
				{
					imagePanel.color = new Color(imagePanel.color.r, imagePanel.color.g, imagePanel.color.b, imagePanel.color.a - 0.02f);
				}
				else
				{
					// Scrolling stops when the last screen of the layer is in view.
					if(scrolling_layer.GetComponent<RectTransform>().anchoredPosition.y < endingLength - screenSizeHeight)
					{
						scrolling_layer.GetComponent<RectTransform>().anchoredPosition = new Vector3(scrolling_layer.GetComponent<RectTransform>().anchoredPosition.x, scrolling_layer.GetComponent<RectTransform>().anchoredPosition.y + scrollUpSpeed, 0);
						// Rows are moved first and then all row texts are refreshed.
						scrollViewDidScroll();
						UpdateScrollView();
					}
					else
					{
						isScroll = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Creates the 26 inactive rows once; is_init_complete lets UpdateScrollView run.
	/// </summary>
	private void InitScrollList()
	{
		if (prefab_scroll_list == null)
			return;

		for (int i = 0; i < max_display_scroll_num; i++)
		{
			GameObject tmp = Instantiate(prefab_scroll_list);
			tmp.SetActive(false);
			unit_list.Add(tmp);
		}
		start_main_idx = 0;
		is_init_complete = true;
	}

	private void ResetScrollList()
	{
		RectTransform rb = scrolling_layer.gameObject.GetComponent<RectTransform>();
		rb.sizeDelta = new Vector2(rb.rect.width, endingLength);
		scrolling_layer.GetComponent<RectTransform>().localPosition = new Vector3(begin_drag_position.x, begin_drag_position.y, 0);

		Vector3 pos = scrolling_layer.GetComponent<RectTransform>().position;
		int count = 0;
		foreach(GameObject unit in unit_list)
		{
			unit.transform.name = prefab_name + count.ToString();
			unit.transform.SetParent(scrolling_layer.transform);
			RectTransform rt = unit.GetComponent<RectTransform>();
			rt.localScale = Vector3.one;
			rt.position = pos;
			// Rows start one screen below the layer's top and step down by the row pitch; with a
			// pitch of 64, row 3 sits 192 + screenSizeHeight below it.
			rt.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y - ((count * scroll_item_distance) + screenSizeHeight), 0);
			count++;
		}

		// imageTGL is placed half a screen up from its anchor.
		imageTGL.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, (screenSizeHeight / 2), 0);
	}

	/// <summary>
	/// Rewrites every pooled row: a row whose index is below total_item_num is shown with its route
	/// text, and any other row is hidden.
	/// </summary>
	public void UpdateScrollView()
	{
		if (!is_init_complete)
			return;

		foreach (GameObject obj in unit_list)
		{
			EndingUnit script = obj.GetComponent<EndingUnit>();
			if(SceneLoader.gl != null)
			{
				int index = int.Parse(obj.transform.name.Replace(prefab_name, string.Empty));

				if(index < total_item_num)
				{
					obj.SetActive(true);

					// Finds the route whose ItemOrder equals this row index, falling back to route
					// 0 if none matches.
					int scrollOrderIndex = 0;
					for(int i = 0; i < SceneLoader.gl.RouteNum[SceneLoader.gl.CompanyIndex]; i++)
					{
						if(SceneLoader.gl.ItemOrder[i] == index)
						{
							scrollOrderIndex = i;
							break;
						}
					}

					string routeUsingPlaneName;
					// Slot 0 names the plane; a non-positive id means no plane.
					if(SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, scrollOrderIndex].plane_idx[0] > 0)
					{
						routeUsingPlaneName = "" + SceneLoader.gl.PlaneInfo[SceneLoader.gl.Plane[SceneLoader.gl.CompanyIndex, SceneLoader.gl.getPlaneArrayIndex(SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, scrollOrderIndex].plane_idx[0])].model].name;
					}
					else
					{
						routeUsingPlaneName = "No plane";
					}

					int planeCount = 0;
					// Counts the occupied slots 1–4, but the count is appended only when slot 1 is
					// occupied; slots [7,3,0,5,0] give "Name + 2".
					for(int i = 1; i < 5; i++)
					{
						if(SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, scrollOrderIndex].plane_idx[i] > 0)
						{
							planeCount++;
						}
					}
					if(SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, scrollOrderIndex].plane_idx[1] > 0)
					{
						routeUsingPlaneName = routeUsingPlaneName + " + " + planeCount;
					}

					// Shows "origin - destination  [plane]".
					script.textRoute.text = SceneLoader.gl.City[SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, scrollOrderIndex].city[0]].name + " - " + SceneLoader.gl.City[SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, scrollOrderIndex].city[1]].name + "  [" + routeUsingPlaneName + "]";
				}
				else
				{
					obj.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Moves one row from one end of the pool to the other. When first &lt; last (upward scroll),
	/// the top row goes one pitch below the bottom row. When first &gt; last, the bottom row goes
	/// one pitch above the top row. Equal indices do nothing.
	/// </summary>
	private void UpdateScrollList(int first_idx, int last_idx)
	{
		int dir;
		if ((first_idx < last_idx)) dir = 1;
		else if ((first_idx > last_idx)) dir = -1;
		else return;

		Vector3 next_pos = unit_list[last_idx].GetComponent<RectTransform>().localPosition;
		unit_list[first_idx].GetComponent<RectTransform>().localPosition = new Vector3(next_pos.x, next_pos.y - (dir * scroll_item_distance), 0);

		string name_str = unit_list[first_idx].transform.name;
		int index = int.Parse(name_str.Replace(prefab_name, string.Empty));
		// Renaming by ±26 keeps each name equal to the index shown; top row 0 becomes 26.
		int new_index = index + (dir * max_display_scroll_num);

		unit_list[first_idx].transform.name = prefab_name + new_index.ToString();

		GameObject moveUnit = unit_list[first_idx];
		unit_list.RemoveAt(first_idx);
		// The list is reordered so that index 0 is still the top row.
		if(first_idx < last_idx)
		{
			unit_list.Add(moveUnit);
		}
		else
		{
			unit_list.Insert(0, moveUnit);
		}
		UpdateScrollView();
	}

	/// <summary>
	/// Converts the layer's offset into a row count and moves rows until the pool's window matches
	/// it.
	/// </summary>
	public void scrollViewDidScroll()
	{
		if (scroll_item_distance == 0)
			return;

		Vector3 cur_pos = scrolling_layer.GetComponent<RectTransform>().anchoredPosition;
		// Subtracting one screen accounts for the blank screen above the first row;
		// begin_drag_position.y is 0.
		float diff_y = +(begin_drag_position.y - screenSizeHeight) + cur_pos.y;
		float move_index = diff_y / scroll_item_distance;

		// Example: with a pitch of 64, a screen of 2275.6 and a layer y of 2500, move_index is
		// 3.5. With start 0 and more than 26 routes, 3 rows move (0, 1 and 2 become 26, 27 and 28)
		// and start becomes 3. The loop stops early once the window reaches the last route.
		if (start_main_idx + max_display_scroll_num < total_item_num && move_index > start_main_idx + 1)
		{
			int move = (int)(move_index) - start_main_idx;

			for (int i = 0; i < move; i++)
			{
				UpdateScrollList(0, max_display_scroll_num-1);

				start_main_idx = int.Parse(unit_list[0].transform.name.Replace(prefab_name, string.Empty));

				if (start_main_idx + max_display_scroll_num >= total_item_num)
					break;
			}
		}
		else if (start_main_idx > 0 && move_index < start_main_idx )
		{
			// Scrolling back moves rows from the bottom to the top, one per row of difference,
			// stopping at start 0.
			int move = start_main_idx - (int)(move_index) ;

			for (int i = 0; i < move; i++)
			{
				UpdateScrollList(max_display_scroll_num-1, 0);

				start_main_idx = int.Parse(unit_list[0].transform.name.Replace(prefab_name, string.Empty));

				if (start_main_idx <= 0)
					break;
			}
		}
	}
}
