/*
 * Drives a loading bar. Start hides the frame and empties the bar. setProgress shows the frame,
 * fills the bar and slides a marker along it. initProgress briefly waits, then shows an empty bar
 * only if no progress has been set yet.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LoadingMgr : MonoBehaviour {
	
	public Image imageLoadingBar;
	public RectTransform rectTrMark;
	public GameObject objLoadingFrame;

	private float local_progress;

	void Start()
	{
		imageLoadingBar.fillAmount = 0;
		rectTrMark.anchoredPosition = new Vector2(0, 19);

		objLoadingFrame.SetActive (false);
	}

	public void initProgress()
	{
		StartCoroutine (delayProgress());
	}

	IEnumerator delayProgress()
	{
		yield return new WaitForSeconds (0.01f);

		if (local_progress == 0) {
			setProgress (0);
		}
	}
	
	public void setProgress(float progress)
	{
		if (!objLoadingFrame.activeSelf) {
			objLoadingFrame.SetActive (true);
		}

		local_progress = progress;
	
		imageLoadingBar.fillAmount = progress;
		// The marker's x is 1420 times the progress, so 0.5 puts it at 710.
		rectTrMark.anchoredPosition = new Vector2(1420*progress, 19);
	}
}
