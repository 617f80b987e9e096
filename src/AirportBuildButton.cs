/*
 * A build-site button that shows an airport code and a remaining-turn count with a matching radial
 * fill, and slides a sub-button group in or out. The group is parked off to the right on Awake,
 * and showSubButton moves it between that position and -4.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class AirportBuildButton : MonoBehaviour
{
    public RectTransform rectTr;
    public RectTransform rectTrSubButtonGroup;
    public Text textAirportCode;
    public Text textRemainingTurn;
    public Button buttonShowSubButton;
    public Button buttonCancel;
    public Image imageRemainingTurn;
    public bool isShowSubButton { get; private set; }

    void Awake()
    {
        this.isShowSubButton = false;
        // Starting hidden means the group sits its own width minus 4 to the right, the same
        // off-screen position showSubButton(false, …) uses.
        this.rectTrSubButtonGroup.anchoredPosition = new Vector2(this.rectTrSubButtonGroup.sizeDelta.x - 4, 0);
    } 

    public void updateText(string airport_code)
    {
        this.textAirportCode.text = airport_code;
    }

    public void updateRemainingTurn(int remaining_turn)
    {
        this.textRemainingTurn.text = remaining_turn.ToString();

        int total_turn = 12; // 고정으로 12턴이다.
        // The fill runs from 0.89 at 0 turns to 0.11 at 12 turns. For 6 turns it is 0.89 − 0.78 ×
        // 0.5 = 0.50. InverseLerp clamps, so counts above 12 stay at 0.11 and negatives stay at
        // 0.89.
        float ratio = 0.89f - 0.78f * Mathf.InverseLerp(0f, (float)total_turn, (float)remaining_turn);
        this.imageRemainingTurn.fillAmount = ratio;
    }

    public void showSubButton(bool show, bool animate)
    {
        this.isShowSubButton = show;

        float positionX;
        if( this.isShowSubButton ) positionX = -4;
        else
        {
            positionX = this.rectTrSubButtonGroup.sizeDelta.x - 4;
        }

        // The flag is updated before the 0.2 s tween starts, so isShowSubButton reports the target
        // state while the group is still moving.
        if( animate ) this.rectTrSubButtonGroup.DOAnchorPosX(positionX, 0.2f);
        else
        {
            this.rectTrSubButtonGroup.anchoredPosition = new Vector2(positionX, 0.0f);
        }
    }
}
