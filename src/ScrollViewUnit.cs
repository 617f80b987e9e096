/*
 * Base row for ScrollViewController's pool. It caches its RectTransform in Awake and keeps the
 * controller passed to Init. UpdateUnit, which receives a data index, and Selected are empty hooks
 * for subclasses.
 */
using UnityEngine;

public class ScrollViewUnit : MonoBehaviour {

	protected int main_idx;
	protected MonoBehaviour unit_controller;
	private RectTransform rect_tr;

	public RectTransform RectTr {	
		get { return rect_tr; }
	}

	// Use this for initialization
	protected virtual void Awake () {
		rect_tr = GetComponent<RectTransform> ();
	}

	public virtual void Init( MonoBehaviour _unit_controller) {
		unit_controller = _unit_controller;
	}

	public virtual void UpdateUnit(int main_idx) {
	}

	public virtual void Selected(bool selected) {
	}
}
