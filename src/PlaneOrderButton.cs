/*
 * Controls one entry in a plane order list: shows name, count, express cost and a countdown with a
 * fill bar, and slides a hidden group of sub-buttons in and out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlaneOrderButton : MonoBehaviour
{
    public RectTransform rectTr;
    public RectTransform rectTrSubButtonGroup;

    public Text textPlaneName;
    public Text textPlaneNum;
    public Text textRemainingTime;
    public Text textExpressCredit;

    public Button buttonShowSubButton;
    public Button buttonExpress;
    public Button buttonCancel;
    public Image imageRemainingTime;

    public bool isShowSubButton { get; private set; }

    void Awake()
    {
        isShowSubButton = false;
        // Starts with the sub-button group pushed right by its own width minus 4, out of view,
        // matching the hidden position in showSubButton.
        rectTrSubButtonGroup.anchoredPosition = new Vector2(rectTrSubButtonGroup.sizeDelta.x - 4, 0f);
    }

    public void updateText(string plane_name, int plane_num, int express_credit)
    {
        textPlaneName.text = plane_name;
        textPlaneNum.text = plane_num.ToString();
        textExpressCredit.text = express_credit.ToString();
    }

    public void updateRemainingTime(int remaining_time)
    {
        textRemainingTime.text = get_timer.getRemainTimer(remaining_time);
        // InverseLerp clamps remaining_time to the delivery time for the user's level, mapping it
        // onto fill 0.89 at zero down to 0.11 at full time; halfway gives 0.89 - 0.39 = 0.5.
        float fill_amount = 0.89f - 0.78f * Mathf.InverseLerp(0, SceneLoader.gl.PlaneDeliverSecondByLevel[SceneLoader.gl.User.level], remaining_time);
        imageRemainingTime.fillAmount = fill_amount;
    }

    public void showSubButton(bool show, bool animate)
    {
        isShowSubButton = show;
        float posX;
        if (isShowSubButton)
            posX = -4f;
        else
            posX = rectTrSubButtonGroup.sizeDelta.x - 4;

        // Animated changes tween the X position over 0.2 seconds; otherwise both X and Y are set
        // at once, with Y at 0.
        if (animate)
            rectTrSubButtonGroup.DOAnchorPosX(posX, 0.2f);
        else
            rectTrSubButtonGroup.anchoredPosition = new Vector2(posX, 0f);
    }
}
