using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Date;

/// <summary>
/// Last page of a plane order (SubView/BuyPlane/ConfirmBuyPlaneVC), after SeatConfigurationVC and, when buying,
/// UpgradePlaneVC: the model, cabin, engine, coating and count with the price, or for a lease the down payment and
/// the monthly cost as LeaseModelUnit works them out. Confirming sends the order; the planes join the fleet as
/// ordered until the delivery time PlaneDeliverSecondByLevel gives the company's level. For a renovation (gl.IsRenovation)
/// it is the last page of a new cabin for the selected plane, or from the model list for every plane of the model
/// that the renovation filter takes, each paying the cabin price (40 % of it with more than 1800 lifetime left).
/// </summary>
public class ConfirmBuyPlaneVC : NetworkObject
{
	/// <summary>The lifetime a new plane starts with, SetRenovation's longest.</summary>
	public const int NEW_PLANE_LIFETIME = 2200;

	public Text textPlaneName;
	public Text textCabin;
	public Text textUpgrade;
	public Text textSatisfaction;
	public Text textCount;
	public Text textPrice;
	public Text textMonthlyCost;
	public Text textCredit;
	public Button buttonPlus;
	public Button buttonMinus;
	public Button buttonConfirm;

	enum REQUEST
	{
		ORDER_PLANE,
		RENOVATE_PLANE
	}

	List<int> renovated = new List<int>();
	long total_price;
	int total_credit;
	long delivery_time;

	void Start()
	{
		Global.plane_info info = gl.PlaneInfo[gl.BuyPlaneIdx];
		textPlaneName.text = info.name;
		textCabin.text = info.classnum == 0 ? gl.BuyPlaneSeatNum[0] + "t"
			: string.Format("{0} / {1} / {2}", gl.BuyPlaneSeatNum[0], gl.BuyPlaneSeatNum[1], gl.BuyPlaneSeatNum[2]);
		textSatisfaction.text = string.Format("{0:0.0}%", gl.BuyPlaneSatisfaction / 10.0f);

		if (gl.IsRenovation)
		{
			for (int i = 0; i < gl.PlaneNum[0]; i++)
			{
				if (gl.IsSelectSeatFromPlaneDetail ? i == gl.SelectedPlaneIndex
					: gl.Plane[0, i].model == gl.SelectedModelIndex && gl.Plane[0, i].order_status == 0 && gl.checkRenovationPlane(i))
					renovated.Add(i);
			}
			gl.BuyPlaneNum = renovated.Count;
			gl.BuyPlaneCredit = 0;
			buttonPlus.gameObject.SetActive(false);
			buttonMinus.gameObject.SetActive(false);
			// A new cabin keeps the plane's own upgrades.
			textUpgrade.text = gl.IsSelectSeatFromPlaneDetail ? string.Format("{0} / {1}", gl.Plane[0, gl.SelectedPlaneIndex].engine,
				gl.Plane[0, gl.SelectedPlaneIndex].coating) : string.Empty;
		}
		else
		{
			gl.BuyPlaneNum = 1;
			if (!gl.IsBuying)
			{
				gl.BuyPlaneEngine = 0;
				gl.BuyPlaneCoating = 0;
				gl.BuyPlaneCredit = 0;
			}
			textUpgrade.text = string.Format("{0} / {1}", gl.BuyPlaneEngine, gl.BuyPlaneCoating);
		}
		updateView();
	}

