using UnityEngine;
using UnityEngine.UI;

using Etc.Classes.Lang;

/// <summary>
/// Advertisement screen opened from the investment tab: the advertisement expense of the last
/// month (UserHistory row 16, as the report reads it) and its change from the month before.
/// </summary>
public class AdvertisementVC : MonoBehaviour
{
	public Text textTitle;
	public Text textExpenseText;
	public Text textExpense;
	public Text textExpenseChange;

	private GameObject parent_vc;

	public void SetParentVC(GameObject parent_vc)
	{
		this.parent_vc = parent_vc;
	}

	void Start()
	{
		Lang lang_mgr = new Lang("language", "investment_" + g.gl.Language);
		textTitle.text = lang_mgr.getString("advertisement");
		textExpenseText.text = lang_mgr.getString("expense");

		int expense = g.gl.UserHistory[0, 16, 0];
		int change = expense - g.gl.UserHistory[0, 16, 1];
		textExpense.text = "$ " + Currency.currencyL(expense);
		textExpenseChange.text = (change > 0 ? "+" : string.Empty) + Currency.currency(change);
	}

	public void OnTouchClose()
	{
		g.gl.PlaySound_ClosingPage();
		if (parent_vc != null) parent_vc.SendMessage("UpdateView", SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
