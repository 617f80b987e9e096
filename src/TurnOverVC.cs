/*
 * Shows the end-of-turn summary: the in-game date, the turns remaining, the daily credit and the
 * promotion notice, plus either a level-up reward panel or a normal panel with the VIP badge.
 * Start registers the screen in SceneLoader.iTurnOverVC, recounts promotion cities and decides
 * next_level before laying out the view, which depends on next_level. A touch fades the screen
 * out. DestroyAction then ends the game, shows a bid result popup, or sends a level-up request
 * whose response applies the reward before the screen closes.
 */
using System;
using System.Collections;
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class TurnOverVC : NetworkObject {
	public CanvasGroup _canvasGroup;
	public RectTransform rectLeftTurnBg, rect_promotion_notice;
	public RectTransform[] image_level_up;
	public Image image_medal, image_credit, turn_calender, imageVIP;
	public Text[] text_date;
	public Text text_left_turn;
	public Text textRewardText, textPlaneOrderTimeText, textSlotRequestTimeText, text_airplane_order_time, text_slot_order_time, text_bonus_reward;
	public Text text_description;

	/// <summary>
	/// The level the player reaches this turn; it equals the current level when there is no
	/// level-up.
	/// </summary>
	private int next_level;
	private Lang lang;

	private const int CASH_REWARD = 20000;
	private enum REQUEST
	{
		LEVEL_UP
	}

    void Start() {
		SceneLoader.iTurnOverVC = this;

		CheckPromotionCityNum ();
		CheckLevelUp ();
		UpdateView ();
    }

	void OnDestroy()
	{
		// 더블 표시하는 현상 제거
		if (gl.DailyCredit == 1) { 
			gl.DailyCredit = 0; 
			gl.Credit++;
			UpdateMoneyView ();
		}
	}

	IEnumerator FadeIn()
	{
		yield return new AsyncOperation ();
		while (true) {
			_canvasGroup.alpha += 0.1f;

			yield return null;

			if(_canvasGroup .alpha >= 1)
				break;
		}
	}

	IEnumerator FadeOut()
	{
		while (true) {		
			// Lowers alpha by 0.1 each frame, taking about ten frames from full, and then runs
			// DestroyAction.
			_canvasGroup.alpha -= 0.1f;

			yield return null;

			if(_canvasGroup .alpha <= 0)
				break;
		}
		DestroyAction();
	}

	private void UpdateView() {
		if (gl == null)
			return;

		lang = new Lang ("language", "turnover_" + gl.Language.ToString());

		// There are twelve turns per year counted from the base year, so TurnNum 30 adds two years
		// and shows month 7.
		int year = 1960 + gl.TurnNum / 12;
		int month = gl.TurnNum % 12 + 1;

		text_date [0].text = year.ToString ();
		text_date [1].text = month.ToString ();

		// With EndTurnNum 600, turns 480 to 598 show the count (120 down to 2), turn 599 shows
		// Last Turn, turn 600 shows End Turn, and any other turn shows nothing.
		if ( gl.TurnNum >= gl.EndTurnNum - 120 && gl.TurnNum < gl.EndTurnNum - 1) {
			text_left_turn.text = string.Format ("{0} turn left", gl.EndTurnNum - gl.TurnNum);
		}
		else if ( gl.TurnNum == gl.EndTurnNum - 1) {
			text_left_turn.text = "Last Turn";
		} 
		else if ( gl.TurnNum == gl.EndTurnNum ) {
			text_left_turn.text = "End Turn";
		}
		else {
			text_left_turn.text = string.Empty;
		}


		// The background is 40 units wider than the text and is hidden when there is no text.
		if (text_left_turn.text.Length > 0) {
			rectLeftTurnBg.gameObject.SetActive (true);
			rectLeftTurnBg.sizeDelta = new Vector2 (text_left_turn.preferredWidth + 40, rectLeftTurnBg.sizeDelta.y);
		} else {
			rectLeftTurnBg.gameObject.SetActive (false);
		}

		if (gl.DailyCredit == 1) {
			image_credit.gameObject.SetActive (true);
		}
		else {
			image_credit.gameObject.SetActive (false);
		}

		// Level-up layout: fixed positions move the calendar, the turn label and the credit icon
		// aside to make room for the reward panel.
		if (next_level > gl.User.level) {
			gl.PlaySound_LevelUp ();

			if (gl.IsGetPromotionCardTurn) { 
				rect_promotion_notice.gameObject.SetActive (true);
				if (image_credit.gameObject.activeSelf)
					rect_promotion_notice.anchoredPosition = new Vector2 (266, 242);
				else
					rect_promotion_notice.anchoredPosition = new Vector2 (318, 242);
			} else {
				rect_promotion_notice.gameObject.SetActive (false);
			}

			image_level_up [0].gameObject.SetActive (false);
			image_level_up [1].gameObject.SetActive (true);

			turn_calender.rectTransform.anchoredPosition = new Vector2 (-295, 124);
			rectLeftTurnBg.pivot = new Vector2 (0, 0.5f);

			rectLeftTurnBg.anchoredPosition = new Vector2 (-356, 240);
			image_credit.rectTransform.anchoredPosition = new Vector2 (334, 242);

			image_medal.sprite =  Resources.Load<Sprite>(string.Format("Sprite/GameMain/G_lv_sym_{0}", next_level));
			textRewardText.text = lang.getString ("level_up_reward");
			textPlaneOrderTimeText.text = lang.getString ("plane_order_time");
			textSlotRequestTimeText.text = lang.getString ("slot_request_time");

			// next_level is at most 5 here, so these tables need entries through index 5.
			int airplane_time = gl.PlaneDeliverSecondByLevel [next_level];
			int slot_rent_time = gl.SlotRequestSecondByLevel [next_level];

			text_bonus_reward.text = Currency.currencyDollorK (CASH_REWARD);
			// Formats seconds: 45 shows as 45 sec, 120 as 2 min, and 135 as 2 min 15 sec.
			if (airplane_time < 60) {
				text_airplane_order_time.text = string.Format ("{0} sec", airplane_time);
			} else if (airplane_time % 60 == 0) {
				text_airplane_order_time.text = string.Format ("{0} min", airplane_time / 60);
			} else {
				text_airplane_order_time.text = string.Format ("{0} min {1} sec", airplane_time / 60, airplane_time % 60);
			}
			if (slot_rent_time < 60) {
				text_slot_order_time.text = string.Format ("{0} sec", slot_rent_time);		
			} else if (slot_rent_time % 60 == 0) {
				text_slot_order_time.text = string.Format ("{0} min", slot_rent_time / 60);
			} else {
				text_slot_order_time.text = string.Format ("{0} min {1} sec", slot_rent_time / 60, slot_rent_time % 60);
			}

			if (next_level == 3) {
				text_description.text = lang.getString ("turnover_notice1");
			} else if (next_level == 5) {
				text_description.text = lang.getString ("turnover_notice2");
			} else {
				text_description.text = string.Empty;
			}
		} 
		else {	// 레벨업이 아닌 경우
			gl.PlaySound_Turnover ();

			if (gl.IsGetPromotionCardTurn) { // 프로모션 카드를 얻는 턴인 경우, 오른쪽 상단에 알림 메시지를 출력한다. 
				rect_promotion_notice.gameObject.SetActive (true);
				if (image_credit.gameObject.activeSelf)
					rect_promotion_notice.anchoredPosition = new Vector2 (170, -43);
				else
					rect_promotion_notice.anchoredPosition = new Vector2 (170, -88);
			} else {
				rect_promotion_notice.gameObject.SetActive (false);
			}

			image_level_up [0].gameObject.SetActive (true);
			image_level_up [1].gameObject.SetActive (false);

			if (gl.UserVIP == Global.VIP.Gold) {
				imageVIP.gameObject.SetActive (true);
				// user_vip is a format string that takes the nickname and the tier name.
				imageVIP.GetComponentInChildren<Text> ().text = string.Format (lang.getString ("user_vip"), gl.Nickname, "Gold");
			} else if (gl.UserVIP == Global.VIP.Platinum) {
				imageVIP.gameObject.SetActive (true);
				imageVIP.GetComponentInChildren<Text> ().text = string.Format (lang.getString ("user_vip"), gl.Nickname, "Platinum");
			} else {
				imageVIP.gameObject.SetActive (false);
			}
			if (imageVIP.gameObject.activeSelf)
				imageVIP.GetComponent<RectTransform> ().sizeDelta = new Vector2 (imageVIP.GetComponentInChildren<Text> ().preferredWidth + 40, imageVIP.GetComponent<RectTransform> ().sizeDelta.y);

			turn_calender.rectTransform.anchoredPosition = new Vector2 (0, -7);
			rectLeftTurnBg.pivot = new Vector2 (0.5f, 0.5f);

			rectLeftTurnBg.anchoredPosition = new Vector2 (0, -92);
			image_credit.rectTransform.anchoredPosition = new Vector2 (170, -88);
		}
	}

	private void CheckPromotionCityNum() {
		// Resetting first keeps repeated calls from adding up; only column 0 of the first 487
		// airport rows is checked.
		gl.PromotionCityNum = 0;

		for (int i = 0; i < 487 ; i++) {
			if (gl.UserAirport [i, 0].promotion > 0) {
				gl.PromotionCityNum++;
			}
		}	
	}

	private void CheckLevelUp() {
		if (gl == null)
			return;

		next_level = gl.User.level;

		// Raises the level by at most one per turn. Level 1 with a company value of 4,500,000
		// fails the first test and passes the second, so it becomes 2, not 3. Level 5 or higher
		// never changes.
		if (gl.CompanyValue [0] >= 8000000 && gl.User.level < 5) {
			next_level++;
		} else if (gl.CompanyValue [0] >= 4000000 && gl.User.level < 4) {
			next_level++;
		} else if (gl.CompanyValue [0] >= 2000000 && gl.User.level < 3) {
			next_level++;
		} else if (gl.CompanyValue [0] >= 1000000 && gl.User.level < 2) {
			next_level++;
		}
	}

	public void OnTouchDestroy()
	{
		// Ignores touches until the screen is fully faded in, so another touch during FadeOut does
		// not start it again.
		if(_canvasGroup .alpha >= 1)
			StartCoroutine("FadeOut");
	}

	public void DestroyAction() {
		// At the end of the game, the screen closes. Outside the pre-game, it also sets the
		// CHECK_ENDING pref and loads the airport scene. This path skips the bid result and
		// level-up steps.
		if (gl.IsEndTurn) {
			SceneLoader.iTurnOverVC = null;

			Destroy (gameObject);

			if (gl.IsPreGame == 0) {
				PlayerPrefs.SetInt ("CHECK_ENDING", 1);
				gl.IsAirportView = true;
				SceneLoader.LoadAirportScene (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].background_img, SubviewType.None);				
			}
			return;
		}

		if (gl.CompanyBidResult.idx > 0) {
			// Resetting idx means the bid result popup is shown only once.
			Instantiate (Resources.Load<GameObject> ("SubView/Investment/MnABiddingResultVC"));
			gl.CompanyBidResult.idx = 0;
		}

		if (next_level > gl.User.level) {
			// The screen stays open until the server replies, and ResponseFromServer then closes
			// it.
			string param = gl.UserID + "` " + gl.Passwd;
			RequestToServer ("company/company_level_up.php", param, (int)REQUEST.LEVEL_UP);						
		} else { // 레벨업이 아닌 경우 즉시 종료한다.
			SceneLoader.iTurnOverVC = null;

			Destroy (gameObject);
		}
	}

	protected override void ResponseFromServer(string content, int request_idx) {
		if (request_idx == (int)REQUEST.LEVEL_UP) {
			// Only the exact reply company_level_up_ok applies the new level and adds CASH_REWARD
			// to both cash and company value. Any other reply is shown as a network error. In both
			// cases the screen then closes.
			if (content.Equals ("company_level_up_ok")) {
				gl.User.level = next_level;

				gl.CompanyCash += CASH_REWARD;
				gl.CompanyValue [0] += CASH_REWARD;	
				UpdateMoneyView ();
				SceneLoader.MoneyVCmgr.UpdateUserClass ();
			}
			else {
				showNetworkErrorMessage (content);
			}

			SceneLoader.iTurnOverVC = null;
			Destroy (gameObject);
		}
	}

}
