/*
 * Fills one lease-offer card with the details of a single plane model taken from the shared global
 * game state. Awake caches that state, so updateUnit should only be called after Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;


public class LeaseModelUnit : MonoBehaviour {
	public Text textPlaneName;
	public Image imagePlane;
	public Image imageStopOver;
	public Image[] imageClass;
	public Text textMaxPayload;
	public Text textRange;
	public Text textFuelEfficiency;
	public Text textSpeed;
	public Text textSatisfaction;
	public Text textDownPayment;
	public Text textDownPaymentValue;
	public Text textMonthlyCost;
	public Text textMonthlyCostValue;
	public Button buttonUnit;
	Global gl;
	void Awake(){
		gl = SceneLoader.gl;
	}
	public void updateUnit(int model){

		imagePlane.sprite = Resources.Load<Sprite>("Sprite/Airplane/" + gl.PlaneInfo[model].name);
		textPlaneName.text = gl.PlaneInfo[model].name.ToString ();
		Lang l_lease_plane = new Lang("language", "lease_plane_" + gl.Language);
		textDownPayment.text = l_lease_plane.getString ("down_payment");
		textMonthlyCost.text = l_lease_plane.getString ("monthly_cost");
		// Class icons are cumulative: index 1 shows for classnum 2 or 3, and index 2 only for 3.
		// Index 0 is never changed here.
		if (gl.PlaneInfo [model].classnum >= 2) {
			imageClass [1].enabled = true;
		} else {
			imageClass [1].enabled = false;
		}

		if (gl.PlaneInfo [model].classnum == 3) {
			imageClass [2].enabled = true;
		} else {
			imageClass [2].enabled = false;
		}

		// The stopover icon needs both enough range and a classnum above zero.
		if (gl.PlaneInfo [model].flight_range >= GameConstants.StopOverPlaneFlightRange && gl.PlaneInfo[model].classnum > 0) {
			imageStopOver.enabled = true;
		} else {
			imageStopOver.enabled = false;
		}

		textMaxPayload.text = gl.PlaneInfo [model].max_payload.ToString();
		if (gl.DistanceUnits == 0) {
			textRange.text = Currency.currency (gl.PlaneInfo [model].flight_range) + "km"; 
		} else {
			textRange.text = Currency.currency (gl.Kilometers2Miles(gl.PlaneInfo [model].flight_range))+ "mi"; 
		}
		textFuelEfficiency.text = string.Format("{0:0.0}", gl.PlaneInfo [model].fuel_efficiency);
		textSpeed.text = string.Format ("{0:0.00} mach", gl.PlaneInfo [model].speed);
		// The baseline grows by 1 every 12 turns. For example, preference 30 at turn 120 gives
		// 30*100/50 = 60, which is truncated to int and shown as "60.0%".
		textSatisfaction.text = string.Format ("{0:0.0}%", (int)((gl.PlaneInfo [model].preference) * 100f / (gl.TurnNum / 12f + 40f)));

		// The down payment is 20% of the price and the monthly cost is 1.5%, each truncated to
		// int. A price of 1000 gives 200 and 15.
		textDownPaymentValue.text = Currency.currencyDollorK((int)(gl.PlaneInfo [model].price * 0.2f));
		textMonthlyCostValue.text = Currency.currencyDollorK((int)(gl.PlaneInfo [model].price * 0.015f)) + "/" + l_lease_plane.getString("month");
	}
}
