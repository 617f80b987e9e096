using System.Collections;
using UnityEngine;

/// <summary>
/// Added by PlaneAnimationManager to planes built from the night prefab: blinks the plane's
/// beacon light once a second.
/// </summary>
public class NightPlane : MonoBehaviour
{
	IEnumerator Start()
	{
		Light beacon = GetComponentInChildren<Light>();
		while (beacon != null)
		{
			beacon.enabled = !beacon.enabled;
			yield return new WaitForSeconds(1.0f);
		}
	}
}
