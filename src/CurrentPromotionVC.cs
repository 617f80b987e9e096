/*
 * Fills a fixed set of UI rows with the entries of gl.UserAirport whose promotion value is 1 to 4,
 * using text from a language table built for the current gl.Language. Start first blanks every
 * row. It then scans each city index and that city's three slots, filling the next free row from
 * the first matching slot only, and stops once every row is used. Close plays the closing sound
 * and destroys this panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class CurrentPromotionVC : MonoBehaviour {

	public Text textTitle;

	public Text[] textCityName;
	public Text[] textPromotionName;
	public Text[] textRemainingTurn;

	//01 국적
	public Image[] imageNationalFlag;
	//02 프로모션 이미지
	public Image[] imagePromotionIcon;
	//03 남은 턴
	public Image[] imageRemainingTurnIcon;
	//04 프로모션 스프라이트
	public Sprite[] spritePromotionIcon;

	Global gl;

	void Start() {
		gl = SceneLoader.gl;
		Lang lang_mgr = new Lang("language", "promotion_" + gl.Language.ToString());

		textTitle.text = lang_mgr.getString("current_promotion");

		// The row count comes from textCityName.Length, so every other per-row array must be at
		// least that long.
		for (int i = 0; i < textCityName.Length; i++) {
			imageNationalFlag[i].enabled = false;
			imagePromotionIcon[i].enabled = false;
			imageRemainingTurnIcon[i].enabled = false;
			
			textCityName[i].text = string.Empty;
			textPromotionName[i].text = string.Empty;
			textRemainingTurn[i].text = string.Empty;
		}

		int ally = 0;
		for (int city_idx = 0; city_idx < 487; city_idx++) {
			for (int plane_idx = 0; plane_idx < 3; plane_idx++) {
				// Only promotion values 1 through 4 produce a row; any other value is skipped.
				if (gl.UserAirport[city_idx, plane_idx].promotion >= 1
					&& gl.UserAirport[city_idx, plane_idx].promotion <= 4) {
					imageNationalFlag[ally].enabled = true;
					imageNationalFlag[ally].sprite = gl.createNationalFlagSprite(city_idx);
					textCityName[ally].text = gl.City[city_idx].name;

					imagePromotionIcon[ally].enabled = true;
					// The promotion value minus one indexes the sprites, so value 1 uses
					// spritePromotionIcon[0] and the array needs at least four entries.
					imagePromotionIcon[ally].sprite = spritePromotionIcon[gl.UserAirport[city_idx, plane_idx].promotion - 1];
					if (gl.UserAirport[city_idx, plane_idx].promotion == 1) {
						// Value 1 draws its icon at 32x32, and values 2 to 4 draw theirs at 46x46.
						imagePromotionIcon[ally].rectTransform.sizeDelta = new Vector2(32f, 32f);
					}
					else {
						imagePromotionIcon[ally].rectTransform.sizeDelta = new Vector2(46f, 46f);
					}

					if (gl.UserAirport[city_idx, plane_idx].promotion == 1) {
						textPromotionName[ally].text = lang_mgr.getString("basic");
					}
					else if (gl.UserAirport[city_idx, plane_idx].promotion == 2) {
						textPromotionName[ally].text = lang_mgr.getString("hotel");
					}
					else if (gl.UserAirport[city_idx, plane_idx].promotion == 3) {
						textPromotionName[ally].text = lang_mgr.getString("limousine");
					}
					else if (gl.UserAirport[city_idx, plane_idx].promotion == 4) {
						textPromotionName[ally].text = lang_mgr.getString("travel_agent");
					}

					imageRemainingTurnIcon[ally].enabled = true;
					// Remaining = 3 - (TurnNum - promotion_start_turn); for example, a start of
					// turn 10 read on turn 11 shows "2mo".
					textRemainingTurn[ally].text = string.Format("{0}mo", 3 - (gl.TurnNum - gl.UserAirport[city_idx, plane_idx].promotion_start_turn));

					ally++;
					// Leaving the slot loop gives each city at most one row, even if several of
					// its slots qualify.
					break;
				}
			}

			// Stops the scan once every row is filled, so ally never indexes past the last row.
			if (ally >= textCityName.Length) { break; }
		}
	}

	public void Close() {
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}
}
