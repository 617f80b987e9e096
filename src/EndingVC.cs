/*
 * Runs the ending: a timed series of fixed camera cuts joined by fades, and an auto-scrolling
 * credit list built from entries at index 0 of the planes, branches and routes in g.gl. Start
 * registers this object as g.ending_vc, which EndingListUnit reads. It then hides the money UI,
 * fills the camera and credit data, hands the list to the scroll view and starts two coroutines.
 * SetGridWidth waits for layout, measures the view and starts ScrollingView, while EndingStart
 * steps through the cuts and shows the Next button after the last one. Next stops both coroutines,
 * resets the ending flags and loads the main scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Etc.Classes.Lang;

public class EndingVC : MonoBehaviour {
	public Image frameFade;
	public ScrollViewController scrollView;
	public Button buttonNext;
	public RectTransform rectLogo;
	public Text textThanks;
	int cutIdx = 0;
	[HideInInspector]
	public bool isEnding = false;
	Vector3[] endingCameraPos = new Vector3[12];
	Vector3[] endingCameraAngle = new Vector3[12];
	/// <summary>
	/// A cut happens when time_count exceeds this value, which is on every fifth 1.5-second tick,
	/// so each cut lasts about 7.5 seconds.
	/// </summary>
	int cutTime = 4;
	int lastCutIdx = 11; // endingCameraPos arr의 array length보다 1 작은 숫자

	float endingLength;
	int time_count;

	/// <summary>
	/// type selects the frame in EndingListUnit; what arg and arg_2 mean depends on type.
	/// </summary>
	public struct ending_credit_unit
	{
		public int type;
		public int arg;
		public int arg_2;
	}

	public List<ending_credit_unit> EndingCreditList = new List<ending_credit_unit>();

	GameObject _Camera;

	float screenSizeHeight;
	/// <summary>
	/// Distance the credits move up on each ScrollingView step.
	/// </summary>
	float scrollUpSpeed = 3f;
	bool isScroll;

	Lang lang_mgr;

	void Start() {
		lang_mgr = new Lang("language", "ending_" + g.gl.Language.ToString());
		g.ending_vc = this;
		buttonNext.gameObject.SetActive(false);
		SceneLoader.MoneyVCmgr.gameObject.SetActive(false);
		g.airport_ui_manager.setEndingUI();

		_Camera = g.airport_camera_control._CameraMoveObject;

		initEndingCameraData();

		cutIdx = 0;
		ChangeCameraView();

		initEndingCreditContents();
		scrollView.Init(this.GetComponent<Canvas>(), this, 20, EndingCreditList.Count, GetOrder());
		isEnding = true;

		// Coroutines are started by name so that StopCoroutine can stop them by the same string.
		StartCoroutine("SetGridWidth");

		StartCoroutine("EndingStart");
	}

	public IEnumerator SetGridWidth() {
		// Waiting until the end of the frame lets layout run first, so the measured rect height is
		// the real one.
		yield return new WaitForEndOfFrame();

		screenSizeHeight = scrollView.GetComponent<RectTransform>().rect.height;
		setScrollAnimation();
		scrollView.rectTrScrollLayer.gameObject.SetActive(true);

		StopCoroutine("SetGridWidth");
	}

	void Update()
	{
		if (isEnding)
		{
			// Moves the camera along its own forward axis at 0.2 units per second, so each cut
			// slowly drifts until the next jump.
			_Camera.transform.Translate(Vector3.forward * 0.2f * Time.deltaTime);
		}
	}

	void initEndingCameraData() {
		// Each index pairs a position with Euler angles, and ChangeCameraView applies both for the
		// current cutIdx.
		endingCameraPos[0] = new Vector3(20f, -20f, 160f);
		endingCameraAngle[0] = new Vector3(0f, 50f, 0f);

		endingCameraPos[1] = new Vector3(10f, -22, 178);
		endingCameraAngle[1] = new Vector3(0, 112, 0);

		endingCameraPos[2] = new Vector3(5f, -20f, 0);
		endingCameraAngle[2] = new Vector3(0, 120, 0);

		endingCameraPos[3] = new Vector3(35f, 5f, 65f);
		endingCameraAngle[3] = new Vector3(-30, 110, 0);

		endingCameraPos[4] = new Vector3(-22f, -7f, 62f);
		endingCameraAngle[4] = new Vector3(-22f, 300, 0);

		endingCameraPos[5] = new Vector3(-20f, -4f, -82f);
		endingCameraAngle[5] = new Vector3(-15, 340, 0);

		endingCameraPos[6] = new Vector3(0, -15f, -40f);
		endingCameraAngle[6] = new Vector3(-8, -1, 0);

		endingCameraPos[7] = new Vector3(-75f, -20f, -85f);
		endingCameraAngle[7] = new Vector3(-8, -1, 0);

		endingCameraPos[8] = new Vector3(8f, 2f, -75f);
		endingCameraAngle[8] = new Vector3(-30, 50, 0);

		endingCameraPos[9] = new Vector3(15f, 4f, -22f);
		endingCameraAngle[9] = new Vector3(-27, 86, 0);

		endingCameraPos[10] = new Vector3(-50f, 50f, -45f);
		endingCameraAngle[10] = new Vector3(60, 90, 0);

		endingCameraPos[11] = new Vector3(0f, 0f, -25f);
		endingCameraAngle[11] = new Vector3(0, 130, 0);
	}

	void initEndingCreditContents()
	{
		// Clearing first means that rebuilding the list does not duplicate rows.
		EndingCreditList.Clear();

		ending_credit_unit data;
		//타이틀
		data = new ending_credit_unit();
		data.type = 0;
		data.arg = 1;
		EndingCreditList.Add(data);

		//비행기
		int num = g.gl.PlaneNum[0];
		if (num > 0)
		{
			// Counts are kept per model index, so every model value must fall between 0 and 164.
			int[] check = new int[165];
			int[] model = new int[165];
			for (int i = 0; i < 165; i++)
				check[i] = 0;

			for (int i = 0; i < num; i++)
			{
				check[g.gl.Plane[0, i].model] ++;
			}

			// Lists the models that have a nonzero count in ascending order; for example, models
			// 3, 3 and 7 give rows (3, 2) and (7, 1).
			int key = 0;
			for (int i = 0; i < 165; i++)
			{
				if (check[i] > 0)
				{
					model[key] = i;
					key++;
				}
			}

			for (int i = 0; i < key; i++)
			{
				data = new ending_credit_unit();
				data.type = 1;
				data.arg = model[i];
				data.arg_2 = check[model[i]];
				EndingCreditList.Add(data);
			}
		}
		// data is reused, so arg_2 carries over; type 0 ignores it. The three arg 0 rows are blank
		// spacers.
		data.type = 0;
		data.arg = 0;
		EndingCreditList.Add(data);
		EndingCreditList.Add(data);
		EndingCreditList.Add(data);

		//지점
		data.type = 0;
		data.arg = 2;
		EndingCreditList.Add(data);
		// Each city whose branch value is above zero adds a row, in city index order.
		for (int i = 0; i < 487; i++)
		{
			if (g.gl.UserCity[0, i].branch > 0)
			{
				data.type = 2;
				data.arg = i;
				EndingCreditList.Add(data);
			}
		}
		data.type = 0;
		data.arg = 0;
		EndingCreditList.Add(data);
		EndingCreditList.Add(data);
		EndingCreditList.Add(data);

		data.type = 0;
		data.arg = 3;
		EndingCreditList.Add(data);
		//항로
		for (int i = 0; i < g.gl.RouteNum[0]; i++)
		{
			
			// Each route adds one row holding its two endpoint city indices.
			data.type = 3;
			data.arg = g.gl.Route[0, i].city[0];
			data.arg_2 = g.gl.Route[0, i].city[1];
			EndingCreditList.Add(data);
		}


	}

	IEnumerator EndingStart() {
		while (isEnding) {
			if (cutIdx < lastCutIdx) {
				time_count ++;
				if (time_count > cutTime)
				{
					cutIdx++;
					time_count = 0;
					// Fades to opaque over 1s, swaps the camera while the screen is covered, then
					// fades back over 1s.
					Sequence seq = DOTween.Sequence();
					seq.Append(frameFade.DOFade(1f, 1f))
						.AppendCallback(ChangeCameraView)
						.Append(frameFade.DOFade(0f, 1f));
					yield return new WaitForSeconds(1.5f);
				}
				else
				{
					yield return new WaitForSeconds(1.5f);
				}
				
			}
			else {
				// Clearing isEnding stops the camera drift in Update and ends this loop after the
				// final wait.
				isEnding = false;
				buttonNext.gameObject.SetActive(true);
				yield return new WaitForSeconds(1f);
			}
		}



	}
	void setScrollAnimation()
	{
		isScroll = true;

		// Total content height is the unit height times (rows + 2) plus one screen; for example,
		// 60 × (10 + 2) + 1000 = 1720.
		endingLength = scrollView.prefabUnit.GetComponent<RectTransform>().rect.height * (EndingCreditList.Count + 2) + screenSizeHeight;

		scrollView.rectTrScrollLayer.sizeDelta = new Vector2(
			scrollView.rectTrScrollLayer.rect.width,
			endingLength
			);

		// Starts the layer one screen below the view so that the credits rise from the bottom.
		scrollView.rectTrScrollLayer.anchoredPosition = new Vector2(0, -screenSizeHeight);
		rectLogo.anchoredPosition = new Vector2(0, screenSizeHeight / 2f - 30f);
		textThanks.text = lang_mgr.getString("thanks");
		isScroll = true;
		StartCoroutine("ScrollingView");
	}

	IEnumerator ScrollingView()
	{
		while (isScroll)
		{
			yield return new WaitForSeconds(0.01f);
			// The layer moves up by scrollUpSpeed each step until y reaches endingLength -
			// screenSizeHeight (1720 - 1000 = 720 in the earlier example). After that, manual
			// vertical scrolling is enabled with clamped movement.
			if (scrollView.rectTrScrollLayer.anchoredPosition.y < endingLength - screenSizeHeight)
			{
				scrollView.rectTrScrollLayer.anchoredPosition = new Vector2(scrollView.rectTrScrollLayer.anchoredPosition.x, scrollView.rectTrScrollLayer.anchoredPosition.y + scrollUpSpeed);
			}
			else
			{
				scrollView.GetComponent<ScrollRect>().vertical = true;
				scrollView.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
				isScroll = false;
			}
		}
	}

	void ChangeCameraView() {
		_Camera.transform.position = endingCameraPos[cutIdx];
		_Camera.transform.eulerAngles = endingCameraAngle[cutIdx];
	}

	int[] GetOrder() {
		// Returns the identity order [0, 1, ..., n-1] over the credit list.
		int[] order = new int[EndingCreditList.Count];
		int length = EndingCreditList.Count;

		for (int i = 0; i < order.Length; i++)
			order[i] = 0;

		for (int i = 0; i < length; i++)
			order[i] = i;

		return order;
	}

	public void Next() {
		// Stopped by name to match how these coroutines were started.
		StopCoroutine("EndingStart");
		StopCoroutine("ScrollingView");
		g.gl.IsEnding = false;
		SceneLoader.MoneyVCmgr.gameObject.SetActive(true);
		SceneLoader.MoneyVCmgr.disableButtonForEnding();
		g.game_main_vc.disableButtonForEnding();
		g.gl.PlaySound_BackButton();
		g.gl.IsAirportSubView = false;
		g.gl.IsAirportView = false;
		SceneLoader.LoadGameMainScene(false, SubviewType.AirportUI, SubviewType.None);
		// Drops the reference to the airport UI manager after requesting the scene load.
		g.airport_ui_manager = null;
	} 
}
