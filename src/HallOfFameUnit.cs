/*
 * Fills one hall-of-fame row from HallOfFameVC's hall_of_fame_list at the given index. The rank
 * shown is the row position plus one.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



public class HallOfFameUnit : ScrollViewUnit
{
    public Text textRank;
    public Text textNickname;
    public Text textFinishNum;
    public Text textStar;
    public Text textLatelyFinishDate;

    HallOfFameVC hall_of_fame_vc;

    public override void Init(MonoBehaviour _unit_controller)
    {
        base.Init(_unit_controller);
        hall_of_fame_vc = _unit_controller as HallOfFameVC;
    }

    public override void UpdateUnit(int _main_idx)
    {
        main_idx = _main_idx;
        textRank.text = string.Format("{0}", main_idx + 1);
        textNickname.text = hall_of_fame_vc.hall_of_fame_list[main_idx].nickname;
        textFinishNum.text = hall_of_fame_vc.hall_of_fame_list[main_idx].finish_num.ToString();
        textStar.text = hall_of_fame_vc.hall_of_fame_list[main_idx].star.ToString();

        // The date is packed as Y*10000 + M*100 + D and split by division and modulo. For example,
        // 12345678 gives y=1234, m=56, d=78, shown as 1234.56.78 with no zero padding.
        int finish_date = hall_of_fame_vc.hall_of_fame_list[main_idx].date;
        int y = finish_date / 10000;
        int m = (finish_date / 100) % 100;
        int d = finish_date % 100;
        textLatelyFinishDate.text = string.Format("{0}.{1}.{2}", y, m, d);
    }
}
