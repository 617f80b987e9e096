using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Notification settings (SubView/Option/NotificationVC, from GameMainVC.NotificationSetting):
/// the four switches of the local notifications NotificationManager posts (slot requests, plane
/// deliveries, airports, the next turn). GameManager reads them at start; they are saved on close.
/// </summary>
public class NotificationVC : BaseObject
{
	public Toggle toggleSlot;
	public Toggle togglePlane;
	public Toggle toggleAirport;
	public Toggle toggleTurnover;

	void Start()
	{
		toggleSlot.isOn = gl.PushSlot == 1;
		togglePlane.isOn = gl.PushPlane == 1;
		toggleAirport.isOn = gl.PushAirport == 1;
		toggleTurnover.isOn = gl.PushTurnover == 1;
	}

	public void Close()
	{
		gl.PushSlot = toggleSlot.isOn ? 1 : 0;
		gl.PushPlane = togglePlane.isOn ? 1 : 0;
		gl.PushAirport = toggleAirport.isOn ? 1 : 0;
		gl.PushTurnover = toggleTurnover.isOn ? 1 : 0;
		PlayerPrefs.SetInt("PUSH_SLOT", gl.PushSlot);
		PlayerPrefs.SetInt("PUSH_AIRPLANE", gl.PushPlane);
		PlayerPrefs.SetInt("PUSH_AIRPORT", gl.PushAirport);
		PlayerPrefs.SetInt("PUSH_TURNOVER", gl.PushTurnover);
		PlayerPrefs.Save();

		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}
}
