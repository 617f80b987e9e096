/*
 * Shows a short-lived message box. Each showToastBox overload sets the text, then UpdateView
 * colors and sizes the frame and starts a coroutine that fades the box in, holds it, fades it out
 * and destroys it. Type 0 gives a blue frame and any other type gives a red one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SetToastBox : MonoBehaviour {

	public Text toastMessage;
	public Image frameImage;
	public RectTransform frameRect;
	public CanvasGroup cg;

	private int toast_type;
	private float toastTime = 0.5f;
	private Color red_color = new Color (0.7f, 0.15f, 0.15f);
	private Color blue_color = new Color(0f, 0.4f, 0.7f);

	// Use this for initialization
	void Start () {		
	}
	
	/// <summary>
	/// Keeps the previous toast_type, which is 0 (blue) unless an earlier call set it.
	/// </summary>
	public void showToastBox( string toastMsg ) {
		toastMessage.text = toastMsg;

		UpdateView ();
	}

	public void showToastBox( int toastType, int toastIdx ) {
		toast_type = toastType;
		toastMessage.text = SceneLoader.gl.MessageContent[toastIdx];

		UpdateView ();
	}

	public void showToastBox( int toastType, int toastIdx, float toastTime ) {
		toast_type = toastType;
		toastMessage.text = SceneLoader.gl.MessageContent[toastIdx];
		// The new hold time also applies to any later toasts shown on this box.
		this.toastTime = toastTime;

		UpdateView ();
	}

	public void UpdateView() {
		if ( toast_type == 0 ) {		
			frameImage.color = blue_color;
		} else {
			frameImage.color = red_color;
		}

		frameRect.sizeDelta = new Vector2 (360, toastMessage.preferredHeight + 40);

		StartCoroutine ("startToast");
	}

	public void closeMessage() {
		Destroy (gameObject);
		StopCoroutine ("startToast");
	}

	protected IEnumerator startToast(){
		for (int i = 0; i < 10; i++) {
			yield return new WaitForSeconds (0.01f);
			cg.alpha = (i + 1) * 0.1f;
		}
		yield return new WaitForSeconds (toastTime);
		for (int i = 0; i < 10; i++) {
			yield return new WaitForSeconds (0.01f);
			// Fades from 1 down to 0.1 in ten steps, then destroys the box.
			cg.alpha = 1 - i / 10.0f;
		}
		closeMessage ();
	}
}