	void OnEnable()
	{
		g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), 2);
	}

	void OnDisable()
	{
		g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
	}

	void updateView()
	{
		int price = gl.PlaneInfo[gl.BuyPlaneIdx].price;
		total_price = 0;
		if (gl.IsRenovation)
		{
			foreach (int i in renovated)
				total_price += gl.Plane[0, i].lifetime_left > GameConstants.RenovationLatelyPlaneLifeTime ? (int)(gl.BuyPlanePrice * 0.4f) : gl.BuyPlanePrice;
		}
		else
		{
			// A lease pays the down payment (20 % of the price) now and 1.5 % of the price a month.
			int unit_price = gl.IsBuying ? price : (int)(price * 0.2f);
			total_price = (long)(unit_price + gl.BuyPlanePrice) * gl.BuyPlaneNum;
		}
		total_credit = gl.BuyPlaneCredit * gl.BuyPlaneNum;
		gl.BuyPlaneTotalPrice = (int)total_price;

		textCount.text = gl.BuyPlaneNum.ToString();
		textPrice.text = Currency.currencyDollorK(total_price);
		textMonthlyCost.text = gl.IsBuying || gl.IsRenovation ? string.Empty : Currency.currencyDollorK((int)(price * 0.015f) * gl.BuyPlaneNum);
		textCredit.text = total_credit + "C";
		SetGui.SetButton(buttonMinus, gl.BuyPlaneNum > 1);
		SetGui.SetButton(buttonConfirm, gl.BuyPlaneNum > 0);
	}

	public void PlusCount()
	{
		gl.PlaySound_PlusMinus();
		if (gl.PlaneNum[0] + gl.BuyPlaneNum < Global.MaxUserPlaneNum)
			gl.BuyPlaneNum++;
		updateView();
	}

	public void MinusCount()
	{
		gl.PlaySound_PlusMinus();
		if (gl.BuyPlaneNum > 1)
			gl.BuyPlaneNum--;
		updateView();
	}

	/// <summary>
	/// An order while the pending orders fill the order slots is refused with the HUD's offer of another slot (msg 170)
	/// or, at the most slots, as the server refuses it; too little cash with msg 44, too little credit with msg 58 (yes
	/// opens the store).
	/// </summary>
	public void Confirm()
	{
		gl.PlaySound_ClickButton();
		if (gl.BuyPlaneNum == 0)
			return;
		if (!gl.IsRenovation && gl.PlaneDeliveryTime.Count >= gl.User.order_plane_max)
		{
			if (gl.User.order_plane_max < 2)
				g.game_main_vc.ExpandPlaneOrder();
			else
				showNetworkErrorMessage("lack_of_order_slot");
			return;
		}
		if (gl.CompanyCash < total_price)
		{
			showMessageBox(2, 44);
			return;
		}
		if (gl.Credit < total_credit)
		{
			showMessageBox(3, 58);
			return;
		}

		string seats = string.Format("{0}` {1}` {2}` {3}` {4}` {5}` {6}` {7}` {8}", gl.BuyPlaneSeatNum[0], gl.BuyPlaneSeatNum[1], gl.BuyPlaneSeatNum[2],
			gl.BuyPlanePitch[0], gl.BuyPlanePitch[1], gl.BuyPlanePitch[2], gl.BuyPlaneSeat[0], gl.BuyPlaneSeat[1], gl.BuyPlaneSeat[2]);
		if (gl.IsRenovation)
		{
			List<string> ids = renovated.ConvertAll(i => gl.Plane[0, i].idx.ToString());
			string body = string.Format("{0}` {1}` {2}` {3}` {4}` {5}` {6}` {7}", Global.GetRequestID(), renovated.Count, string.Join(",", ids),
				seats, (int)gl.BuyPlaneSatisfaction, total_price, gl.UserID, gl.Passwd);
			RequestToServer("plane/renovate_plane.php", body, (int)REQUEST.RENOVATE_PLANE, 1);
		}
		else
		{
			delivery_time = DateFunc.getTimeSince(gl.CurrentTime, gl.PlaneDeliverSecondByLevel[gl.User.level]);
			string body = string.Format("{0}` {1}` {2}` {3}` {4}` {5}` {6}` {7}` {8}` {9}` {10}` {11}` {12}", Global.GetRequestID(), gl.BuyPlaneIdx,
				gl.BuyPlaneNum, gl.IsBuying ? 1 : 0, seats, (int)gl.BuyPlaneSatisfaction, gl.BuyPlaneEngine, gl.BuyPlaneCoating, total_price, total_credit,
				delivery_time, gl.UserID, gl.Passwd);
			RequestToServer("plane/order_plane.php", body, (int)REQUEST.ORDER_PLANE, 1);
		}
		SetGui.SetButtonDisable(buttonConfirm);
	}

	public void Back()
	{
		gl.PlaySound_BackButton();
		if (gl.IsBuying && !gl.IsRenovation)
			Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/UpgradePlaneVC"));
		else
			Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/SeatConfigurationVC"));
		Destroy(gameObject);
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		if (!gl.IsRenovation && g.order_plane_vc != null)
			g.order_plane_vc.gameObject.SetActive(true);
		Destroy(gameObject);
	}

	protected override void closeMessageYes(int message_index)
	{
		base.closeMessageYes(message_index);
		if (message_index == 58)
			LoadInAppVC();
	}

	/// <summary>Each ordered plane gets the next idx, the chosen cabin and upgrades (range, speed and efficiency up 10 % each as UpgradePlane shows them).</summary>
	void addOrderedPlanes()
	{
		Global.plane_info info = gl.PlaneInfo[gl.BuyPlaneIdx];
		bool fuel = gl.BuyPlaneEngine == 1 || gl.BuyPlaneEngine == 3;
		int range_up = (fuel ? 1 : 0) + gl.BuyPlaneCoating;
		for (int k = 0; k < gl.BuyPlaneNum; k++)
		{
			int n = gl.PlaneNum[0];
			Global.plane p = gl.Plane[0, n];
			p.idx = n == 0 ? 1 : gl.Plane[0, n - 1].idx + 1;
			p.model = gl.BuyPlaneIdx;
			p.order_status = 1;
			p.value = gl.IsBuying ? info.price : 0;
			p.sell_price = gl.IsBuying ? 0 : (int)(info.price * 0.015f);
			p.lifetime_left = NEW_PLANE_LIFETIME;
			p.satisfaction = (int)gl.BuyPlaneSatisfaction;
			p.engine = gl.BuyPlaneEngine;
			p.coating = gl.BuyPlaneCoating;
			for (int c = 0; c < Global.MAX_CLASS; c++)
			{
				p.seat_num[c] = gl.BuyPlaneSeatNum[c];
				p.seat_pitch[c] = gl.BuyPlanePitch[c];
				p.seat_classify[c] = gl.BuyPlaneSeat[c];
			}
			p.route_idx = -1;
			p.flight_range = info.flight_range + range_up * (int)(info.flight_range * 0.1f);
			p.fuel_efficiency = info.fuel_efficiency + range_up * info.fuel_efficiency * 0.1f;
			p.speed = gl.BuyPlaneEngine >= 2 ? info.speed * 1.1f : info.speed;
			p.delivery_time = delivery_time;
			p.renovated_turn = 0;
			gl.PlaneNum[0]++;
		}
		gl.ResetPlaneArrayIndex(0);
		gl.PlaneDeliveryTime.Add(delivery_time);
		gl.PlaneDeliverySecond.Add((int)DateFunc.getTimeInterval(gl.CurrentTime, delivery_time));
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		if (request_idx == (int)REQUEST.ORDER_PLANE && content.Equals("order_plane_ok"))
		{
			addOrderedPlanes();
			gl.CompanyCash -= total_price;
			gl.Credit -= total_credit;
			UpdateMoneyView();
			g.game_main_vc.updatePlaneOrderDisplay();
			g.game_main_vc.updateValueText();
			if (g.order_plane_vc != null)
				g.order_plane_vc.closeSelf();
			Destroy(gameObject);
		}
		else if (request_idx == (int)REQUEST.RENOVATE_PLANE && content.Equals("renovate_plane_ok"))
		{
			foreach (int i in renovated)
			{
				for (int c = 0; c < Global.MAX_CLASS; c++)
				{
					gl.Plane[0, i].seat_num[c] = gl.BuyPlaneSeatNum[c];
					gl.Plane[0, i].seat_pitch[c] = gl.BuyPlanePitch[c];
					gl.Plane[0, i].seat_classify[c] = gl.BuyPlaneSeat[c];
				}
				// Each plane takes its own lifetime factor, as PlaneListDetail's bulk renovation does.
				gl.Plane[0, i].satisfaction = (int)(gl.BuyPlaneSatisfaction * Mathf.Clamp((gl.Plane[0, i].lifetime_left + 240.0f) / 2400.0f, 0.85f, 1.0f));
				gl.Plane[0, i].value += (int)(total_price / renovated.Count / 2);
				gl.Plane[0, i].renovated_turn = gl.TurnNum;
			}
			gl.CompanyCash -= total_price;
			UpdateMoneyView();
			g.game_main_vc.updateValueText();
			if (gl.IsSelectSeatFromPlaneDetail)
				Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC"));
			else
				Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneListDetailVC"));
			Destroy(gameObject);
		}
		else
		{
			SetGui.SetButtonEnable(buttonConfirm);
			showNetworkErrorMessage(content, false);
		}
	}
}
