/*
 * Fills one scroll-list row with a finished-game record. Init keeps the controlling
 * FinishHistoryVC, and UpdateUnit copies the record at the given index of that controller's
 * FinishHistory list into eight Text fields.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class FinishHistoryUnit : ScrollViewUnit
{
    public Text textChannel;
    public Text textCompany;
    public Text textRank;
    public Text textValue;
    public Text textPlane;
    public Text textRoute;
    public Text textPoint;
    public Text textDate;

    private FinishHistoryVC finish_history_vc;

    public override void Init(MonoBehaviour _unit_controller)
    {
        base.Init(_unit_controller);
        // The as cast yields null when the controller is not a FinishHistoryVC. Init must run
        // before UpdateUnit, which reads this field.
        finish_history_vc = _unit_controller as FinishHistoryVC;
    }

    public override void UpdateUnit(int _main_idx)
    {
        main_idx = _main_idx;
        textChannel.text = finish_history_vc.FinishHistory[main_idx].channel.ToString();
        textCompany.text = finish_history_vc.FinishHistory[main_idx].company_name;
        textRank.text = finish_history_vc.FinishHistory[main_idx].rank.ToString();
        // Only value goes through Currency.currency. The date is printed as its raw long number.
        textValue.text = Currency.currency(finish_history_vc.FinishHistory[main_idx].value);
        textPlane.text = finish_history_vc.FinishHistory[main_idx].plane_num.ToString();
        textRoute.text = finish_history_vc.FinishHistory[main_idx].route_num.ToString();
        textPoint.text = finish_history_vc.FinishHistory[main_idx].point.ToString();
        textDate.text = finish_history_vc.FinishHistory[main_idx].date.ToString();
    }
}
