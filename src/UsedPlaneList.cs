/*
 * Lists used planes for sale, fetched from the server, in a scroll view. The list can be sorted by
 * model, lifespan, value or price, ascending or descending. Start sets up 100 empty entries,
 * restores the sort settings kept in static fields and sends the request. ResponseFromServer fills
 * the entries and sets up the scroll view with an order from getOrder. Sorting changes only the
 * order handed to the scroll view, and the entries stay in server order. Tapping a row stores the
 * plane in Global and opens the detail view.
 */
using UnityEngine;
using UnityEngine.UI;

using Etc.Classes.Lang;
using Etc.Classes.Date;

public class UsedPlaneList : NetworkObject
{

	public Text textModel;
	public Text textCompany;
	public Text textClass;
	public Text textLifespan;
	public Text textValue;
	public Text textPrice;
	public Text textSortType;
	public Button[] buttonSorts;
	public GameObject objSortTypeDropdown;
	public RectTransform rectTrSortOrderArrow;

	int total_item_num;
	/// <summary>
	/// Entries in server order. Only the first total_item_num are filled.
	/// </summary>
	public Global.used_plane[] usedPlane;

	public ScrollViewController scrollView;

	/// <summary>
	/// These are static so the sort choice lasts after the list is closed and opened again.
	/// OnDestroy writes them and Start reads them.
	/// </summary>
	static int saved_sort_by = 0;
	static bool saved_sort_order = false;

	private int sort_by;
	private bool sort_order;  // false:Ascending, true:Descending

	Lang lang_mgr;

	private enum REQUEST
	{
		GET_USED_PLANE_DATA,
	}
	private REQUEST request_idx;

	void Start()
	{
		lang_mgr = new Lang("language", "planelist_" + gl.Language);
		buttonSorts[0].GetComponentInChildren<Text>().text = lang_mgr.getString("model");
		buttonSorts[1].GetComponentInChildren<Text>().text = lang_mgr.getString("lifespan");
		buttonSorts[2].GetComponentInChildren<Text>().text = lang_mgr.getString("value");
		buttonSorts[3].GetComponentInChildren<Text>().text = lang_mgr.getString("price");
		
		// There is room for 100 entries. seat_num is made for each entry because
		// ResponseFromServer writes three seat counts into it.
		usedPlane = new Global.used_plane[100];
		for (int i = 0; i < 100; i++)
		{
			usedPlane[i] = new Global.used_plane();
			usedPlane[i].seat_num = new int[3];
		}

		sort_by = saved_sort_by;
		sort_order = saved_sort_order;
		objSortTypeDropdown.SetActive(false);
		updateView();

		requestUsedPlaneData();
	}

	void OnDestroy()
	{
		saved_sort_by = sort_by;
        saved_sort_order = sort_order;
    }

	/// <summary>
	/// Shows the active sort's label. The arrow has no rotation for descending and is turned 180
	/// degrees for ascending. The active sort button is disabled so it cannot be chosen again.
	/// </summary>
	private void updateView()
	{
		textSortType.text = buttonSorts[sort_by].GetComponentInChildren<Text>().text;

        if (sort_order)
        {
            rectTrSortOrderArrow.localRotation = Quaternion.identity;
        }
        else
        {
            rectTrSortOrderArrow.localRotation = Quaternion.Euler(0, 0, 180);
        }

        for (int i = 0; i < buttonSorts.Length; i++)
        {
            if (i == sort_by)
            {
                buttonSorts[i].GetComponentInChildren<Text>().color = ImageColor._White;
                buttonSorts[i].interactable = false;
            }
            else
            {
                buttonSorts[i].GetComponentInChildren<Text>().color = Color.white;
                buttonSorts[i].interactable = true;
            }
        }
    }

	void requestUsedPlaneData()
	{
		// The body is the user id and password joined by "` ". Request id 0 is the one
		// ResponseFromServer checks for.
		string request_str = gl.UserID + "` " + gl.Passwd;
		RequestToServer("plane/get_used_plane_list.php", request_str, 0, (int)NETWORK_METHOD.POST);
	}

