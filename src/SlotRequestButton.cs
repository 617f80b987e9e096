/*
 * Drives one slot-request entry. updateText fills the airport code, slot count and express cost,
 * and updateRemainingTime shows the timer with a radial fill. showSubButton slides a sub-button
 * group in or out, and isShowSubButton records the last state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SlotRequestButton : MonoBehaviour {
    
    public RectTransform rectTr;
    public RectTransform rectTrSubButtonGroup;
    
    public Text textAirportCode;
    public Text textSlotNum;
    public Text textRemainingTime;
    public Text textExpressCredit;

    public Button buttonShowSubButton;
    public Button buttonExpress;
    public Button buttonCancel;
    
    public Image imageRemainingTime;

    public bool isShowSubButton { get; private set; }

    private void Awake() {
        isShowSubButton = false;
        // Starts hidden at the same X that showSubButton uses for hiding: the group's width minus
        // 4, which is 116 for a 120-wide group.
        rectTrSubButtonGroup.anchoredPosition = new Vector2(rectTrSubButtonGroup.sizeDelta.x - 4f, 0f);
    }
    
    public void updateText(string airport_code, int slot_num, int express_credit) {
        textAirportCode.text = airport_code;
        textSlotNum.text = slot_num.ToString();
        textExpressCredit.text = express_credit.ToString();
    }

    public void updateRemainingTime(int remaining_time) {
        textRemainingTime.text = get_timer.getRemainTimer(remaining_time);
        // Fill runs from 0.11 at the full level time up to 0.89 at zero, as the plane order and
        // airport build timers fill, e.g. half the time left gives 0.89 - 0.39 = 0.5; InverseLerp
        // clamps out-of-range times.
        float fill_rate = 0.89f - 0.78f * Mathf.InverseLerp(0, SceneLoader.gl.SlotRequestSecondByLevel[SceneLoader.gl.User.level], remaining_time);
        imageRemainingTime.fillAmount = fill_rate;
    }

    public void showSubButton(bool show, bool animate) {
        isShowSubButton = show;

        float x_pos;
        if (isShowSubButton) {
            x_pos = -4f;
        } else {
            x_pos = rectTrSubButtonGroup.sizeDelta.x - 4f;
        }

        // The DOTween move takes 0.2 s and changes only X, while the direct set also puts Y at 0.
        if (animate) {
            rectTrSubButtonGroup.DOAnchorPosX(x_pos, 0.2f);
        } else {
            rectTrSubButtonGroup.anchoredPosition = new Vector2(x_pos, 0f);
        }
    }
}
