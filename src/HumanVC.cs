/*
 * Shows the five employee kinds with their head counts, salaries and total payroll, and lets the
 * player step an employee rate and a salary rate between 0 and 4. Head counts are rebuilt on every
 * refresh from active planes, owned slots and airports, and route seat totals. CalcTotalSeat fills
 * those seat totals once in Awake, before OnEnable's first UpdateView reads them. Rate changes
 * only edit gl and set HumanDataChanged on g.company_management_vc. requestHumanDataChange sends
 * them, and a failed reply restores the rates saved in OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;

using Etc.Classes.Lang;

public class HumanVC : NetworkObject
{
    private Lang lang_mgr;

    public RectTransform frame;
    public Text textHumanInfoText;
    public Text textDetailInfo;
    public Text humanTitle;
    public Text[] humanEmptype;
    public Text humanChangeemprate;
    public Text humanChangeempsalary;
    public Text humanSatisfaction;
    public Text humanEmptotalsalary;

    public Text[] empRateText;
    public Text[] empSalaryText;
    public Text[] empTotalSalaryText;
    

    public Text[] empRate;
    public Text[] empSalary;
    public Text[] empTotalSalary;

    public Sprite[] levelImg;
    public Image[] imageEmpRateGraph;
    public Image[] imageEmpSalaryGraph;

    public Button[] empRateBtn;
    public Button[] empSalaryBtn;
    public Sprite[] satisImg;
    public Image empSatisImg;

    public Text empSatis;
    public Text totalSalary;

    public Text textTotalEmployeeText;
    public Text textTotalEmployee;

    /// <summary>
    /// Rates captured on enable, restored if the server rejects the change.
    /// </summary>
    int pre_employee_rate;
    int pre_salary_rate;

    /// <summary>
    /// Base monthly salary per kind, scaled by SalaryRate; at rate 2, 9700 becomes 9700 × 1.2 =
    /// 11640.
    /// </summary>
    int[] salary_basic = new int[] { 9700, 4900, 6900, 6100, 6800 };

    private enum REQUEST {
        CHANGE_HUMAN = 0
    }

    protected override void Awake()
    {
        base.Awake();
        InitView();
        CalcTotalSeat();
    }

    /// <summary>
    /// Saves the rates before any button can change them, so an error reply can roll back to them.
    /// </summary>
    private void OnEnable()
    {
        pre_employee_rate = gl.EmployeeRate;
        pre_salary_rate = gl.SalaryRate;
        UpdateView();
    }

    private void InitView()
    {
        lang_mgr = new Lang("language", "human_" + gl.Language);

        humanTitle.text = lang_mgr.getString("title");
        textHumanInfoText.text = lang_mgr.getString("human_info");
        textDetailInfo.text = lang_mgr.getString("detail_info");
        
        // Each of the five kinds gets its own "emptype_" string, while the three row labels are
        // the same for every kind.
        for (int i = 0; i < 5; i++)
        {
            humanEmptype[i].text = lang_mgr.getString("emptype_" + i);
            empRateText[i].text = lang_mgr.getString("employee");
            empSalaryText[i].text = lang_mgr.getString("monthly_salary");
            empTotalSalaryText[i].text = lang_mgr.getString("totalsalary");
        }
        humanChangeemprate.text = lang_mgr.getString("changeemprate");
        humanChangeempsalary.text = lang_mgr.getString("changeempsalary");
        humanSatisfaction.text = lang_mgr.getString("satisfaction");
        humanEmptotalsalary.text = lang_mgr.getString("emptotalsalary");
    }

    private void UpdateView()
    {
        if (gl == null) return;

        // Index 0 is the minus button and 1 the plus; each is disabled at its end of the 0..4
        // range.
        if (gl.EmployeeRate <= 0)
        {
            SetGui.SetButtonDisable(empRateBtn[0]);
            SetGui.SetButtonEnable(empRateBtn[1]);
        }
        else if (gl.EmployeeRate >= 4)
        {
            SetGui.SetButtonEnable(empRateBtn[0]);
            SetGui.SetButtonDisable(empRateBtn[1]);
        }
        else
        {
            SetGui.SetButtonEnable(empRateBtn[0]);
            SetGui.SetButtonEnable(empRateBtn[1]);
        }

        if (gl.SalaryRate <= 0)
        {
            SetGui.SetButtonDisable(empSalaryBtn[0]);
            SetGui.SetButtonEnable(empSalaryBtn[1]);
        }
        else if (gl.SalaryRate >= 4)
        {
            SetGui.SetButtonEnable(empSalaryBtn[0]);
            SetGui.SetButtonDisable(empSalaryBtn[1]);
        }
        else
        {
            SetGui.SetButtonEnable(empSalaryBtn[0]);
            SetGui.SetButtonEnable(empSalaryBtn[1]);
        }

        // Bars up to and including the current rate get their own level sprite, and the rest get
        // levelImg[5]; at rate 2, bars 0..2 are lit.
        for (int i = 0; i < imageEmpRateGraph.Length; i++)
        {
            if (i <= gl.EmployeeRate)
            {
                imageEmpRateGraph[i].sprite = levelImg[i];
            }
            else
            {
                imageEmpRateGraph[i].sprite = levelImg[5];
            }
        }

        for (int i = 0; i < imageEmpSalaryGraph.Length; i++)
        {
            if (i <= gl.SalaryRate)
            {
                imageEmpSalaryGraph[i].sprite = levelImg[i];
            }
            else
            {
                imageEmpSalaryGraph[i].sprite = levelImg[5];
            }
        }

        // Staff are shown as unsatisfied while SalaryRate is below gl.User.salary_basis.
        if (gl.SalaryRate < gl.User.salary_basis)
        {
            empSatis.text = lang_mgr.getString("unsatisfied");
            empSatis.color = new Color(1.0f, 0.156862751f, 0f, 1f);
        }
        else
        {
            empSatis.text = lang_mgr.getString("satisfied");
            empSatis.color = new Color(0.6274510f, 1f, 0.0392156877f, 1f);
        }

        // Must run before the loop below, which reads the counts and salaries it writes.
        UpdateEmployeeNum();

        int totalEmployeeNum = 0;

        for (int i = 0; i < 5; i++)
        {
            totalEmployeeNum += gl.EmployeeNum[i];

            empRate[i].text = Currency.currency(gl.EmployeeNum[i]);
            empSalary[i].text = "$" + Currency.currency(gl.EmployeeSalary[i]);
            // Per-kind total in thousands, using float division; 3 staff at 9700 give 29.1,
            // truncated to 29.
            int employeeSalaryOfKind = (int)(gl.EmployeeNum[i] * (gl.EmployeeSalary[i] / 1000.0f));
            empTotalSalary[i].text = Currency.currencyLDollor(employeeSalaryOfKind);
        }

        // Each term is divided by 1000 as a long before summing, so every kind is truncated on its
        // own, as in the rows above.
        long now_totalsalary = (long)gl.EmployeeNum[0] * gl.EmployeeSalary[0] / 1000 + (long)gl.EmployeeNum[1] * gl.EmployeeSalary[1] / 1000 + (long)gl.EmployeeNum[2] * (long)gl.EmployeeSalary[2] / 1000 +
            (long)gl.EmployeeNum[3] * (long)gl.EmployeeSalary[3] / 1000 + (long)gl.EmployeeNum[4] * (long)gl.EmployeeSalary[4] / 1000;
        totalSalary.text = Currency.currencyLDollor(now_totalsalary);

        textTotalEmployeeText.text = lang_mgr.getString("total_employee");
        // Overwrites the label set inside UpdateEmployeeNum with the same sum of the five scaled
        // counts.
        textTotalEmployee.text = Currency.currency(totalEmployeeNum);
    }

    private void UpdateEmployeeNum()
    {
        // Salaries are recomputed from salary_basic each time, so the current rate is applied to
        // the base and never compounds.
        for (int i = 0; i < 5; i++)
            gl.EmployeeSalary[i] = (int)(salary_basic[i] * (gl.SalaryRate * 0.1f + 1.0f));
        
        for (int i = 0; i < 5; i++)
            gl.EmployeeNum[i] = 0;
        

        // Only planes with order_status <= 0 count. Kind 0 gets the model's full employee figure
        // when classnum > 0 and 40% of it otherwise, and kind 2 always gets 80%.
        for (int i = 0; i < gl.PlaneNum[0]; i++)
        {
            if (gl.Plane[0, i].order_status <= 0)
            {
                if (gl.PlaneInfo[gl.Plane[0, i].model].classnum > 0)
                {
                    gl.EmployeeNum[0] += gl.PlaneInfo[gl.Plane[0, i].model].employee;
                }
                else
                {
                    gl.EmployeeNum[0] += (int)(gl.PlaneInfo[gl.Plane[0, i].model].employee * 0.4f);
                }

                gl.EmployeeNum[2] += (int)(gl.PlaneInfo[gl.Plane[0, i].model].employee * 0.8f);
            }
        }

        // Kind 1 starts from a base of 10, then adds 6 for each UserAirport entry with an owned
        // slot.
        gl.EmployeeNum[1] = 10;

        for (int i = 0; i < 487; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (gl.UserAirport[i, j].owned_slot > 0)
                {
                    gl.EmployeeNum[1] += 6;
                }
            }
        }

        // Each route adds one kind-1 employee per 1000 seats from CalcTotalSeat's totals, plus 5
        // to kind 4.
        for (int i = 0; i < gl.RouteNum[0]; i++)
        {
            gl.EmployeeNum[1] += (int)((gl.Route[0, i].total_seat[0] + gl.Route[0, i].total_seat[1] + gl.Route[0, i].total_seat[2]) * 0.001f);
            gl.EmployeeNum[4] += 5;
        }

        // Kind 3 starts at 10% of the other four kinds, before the airport bonuses.
        gl.EmployeeNum[3] = (int)((gl.EmployeeNum[0] + gl.EmployeeNum[1] + gl.EmployeeNum[2] + gl.EmployeeNum[4]) * 0.1f);

        for (int i = 0; i < 487; i++)
            for (int j = 0; j < 3; j++)
            {
                // Each airport owned by this company adds 120 to kind 3 and 28 to kind 4.
                if (gl.AirportInfo[i, j].own == gl.UserIDNum[gl.CompanyIndex])
                {
                    gl.EmployeeNum[3] += 120;
                    gl.EmployeeNum[4] += 28;
                }
            }

        int employee_num_sum = 0;
        for (int i = 0; i < 5; i++)
            employee_num_sum += gl.EmployeeNum[i];
        
        // Size multiplier; a sum of 900 gives 1 + 1 / 10 = 1.1. It is capped at 3.5, which is
        // reached once (sum / 900)^0.93 is 25 or more.
        float num = 1 + Mathf.Pow(employee_num_sum / 900.0f, 0.93f) / 10.0f;

        if (num > 3.5f)
            num = 3.5f;

            // Also scales by EmployeeRate, from 0.85 at rate 0 to 1.45 at rate 4; rate 2 with a
            // sum of 900 gives 1.15 × 1.1 = 1.265.
            for (int i = 0; i < 5; i++)
            gl.EmployeeNum[i] = (int)(gl.EmployeeNum[i] * ((gl.EmployeeRate * 0.15f) + 0.85f) * num);
        
        
        // Slot 5 holds the total of the five scaled kinds.
        gl.EmployeeNum[5] = 0;
        for (int i = 0; i < 5; i++)
        {
            gl.EmployeeNum[5] += gl.EmployeeNum[i];
            Debug.Log(i + ":" + gl.EmployeeNum[i]);
        }

        textTotalEmployee.text = Currency.currency(gl.EmployeeNum[5]);
    }

    private void CalcTotalSeat()
    {
        for (int i = 0; i < gl.RouteNum[0]; i++)
        {
            // Totals are cleared first because they are rebuilt by accumulation.
            for (int j = 0; j < 3; j++)
                gl.Route[0, i].total_seat[j] = 0;

            // The route's schedule is handed out across its planes in order, and each plane takes
            // at most its own maximum.
            int newschedule = gl.Route[0, i].schedule;
            
            for (int j = 0; j < 5; j++)
            {
                // A plane index of 0 ends the list of planes on the route.
                if (gl.Route[0, i].plane_idx[j] > 0)
                {
                    int maxschedule = gl.GetMaxSchedule(gl.Route[0, i].city[0], gl.Route[0, i].city[1],
                        gl.Plane[0, gl.getPlaneArrayIndex(gl.Route[0, i].plane_idx[j])].speed);
                    
                    // With a schedule of 10 and plane maxima of 6 and 8, the first plane adds
                    // seats × 6 × 4 and leaves 4, then the second adds seats × 4 × 4 and the loop
                    // stops.
                    if (newschedule > maxschedule)
                    {
                        for (int k = 0; k < 3; k++)
                            gl.Route[0, i].total_seat[k] += gl.Plane[0, gl.getPlaneArrayIndex(gl.Route[0, i].plane_idx[j])].seat_num[k] * maxschedule * 4;
                        
                        newschedule -= maxschedule;
                    }
                    else
                    {
                        for (int k = 0; k < 3; k++)
                            gl.Route[0, i].total_seat[k] += gl.Plane[0, gl.getPlaneArrayIndex(gl.Route[0, i].plane_idx[j])].seat_num[k] * newschedule * 4;
                        
                        break;
                    }
                }
                else
                    break;
            }
        }
    }

    // index == 0 : employee rate Minus Button
    // index == 1 : employee rate Plus Button
    public void OnTouchRateButton(int index)
    {
        if (gl == null)
            return;

        // Limits the rate to 0..4 even if a disabled button is pressed.
        if (gl.EmployeeRate <= 0 && index == 0)
            return;

        if (gl.EmployeeRate >= 4 && index == 1)
            return;

        gl.PlaySound_PlusMinus();

        if (index == 0)
            gl.EmployeeRate--;
        else
            gl.EmployeeRate++;
        
        UpdateView();
        // Only flags the change; the server is told later through requestHumanDataChange.
        g.company_management_vc.HumanDataChanged = true;
    }

    public void requestHumanDataChange()
    {
        // Sends the salary rate, employee rate, user id and password, joined by a backtick and a
        // space.
        string msg = string.Format("{0}` {1}` {2}` {3}", gl.SalaryRate, gl.EmployeeRate, gl.UserID, gl.Passwd);
        RequestToServer("invest/change_human.php", msg, (int)REQUEST.CHANGE_HUMAN);
    }

    // index == 0 : employee salary Minus Button
    // index == 1 : employee salary Plus Button
    public void OnTouchSalaryButton(int index)
    {
        if (gl == null)
            return;

        if (gl.SalaryRate <= 0 && index == 0)
            return;

        if (gl.SalaryRate >= 4 && index == 1)
            return;

        // Raising the salary at or above salary_basis first asks for confirmation with message 99,
        // handled in closeMessageYes.
        if (index == 1 && gl.SalaryRate >= gl.User.salary_basis)
        {
            showMessageBox(3, 99);
        }
        else
        {

            gl.PlaySound_PlusMinus();
            
            if (index == 0)
            {
                gl.SalaryRate--;
            }
            else
            {
                gl.SalaryRate++;
            }

            UpdateView();
            g.company_management_vc.HumanDataChanged = true;
        }
    }

    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);

        if (message_index == 99)
        {
            // The raise goes ahead only on confirmation. The 0..4 bound was already checked before
            // the box was shown.
            gl.SalaryRate++;
            UpdateView();
            g.company_management_vc.HumanDataChanged = true;
        }
    }

    protected override void ResponseErrorFromServer(string error, int request_idx)
    {
        base.ResponseErrorFromServer(error, request_idx);

        if (request_idx == (int)REQUEST.CHANGE_HUMAN)
        {
            // Returns both rates to the values saved in OnEnable.
            gl.EmployeeRate = pre_employee_rate;
            gl.SalaryRate = pre_salary_rate;
            UpdateView();
        }
    }


    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.CHANGE_HUMAN)
        {
            if (content.Equals("change_human_ok"))
            {
                // On success the parent switches tabs and the new rates stay in gl.
                g.company_management_vc.changeTab();
            }
            else
            {
                showNetworkErrorMessage(content);

                // Any other reply is shown as an error and rolled back like a transport error.
                gl.EmployeeRate = pre_employee_rate;
                gl.SalaryRate = pre_salary_rate;
                UpdateView();
            }
        }
    }
}
