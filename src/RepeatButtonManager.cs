/*
 * Fires _Event repeatedly while the pointer is held down. A press invokes it at once and then
 * again after each wait, and releasing the pointer stops the loop.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class RepeatButtonManager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	public bool _RepeatAcceleration;
	public float _RepeatInterval = 0.1f;
	public UnityEvent _Event;

	private float repeat_speed;
	private bool is_repeat = false;

	public void OnPointerDown(PointerEventData eventData)
	{
		if ( !is_repeat ) {
			is_repeat = true;
			repeat_speed = _RepeatInterval;
			StartCoroutine("OnRepeat");
		}
	}

	IEnumerator OnRepeat()
	{
		while ( true ) {
			_Event.Invoke ();

			// With acceleration on, each wait is 10% shorter than the last, 0.1, 0.09, 0.081 and
			// so on, until it reaches 0.02 or less.
			if ( _RepeatAcceleration && repeat_speed > 0.02f) {
				repeat_speed *= 0.9f;
			}
			yield return new WaitForSeconds (repeat_speed);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		is_repeat = false;
		StopCoroutine ("OnRepeat");
	}

	void OnDestroy()
	{
		StopCoroutine ("OnRepeat");
	}
}
