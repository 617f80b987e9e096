using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cabin layout of the plane being ordered or renovated (SubView/BuyPlane/SeatConfigurationVC).
/// Seat counts, pitch, style and options live in the gl.BuyPlane* arrays (index 0 economy, 1
/// business, 2 first); SeatDetail edits one class and calls back setImageSeatPosition and
/// updateView. The cabin never takes more than the model's max_payload, where a seat weighs its
/// SeatRatio times pitch over the minimum pitch.
/// </summary>
public class SeatConfiguration : BaseObject
{
	public Text textPlaneName;
	public Text[] textSeatNum;
	public Image[] imageClassBar;
	public Text textSeatPrice;
	public Text textSatisfaction;
	public SeatDetail seatDetail;

	/// <summary>
	/// Cost per seat, in thousands, of each add-on of SeatDetail's options, per class (the same
	/// table as PlaneListDetail's renovation cost).
	/// </summary>
	static readonly float[,] add_on_price = new float[3, 4] { { 1.0f, 0.3f, 1.6f, 2.4f }, { 1.4f, 0.3f, 2.4f, 2.4f }, { 1.8f, 0.3f, 3.6f, 2.4f } };

	void Start()
	{
		seatDetail.seat_configuration_vc = this;
		seatDetail.gameObject.SetActive(false);
		textPlaneName.text = gl.PlaneInfo[gl.BuyPlaneIdx].name;

		setImageSeatPosition();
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

	/// <summary>
	/// Fills gl.BuyPlanePrice (the cabin cost, in thousands) and gl.BuyPlaneSatisfaction (in
	/// tenths of a percent) from the gl.BuyPlane* arrays. A cargo model has only the model's
	/// preference.
	/// </summary>
	public static void calcPriceSatisfaction(Global gl)
	{
		Global.plane_info info = gl.PlaneInfo[gl.BuyPlaneIdx];
		float seat_price = 0;
		float satisfaction = info.preference * 1000.0f / (gl.TurnNum / 12.0f + 40.0f);

		if (info.classnum > 0)
		{
			satisfaction += 1.0f;
			for (int i = 0; i < 3; i++)
			{
				float pitch = (float)gl.BuyPlanePitch[i] / gl.MinSeatPitch[i];
				float pitch_ratio = gl.BuyPlaneSeatNum[i] * gl.SeatRatio[i] * pitch / info.max_payload;
				if (info.classnum == 1)
					pitch_ratio = (i == 0) ? 1.0f : 0.0f;
				else if (info.classnum == 2 && i == 2)
					pitch_ratio = 0.0f;
				satisfaction += (pitch - 1.2f) * 1000.0f * pitch_ratio;

				seat_price += gl.BuyPlaneSeatNum[i] * gl.SeatPrice[i] * (gl.BuyPlaneSeatType[i] * 0.4f + 1.0f);
				for (int j = 0; j < 4; j++)
				{
					if (gl.BuyPlaneSeatOption[i, j])
						seat_price += gl.BuyPlaneSeatNum[i] * add_on_price[i, j];
				}
			}
			satisfaction += seat_price / info.price * 5000.0f;
		}

		gl.BuyPlanePrice = (int)seat_price;
		gl.BuyPlaneSatisfaction = satisfaction;
	}

	float usedPayload()
	{
		float used = 0;
		for (int i = 0; i < 3; i++)
		{
			used += gl.BuyPlaneSeatNum[i] * gl.SeatRatio[i] * gl.BuyPlanePitch[i] / gl.MinSeatPitch[i];
		}
		return used;
	}

	/// <summary>
	/// After a pitch change the cabin is fitted again (economy seats go first, then business,
	/// then first), the class bars show each class's share of the payload, and the cost and
	/// satisfaction are worked out anew.
	/// </summary>
	public void setImageSeatPosition()
	{
		int max_payload = gl.PlaneInfo[gl.BuyPlaneIdx].max_payload;
		for (int i = 0; i < 3; i++)
		{
			while (usedPayload() > max_payload && gl.BuyPlaneSeatNum[i] > 0)
			{
				gl.BuyPlaneSeatNum[i]--;
			}
		}

		for (int i = 0; i < imageClassBar.Length; i++)
		{
			imageClassBar[i].fillAmount = gl.BuyPlaneSeatNum[i] * gl.SeatRatio[i] * gl.BuyPlanePitch[i] / gl.MinSeatPitch[i] / max_payload;
		}

		calcPriceSatisfaction(gl);
	}

	public void updateView()
	{
		int class_num = gl.PlaneInfo[gl.BuyPlaneIdx].classnum;
		for (int i = 0; i < textSeatNum.Length; i++)
		{
			textSeatNum[i].text = (i < class_num) ? gl.BuyPlaneSeatNum[i].ToString() : "-";
		}
		textSeatPrice.text = Currency.currencyDollorK(gl.BuyPlanePrice);
		textSatisfaction.text = string.Format("{0:0.0}%", gl.BuyPlaneSatisfaction / 10.0f);
	}

	/// <summary>
	/// Opens SeatDetail for one class.
	/// </summary>
	public void SelectClass(int class_idx)
	{
		gl.PlaySound_OpeningSubMenu();
		gl.SelectedClass = class_idx;
		seatDetail.gameObject.SetActive(true);
	}

	/// <summary>
	/// One more seat in a class; for business and first, economy seats make room when the cabin is
	/// full. Nothing changes if it still does not fit.
	/// </summary>
	public void PlusSeat(int class_idx)
	{
		int max_payload = gl.PlaneInfo[gl.BuyPlaneIdx].max_payload;
		int economy = gl.BuyPlaneSeatNum[0];

		gl.BuyPlaneSeatNum[class_idx]++;
		while (class_idx > 0 && usedPayload() > max_payload && gl.BuyPlaneSeatNum[0] > 0)
		{
			gl.BuyPlaneSeatNum[0]--;
		}
		if (usedPayload() > max_payload)
		{
			gl.BuyPlaneSeatNum[class_idx]--;
			gl.BuyPlaneSeatNum[0] = economy;
			return;
		}

		gl.PlaySound_PlusMinus();
		setImageSeatPosition();
		updateView();
	}

	/// <summary>
	/// One seat less in a class; for business and first, the freed room goes back to economy.
	/// </summary>
	public void MinusSeat(int class_idx)
	{
		if (gl.BuyPlaneSeatNum[class_idx] == 0)
			return;

		int max_payload = gl.PlaneInfo[gl.BuyPlaneIdx].max_payload;
		gl.BuyPlaneSeatNum[class_idx]--;
		while (class_idx > 0 && usedPayload() + gl.SeatRatio[0] * gl.BuyPlanePitch[0] / gl.MinSeatPitch[0] <= max_payload)
		{
			gl.BuyPlaneSeatNum[0]++;
		}

		gl.PlaySound_PlusMinus();
		setImageSeatPosition();
		updateView();
	}

	/// <summary>
	/// Packs each class's style and options into gl.BuyPlaneSeat (style + 8/16/32/64 per option,
	/// as PlaneDetail unpacks it), then goes to the upgrades when buying, or to the confirmation
	/// for a lease or a renovation.
	/// </summary>
	public void Next()
	{
		gl.PlaySound_NextButton();

		for (int i = 0; i < 3; i++)
		{
			gl.BuyPlaneSeat[i] = gl.BuyPlaneSeatType[i];
			for (int j = 0; j < 4; j++)
			{
				if (gl.BuyPlaneSeatOption[i, j])
					gl.BuyPlaneSeat[i] += 8 << j;
			}
		}

		if (gl.TutorialOn && gl.TutorialIdx == 9)
			SceneLoader.tutorialMgr.Next();

		if (gl.IsBuying && !gl.IsRenovation)
			Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/UpgradePlaneVC"));
		else
			Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/ConfirmBuyPlaneVC"));
		Destroy(gameObject);
	}

	public void Back()
	{
		gl.PlaySound_BackButton();

		if (gl.IsRenovation && !gl.IsSelectSeatFromPlaneDetail)
			Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneListDetailVC"));
		else
			Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC"));
		Destroy(gameObject);
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		if (!gl.IsRenovation && g.order_plane_vc != null)
			g.order_plane_vc.gameObject.SetActive(true);
		Destroy(gameObject);
	}
}
