/*
 * Draws one alarm row from AlarmVC's alarm_list and forwards go and delete presses to AlarmVC
 * along with the row's index.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlarmItem : ScrollViewUnit {
    public Image alarmIcon;
    public Text alarmMsg;
    public Text alarmDate;
    public Button goBtn;
    public Button deleteBtn;

    private AlarmVC alarm_vc;
    private int _detail_array_idx;

    public override void Init(MonoBehaviour _unit_controller) {
        base.Init(_unit_controller);
        this.alarm_vc = _unit_controller as AlarmVC;
    }

    public override void UpdateUnit(int _main_idx) {
        this.main_idx = _main_idx;

        // The sprite path is built from the alarm's idx, so each idx in use needs a matching
        // sprite under Resources.
        alarmIcon.sprite = Resources.Load<Sprite>("Sprite/Alarm/alarm_" + alarm_vc.alarm_list[main_idx].idx);
        alarmMsg.text = alarm_vc.alarm_list[main_idx].msg.ToString();
        // date packs two numbers as first * 100 + second; 1203 shows as "12.3", with no zero
        // padding.
        alarmDate.text = string.Format("{0}.{1}", alarm_vc.alarm_list[main_idx].date / 100, alarm_vc.alarm_list[main_idx].date % 100);

        // Only alarm types 2, 7, 8, 10 and 12 show a go button; all others hide it, since rows are
        // reused.
        if (alarm_vc.alarm_list[main_idx].idx == 2 || alarm_vc.alarm_list[main_idx].idx == 7 || alarm_vc.alarm_list[main_idx].idx == 8 || alarm_vc.alarm_list[main_idx].idx == 10 ||
            alarm_vc.alarm_list[main_idx].idx == 12) {

            goBtn.gameObject.SetActive(true);
        } else {
            goBtn.gameObject.SetActive(false);
        }
    }

    public void OnDetailUnit() {
        alarm_vc.OnGoAlarm(main_idx);
    }

    public void OnDeleteUnit() {
        alarm_vc.OnDeleteAlarm(main_idx);
    }

    public override void Selected(bool selected) {
        base.Selected(selected);
    }
}
