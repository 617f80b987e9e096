/*
 * Builds the local notifications posted when the app is paused, using game state held in Global.
 * It sends them, and requests to cancel them, to Java methods on the activity. Start stores Global
 * in a static field that addLocalNotification reads, so Start must run before any notification is
 * added. Each kind of alert is sent only when its own push flag equals 1.
 */
using UnityEngine;
using Etc.Classes.Date;

public class NotificationManager : MonoBehaviour
{
	private static Global gl = null;

	void Start()
	{
		gl = GameObject.FindWithTag("Global").GetComponent<Global>();
		AndroidManager.curActivity.Call("javaCancelNotification");
	}

	public static void addLocalNotification()
	{
		if (gl.PushSlot == 1)
		{
			for (int i=0; i<4; i++)
			{
				if (gl.RemainSlotRequestSecond[i] > 0)
				{
					createLocalNotification(gl.RemainSlotRequestSecond[i], string.Format(gl.PushContent[0], gl.AirportInfo[gl.SlotRequestAirportIdx[i,0],gl.SlotRequestAirportIdx[i,1]].name, gl.City[gl.SlotRequestAirportIdx[i,0]].name));
				}
			}
		}
		if (gl.PushPlane == 1)
		{
			for (int i=0; i<gl.PlaneDeliverySecond.Count; i++)
			{
				if (gl.PlaneDeliverySecond[i] > 0)
				{
					for (int j=0; j<gl.PlaneNum[0]; j++)
					{
						// A delivery entry is matched to an ordered plane (order_status 1) with
						// the same delivery time. Only the first match posts a notification.
						if (gl.Plane[0,j].order_status == 1 && gl.PlaneDeliveryTime[i] == gl.Plane[0,j].delivery_time)
						{
							createLocalNotification(gl.PlaneDeliverySecond[i], string.Format(gl.PushContent[1], gl.PlaneInfo[gl.Plane[0,j].model].name));
							break;
						}
					}
				}
			}
		}
		if (gl.PushTurnover == 1)
		{
			// Adds 59 to the whole seconds until the next turnover. For example, an interval of
			// 120 gives 179. A result of 0 or less posts nothing.
			int seconds = (int)DateFunc.getTimeInterval(gl.CurrentTime, gl.NextTurnOverTime) + 59;
			if (seconds > 0)
			{
				createLocalNotification(seconds, gl.PushContent[3]);
			}
		}
	}


	public static void createLocalNotification(int interval, string message)
	{
		AndroidManager.curActivity.Call("javaPostNotification", message, interval);
	}
	
	public static void cancelLocalNotification()
	{
		AndroidManager.curActivity.Call("javaCancelNotification");
	}

    public static void isEnabledLocalNotification()
    {
    }

    public static void goToSettingActivity()
    {
    }
}
