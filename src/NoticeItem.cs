/*
 * One row of the notice tab in AlarmVC. UpdateUnit reads notice_list at the given index, turns its
 * packed time into a date in the device's time zone and shows a new mark when the notice is
 * recent.
 */
using UnityEngine.UI;
using Etc.Classes.Date;
using System;

public class NoticeItem : ScrollViewUnit
{
    public Image newMark;
    public Text textDate;
    public Text noticeTitle;
    public Text noticeMsg;

    private AlarmVC alarm_vc;

    public override void Init(UnityEngine.MonoBehaviour _unit_controller)
    {
        base.Init(_unit_controller);

        alarm_vc = (_unit_controller as AlarmVC);
    }

    public override void UpdateUnit(int _main_idx)
    {
        this.main_idx = _main_idx;

        //날짜 표시 형식을 다른 나라(또는 UTC 기준) 타임스템프값으로 변환(+9) 후에 올바른 연,월,일 표시.
        long t = alarm_vc.notice_list[_main_idx].time;
        // The time is packed as yyyyMMddHHmmss. For example, 20240315123045 becomes 2024-03-15 12:00,
        // with minutes and seconds set to 0.
        DateTime src_time = new DateTime((int)(t/10000000000),(int)(t% 10000000000 / 100000000), (int)(t % 100000000 / 1000000),(int)(t % 1000000 / 10000),0, 0);
        DateTime tmp_time = src_time.Subtract(new TimeSpan(9, 0, 0));
        // ToLocalTime treats a DateTime of unspecified kind as UTC, so the value with 9 hours
        // removed is converted from UTC to the device's zone.
        DateTime kor_time = tmp_time.ToLocalTime();
        // Language 1 shows year/month/day; every other language shows month/day/year, e.g.
        // 03/15/2024.
        if(SceneLoader.gl.Language == 1)
        {
            textDate.text = string.Format("{0}/{1:00}/{2:00}", kor_time.Year, kor_time.Month, kor_time.Day);
        }
        else
        {
            textDate.text = string.Format("{0:00}/{1:00}/{2}", kor_time.Month, kor_time.Day, kor_time.Year);
        }

        // Marked new when DateFunc.getTimeInterval from the notice time to gl.CurrentTime is below
        // 86400.
        if ((int)DateFunc.getTimeInterval(t, SceneLoader.gl.CurrentTime) < 86400)
        {
            newMark.enabled = true;
        } 
        else
        {
            newMark.enabled = false;
        }

        noticeTitle.text = alarm_vc.notice_list[_main_idx].title;
        noticeMsg.text = alarm_vc.notice_list[_main_idx].msg;
    }
}