	/// <summary>
	/// Gives each entry a position by counting pairwise results on the field chosen by sort_by. In
	/// each pair (i, j) with i&lt;j, the larger value gets one more, so the order is ascending and
	/// ties keep the earlier entry first. For example, prices [300,100,200] give positions [2,0,1].
	/// </summary>
	private int[] getOrder(int sort_type)
	{
		// gl.ItemOrder is shared space in Global and is cleared over its whole length first.
		for (int i = 0; i < gl.ItemOrder.Length; i++)
		{
			gl.ItemOrder[i] = 0;
		}
        if (sort_by == 0)
        {
            // model
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    if (usedPlane[i].model > usedPlane[j].model)
                    {
                        gl.ItemOrder[i]++;
                    }
                    else
                    {
                        gl.ItemOrder[j]++;
                    }
                }
            }
        }
        else if (sort_by == 1)
        {
            // planeage
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    if (usedPlane[i].lifetime_left > usedPlane[j].lifetime_left)
                    {
                        gl.ItemOrder[i]++;
                    }
                    else
                    {
                        gl.ItemOrder[j]++;
                    }
                }
            }
        }
        else if (sort_by == 2)
        {
            // used plane value
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    if (usedPlane[i].value > usedPlane[j].value)
                    {
                        gl.ItemOrder[i]++;
                    }
                    else
                    {
                        gl.ItemOrder[j]++;
                    }
                }
            }
        }
        else if (sort_by == 3)
        {
            // sell price
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    if (usedPlane[i].sell_price > usedPlane[j].sell_price)
                    {
                        gl.ItemOrder[i]++;
                    }
                    else
                    {
                        gl.ItemOrder[j]++;
                    }
                }
            }
        }

        // Descending mirrors each position as n - p - 1. For example, three items with [2,0,1]
        // become [0,2,1].
        if (sort_order)
        {
            // order: Descending
            int[] ar = (int[])gl.ItemOrder.Clone();
            for (int i = 0; i < total_item_num; i++)
            {
                gl.ItemOrder[i] = total_item_num - ar[i] - 1;
            }
        }

        // Returns only the first total_item_num positions, because gl.ItemOrder can be longer.
        int[] return_value = new int[total_item_num];
        for (int i = 0; i < total_item_num; i++)
        {
            return_value[i] = gl.ItemOrder[i];
        }
        return return_value;
    }

	/// <summary>
	/// This works only before the last turn. It stores the entry, its index and the item count in
	/// Global and marks the detail as a used plane not reached from plane selection. It then saves
	/// the scroll offset, opens the detail view and closes the order view. The start index is saved
	/// even when the turn check fails.
	/// </summary>
	public void TabList(int unit_idx)
	{
		gl.PlaySound_OpeningPage();
		int selected_idx = unit_idx;
		gl.SaveUsedPlaneListStartIndex = selected_idx;

		if (gl.TurnNum < gl.EndTurnNum)
		{
			gl.ItemOrderIndex = selected_idx;
			gl.OrderMaxNum = total_item_num;
			gl.SelectedUsedPlane = usedPlane[selected_idx];
			gl.IsPlaneDetailFromSelectPlanes = false;
			gl.IsUsedPlaneDetail = true;

			SaveScrollOffset();

			Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC"));
            g.order_plane_vc.closeSelf();
        }
    }

    public void SortUnit(int idx)
    {
        gl.PlaySound_SortingButton();

        // Choosing the active field only plays the sound, and the dropdown stays open.
        if (sort_by == idx)
        {
            return;
        }
        sort_by = idx;
        scrollView.SetItemOrder(getOrder(sort_by));
        objSortTypeDropdown.SetActive(false);
        updateView();
    }

    public void ShowSortType()
    {
        objSortTypeDropdown.SetActive(!objSortTypeDropdown.activeSelf);
    }

    public void ChangeSortOrder()
    {
        // Flips the direction and reorders using the current field.
        sort_order = !sort_order;
		scrollView.SetItemOrder(getOrder(sort_by));
		updateView();
    }

    void SaveScrollOffset()
    {
        // ResponseFromServer puts this offset back after the next fetch, so the list reopens where
        // it was.
        gl.SaveUsedPlaneListScrollOffSet = scrollView.rectTrScrollLayer.anchoredPosition;
    }

    public void Help()
    {
        gl.PlaySound_HelpButton();
        gl.HelpNum = 16;
        Instantiate(Resources.Load<GameObject>("SubView/HelpVC"));
    }

    /// <summary>
    /// The reply starts with the item count and ends with the ok token. Between them come 16 fields
    /// for each plane, in the order read below. For example, a count of 2 is followed by 32 fields.
    /// The count must not go above 100.
    /// </summary>
    protected override void ResponseFromServer(string content, int request_idx)
	{
		if (request_idx == 0)
		{
			int idx_tmp = 0;
			string[] data = System.Text.RegularExpressions.Regex.Split(content, "` ");
			if (string.Compare(data[data.Length - 1], "used_plane_list_ok") == 0)
			{
				total_item_num = int.Parse(data[idx_tmp++]);
				
				for (int i = 0; i < total_item_num; i++)
				{
					usedPlane[i].seller_id = int.Parse(data[idx_tmp++]);
					usedPlane[i].company = data[idx_tmp++];
					usedPlane[i].idx = int.Parse(data[idx_tmp++]);
					usedPlane[i].model = int.Parse(data[idx_tmp++]);
					usedPlane[i].value = int.Parse(data[idx_tmp++]);
					usedPlane[i].lifetime_left = int.Parse(data[idx_tmp++]);
					usedPlane[i].satisfaction = int.Parse(data[idx_tmp++]);
					usedPlane[i].engine = int.Parse(data[idx_tmp++]);
					usedPlane[i].coating = int.Parse(data[idx_tmp++]);
					// Floats are parsed with the invariant culture, so "." is read as the decimal
					// point in any device locale.
					usedPlane[i].speed = float.Parse(data[idx_tmp++], System.Globalization.CultureInfo.InvariantCulture);
					usedPlane[i].flight_range = int.Parse(data[idx_tmp++]);
					usedPlane[i].fuel_efficiency = float.Parse(data[idx_tmp++], System.Globalization.CultureInfo.InvariantCulture);
					for (int j = 0; j < 3; j++)
					{
						usedPlane[i].seat_num[j] = int.Parse(data[idx_tmp++]);
					}
					usedPlane[i].sell_price = int.Parse(data[idx_tmp++]);
				}
				// The scroll view is built only after parsing, so getOrder sees the new entries.
				// It also updates MarketUsedPlaneNum and refreshes the main view's values.
				scrollView.Init(transform.root.GetComponent<Canvas>(), this, 12, total_item_num, getOrder(sort_by));
				scrollView.rectTrScrollLayer.anchoredPosition = gl.SaveUsedPlaneListScrollOffSet;
				gl.MarketUsedPlaneNum = total_item_num;
				g.game_main_vc.updateValueText();
            }
			else
			{
				showNetworkErrorMessage(content, false);
			}
		}
	}
}
