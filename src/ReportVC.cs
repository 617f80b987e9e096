/*
 * Fills a two-tab report screen for the company at gl.CompanyIndex: a management snapshot of cash,
 * asset values and route and plane counts, and a financial statement for a chosen month, quarter
 * or year, with each line set against the period before. Start runs initData, initView, updateView
 * and selectTab(0) in that order. Financial figures come from gl.UserHistory, where slot 0 is the
 * newest month and higher slots are older; reportType, gap_month and the active period index
 * choose which slots form a period. Any period change needs setSelectedTotalData before
 * updateView, and a type change also needs setMinMaxDateIdx and a new scrollDate order.
 */
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Most public fields are scene references assigned in the Unity inspector, and the code uses them
/// without null checks, so every one that a method touches must be assigned before that method
/// runs.
/// </summary>
public class ReportVC : BaseObject
{
    public RectTransform frame;
    public GameObject managementReport;
    public GameObject financialReport;
    public Button[] tabBtn;

    public Sprite[] ChangeSprites; //0: Green_Up, 1: Red_Down, 2: Green_Down, 3: Red_Up, 4: Infinity
    /// <summary>
    /// Created in initView; selectTab and OnChangeReportType read strings from it, so neither may
    /// run before initView has.
    /// </summary>
    private Lang lang_mgr;
    
	public Text reportTitle;
	/// <summary>
	/// updateView writes reportDateManagement only while tab 0 is active and reportDateFinancial
	/// only while tab 1 is active; the inactive tab's date label keeps its last text.
	/// </summary>
	public Text reportDateManagement;
	public Text reportDateFinancial;

    public ScrollRect scrollManagement;
    /// <summary>
    /// Caption labels for the management tab, written once by initView from lang_mgr and never
    /// changed afterwards.
    /// </summary>
    public Text reportManagementReport;
    public Text reportCompanySummary;
    public Text reportCurrentCash;
    public Text reportAirplaneVaule;
    public Text reportSubBusinessValue;
    public Text reportAirportValue;
    public Text reportFuelValue;
    public Text reportCompanyValue;
    public Text reportFuelTank;
    public Text reportHoldingFuelTank;
    public Text reportFuelExpenseSavings;
    public Text reportMaintenance;
    public Text reportHoldingMaintenanceDepot;
    public Text reportMaintenanceExpenseSavings;
    public Text reportPassenger;
    public Text reportPassengerTotal;
    public Text reportPassengerRoutes;
    public Text reportPassengerPlanes;
    public Text reportCargo;
    public Text reportCargoTotal;
    public Text reportCargoRoutes;
    public Text reportCargoPlanes;
    public Text reportFuelPrice;
    public Text reportWorldTravelerIndex;

    /// <summary>
    /// Value labels rewritten by every updateView call; each Image and Text pair named
    /// ...ChangeImage and ...Change shows the direction and size of a change.
    /// </summary>
    public Text currentCash;
    public Text airplaneVaule;
    public Text subBusinessValue;
    public Text airportValue;
    public Text fuelValue;
    public Text companyValue;
    public Text holdingFuelTank;
    public Text fuelExpenseSavings;
    public Text holdingMaintenanceDepot;
    public Text maintenanceExpenseSavings;
    public Text passenger;
    public Text passengerRoutes;
    public Text passengerPlanes;
    public Text cargo;
    public Text cargoRoutes;
    public Text cargoPlanes;
    public Text fuelPrice;
    public Image fuelPriceChangeImage;
    public Text fuelPriceChange;
    public Text worldTravelerIndex;
    public Image worldTravelerIndexChangeImage;
    public Text worldTravelerIndexChange;
    
    public ScrollRect scrollFinancial;

    /// <summary>
    /// Caption labels for the financial tab, also written once by initView.
    /// </summary>
    public Text reportFinancialReport;
    public Text reportNetProfit;
    public Text textInformation;
    public Text reportIncome;
    public Text reportPassengerIncome;
    public Text reportCargoIncome;
    public Text reportSubBusinessProfit;
    public Text reportAirportProfit;
    public Text reportTotalIncome;
    public Text reportAirplane;
    public Text reportAirplaneSalesIncome;
    public Text reportAirplanePurchase;
    public Text reportExpense;
    public Text reportBranchExpense;
    public Text reportPersonnelExpense;
    public Text reportFuelExpense;
    public Text reportFlightExpense;
    public Text reportServiceInvestmentExpense;
    public Text reportAdvertisementInvestmentExpense;
    public Text reportInsurancePremium;
    public Text reportAirplaneDepreciation;
    public Text reportSlotExpense;
    public Text reportOfficeExpense;
    public Text reportFacilityExpense;
    public Text reportMaintenanceExpense;
    public Text reportAirplaneLeaseExpense;
    public Text reportAllianceExpense;
    public Text reportTotalExpense;
    public Button buttonGraphFuel;
    public Button buttonGraphTraveler;
    public Button buttonGraphCompanyValue;
    public Button buttonGraphPassenger;
    public Button buttonGraphCargo;

    /// <summary>
    /// Financial value labels; most lines carry a change indicator, but the airplane sales and
    /// purchase lines have none.
    /// </summary>
    public Text netProfit;
    public Image netProfitChangeImage;
    public Text netProfitChange;
    public Text passengerIncome;
    public Image passengerIncomeChangeImage;
    public Text passengerIncomeChange;
    public Text cargoIncome;
    public Image cargoIncomeChangeImage;
    public Text cargoIncomeChange;
    public Text subBusinessProfit;
    public Image subBusinessProfitChangeImage;
    public Text subBusinessProfitChange;
    public Text airportProfit;
    public Image airportProfitChangeImage;
    public Text airportProfitChange;
    public Text totalIncome;
    public Image totalIncomeChangeImage;
    public Text totalIncomeChange;
    public Text airplaneSalesIncome;
    public Text airplanePurchase;
    public Text branchExpense;
    public Image branchExpenseChangeImage;
    public Text branchExpenseChange;
    public Text personnelExpense;
    public Image personnelExpenseChangeImage;
    public Text personnelExpenseChange;
    public Text fuelExpense;
    public Image fuelExpenseChangeImage;
    public Text fuelExpenseChange;
    public Text flightExpense;
    public Image flightExpenseChangeImage;
    public Text flightExpenseChange;
    public Text serviceInvestmentExpense;
    public Image serviceInvestmentExpenseChangeImage;
    public Text serviceInvestmentExpenseChange;
    public Text advertisementInvestmentExpense;
    public Image advertisementInvestmentExpenseChangeImage;
    public Text advertisementInvestmentExpenseChange;
    public Text insurancePremium;
    public Image insurancePremiumChangeImage;
    public Text insurancePremiumChange;
    public Text airplaneDepreciation;
    public Image airplaneDepreciationChangeImage;
    public Text airplaneDepreciationChange;
    public Text slotExpense;
    public Image slotExpenseChangeImage;
    public Text slotExpenseChange;
    public Text officeExpense;
    public Image officeExpenseChangeImage;
    public Text officeExpenseChange;
    public Text facilityExpense;
    public Image facilityExpenseChangeImage;
    public Text facilityExpenseChange;
    public Text maintenanceExpense;
    public Image maintenanceExpenseChangeImage;
    public Text maintenanceExpenseChange;
    public Text airplaneLeaseExpense;
    public Image airplaneLeaseExpenseChangeImage;
    public Text airplaneLeaseExpenseChange;
    public Text allianceExpense;
    public Image allianceExpenseChangeImage;
    public Text allianceExpenseChange;
    public Text totalExpense;
    public Image totalExpenseChangeImage;
    public Text totalExpenseChange;

    public Button buttonPreviousReport;
    public Button buttonNextReport;
    public Button buttonReportType;
    public Text textReportType;

    public Button buttonDate;
    /// <summary>
    /// Date list, initialised with this component in initView and given a new item order whenever
    /// the number of selectable periods is recomputed.
    /// </summary>
    public ScrollViewController scrollDate;
    public GameObject frameDateList;

    /// <summary>
    /// Number of selectable older periods for the current reportType, set only by setMinMaxDateIdx;
    /// GetOrder sizes the date list from it, so it stays 0 until that method first runs.
    /// </summary>
    private int total_date_idx;
    /// <summary>
    /// Visibility flag for frameDateList, flipped by OnShowDataList; it starts false, so the first
    /// call activates the panel whatever its state in the scene.
    /// </summary>
    private bool show_data_list;

    Vector2 on_tab_size;
    Vector2 off_tab_size;

    float max_value_width = 70;

    /// <summary>
    /// Management-tab tallies filled once by initData; updateView only reads them, so they describe
    /// the company as it was when the screen opened.
    /// </summary>
    int total_oil_storage;
    int total_maintenance;
    int total_airplane_value;
    int total_subbis_value;
    int cargo_planes;
    int passenger_planes;
    int cargo_route;
    int passenger_route;
    //---
    int total_profit;
    /// <summary>
    /// Together with total_profit above, these hold the selected period's summed income (history
    /// types 7 to 10) and expense (11 to 24), and each of those minus the same sum for the period
    /// just older; setSelectedTotalData rewrites all four.
    /// </summary>
    int total_expense;
    int total_profit_dif;
    int total_expense_dif;

    /// <summary>
    /// Starts at -1 so that Start's selectTab(0) is not mistaken for a repeat of the current tab
    /// and returned from early; updateView writes no date label while the value is -1.
    /// </summary>
    int now_tab = -1;

    /// <summary>
    /// Stays false through Start's first selectTab call, so opening the screen plays no click
    /// sound.
    /// </summary>
    bool isStarted = false;

    /// <summary>
    /// 0 selects monthly periods, 1 quarterly and any other value yearly; OnChangeReportType cycles
    /// it 0, 1, 2, and the caption key report_type_N follows it.
    /// </summary>
    public int reportType;
    /// <summary>
    /// Steps back from the newest period, one index per report type, 0 being the newest. A month
    /// index is one history slot, a quarter index three slots and a year index twelve, the last two
    /// offset by gap_month.
    /// </summary>
    int idx_month;
    int idx_quarter;
    int idx_year;

    /// <summary>
    /// Calendar labels of the selected period, derived in setSelectedTotalData and shown by
    /// updateView; only the fields for the active reportType are refreshed, the others keep stale
    /// values.
    /// </summary>
    int selected_report_month;
    int selected_report_quarter;
    int selected_report_year;

    /// <summary>
    /// Set once in initData from gl.TurnNum and used as upper bounds on how far back a selection
    /// may go; e.g. TurnNum 30 gives month 29, quarter 10 and year 1.
    /// </summary>
    int lately_report_month;
    int lately_report_quarter;
    int lately_report_year;

    int last_report_month;
    int last_report_quarter;
    int last_report_year;

    /// <summary>
    /// Number of newest history slots skipped before the first quarter or year window, so that
    /// windows line up with calendar quarters or years; OnChangeReportType sets it, and to 0 for
    /// monthly reports.
    /// </summary>
    public int gap_month;

    /// <summary>
    /// Only toggles the panel; the list items are not rebuilt here.
    /// </summary>
    public void OnShowDataList()
    {
        show_data_list = !show_data_list;
        frameDateList.SetActive(show_data_list);
    }

    /// <summary>
    /// Counts into total_date_idx the indices i from which one step further back is allowed, using
    /// the same tests OnPreviousReport applies to a single step, so the date list and the Previous
    /// button share one limit. Each branch loops over the widest range the history could allow and
    /// counts the indices that pass.
    /// </summary>
    public void setMinMaxDateIdx()
    {
        total_date_idx = 0;

        if (reportType == 0)
        {
            // Holds from TurnNum 1 on, since lately_report_month is TurnNum - 1.
            if (lately_report_month >= 0)
            {
                for (int i = 0; i <= 60; i++)
                {
                    // While fewer than 60 months have passed, the count equals
                    // lately_report_month, e.g. 13 at TurnNum 14. From 60 on, i + 2 < 60 caps it
                    // at 58, so that after a step the selected slot and the slot before it both
                    // stay below 60.
                    if (lately_report_month < 60)
                    {
                        if (i + 1 <= lately_report_month)
                        {
                            total_date_idx++;
                        }
                    }
                    else
                    {
                        if (i + 2 < 60)
                        {
                            total_date_idx++;
                        }
                    }
                }
            }
        }
        else if (reportType == 1)
        {
            // lately_report_quarter is TurnNum / 3, so this guard holds from TurnNum 3 on.
            if (lately_report_year > 0 || lately_report_quarter > 0)
            {
                for (int i = 0; i <= 20; i++)
                {
                    // Up to 20 quarters, the quarter count itself is the cap; e.g. TurnNum 14
                    // gives lately_report_quarter 4 and, with gap_month 2, i = 0, 1 and 2 pass, so
                    // total_date_idx becomes 3.
                    if (lately_report_quarter <= 20)
                    {
                        // A quarter counts only while its whole three-month slice, shifted by
                        // gap_month, still fits inside the 60-month history.
                        if (i + 1 < lately_report_quarter && (i + 2) * 3 + gap_month <= 60)
                        {
                            total_date_idx++;
                        }
                    }
                    else
                    {
                        // Beyond 20 quarters only the slot limit applies: the window that becomes
                        // the previous period after the step must end below slot 60. With
                        // gap_month 0, (i + 3) * 3 < 60 admits i = 0 to 16, giving 17.
                        if (i + 1 <= 20 && (i + 3) * 3 + gap_month < 60)
                        {
                            total_date_idx++;
                        }
                    }
                }
            }
        }
        else
        {
            if (lately_report_year > 0)
            {
                for (int i = 0; i <= 5; i++)
                {
                    // Under five years, the year equal to lately_report_year counts only when
                    // lately_report_month % 12 is 11, the turn the date label shows as month 12.
                    // E.g. TurnNum 36 gives lately_report_year 2 and month 35, so i = 0 and 1 both
                    // count.
                    if (lately_report_year < 5)
                    {
                        if (i + 1 < lately_report_year || (i + 1 == lately_report_year && lately_report_month % 12 == 11))
                        {
                            if ((i + 1) * 12 + gap_month < 60)
                            {
                                total_date_idx++;
                            }
                        }
                    }
                    else
                    {
                        // From five years on, at most four steps count, and the year window
                        // reached after the step must fit below slot 60; with gap_month 0, (i + 3)
                        // * 12 < 60 allows only i = 0 and 1.
                        if (i + 1 < 5 && (i + 3) * 12 + gap_month < 60)
                        {
                            total_date_idx++;
                        }
                    }
                }
            }

        }
    }

    /// <summary>
    /// Recomputes the selected period's label fields, the four totals, and the change of each total
    /// against the period just older. It must run before updateView after any change to reportType,
    /// gap_month or an index, because updateView only reads these fields. All four totals are
    /// zeroed first, so a branch whose guard fails leaves them at 0.
    /// </summary>
    public void setSelectedTotalData()
    {
        total_profit = 0;
        total_expense = 0;
        total_profit_dif = 0;
        total_expense_dif = 0;

        if (reportType == 0)
        {
            // At TurnNum 0 the totals stay 0 and the month and year labels keep their previous
            // values.
            if (gl.TurnNum > 0)
            {
                // Slot idx_month is month TurnNum - idx_month counted from January 1960; e.g.
                // TurnNum 14 with idx_month 1 gives month 1 of 1961, and TurnNum 12 with idx_month
                // 0 gives 0 and 1961, which the block below turns into month 12 of 1960.
                selected_report_month = (gl.TurnNum - idx_month) % 12;
                selected_report_year = 1960 + (gl.TurnNum - idx_month) / 12;

                if (selected_report_month == 0)
                {
                    selected_report_month = 12;
                    selected_report_year--;
                }

                // Income is the sum of history types 7 to 10 and expense the sum of types 11 to
                // 24; types 25 and 26, shown as airplane purchase and sales, belong to neither
                // total.
                total_profit = gl.UserHistory[gl.CompanyIndex, 7, idx_month] + gl.UserHistory[gl.CompanyIndex, 8, idx_month] + gl.UserHistory[gl.CompanyIndex, 9, idx_month] + gl.UserHistory[gl.CompanyIndex, 10, idx_month];
                total_expense = gl.UserHistory[gl.CompanyIndex, 12, idx_month] + gl.UserHistory[gl.CompanyIndex, 13, idx_month] + gl.UserHistory[gl.CompanyIndex, 16, idx_month] + gl.UserHistory[gl.CompanyIndex, 15, idx_month] + gl.UserHistory[gl.CompanyIndex, 17, idx_month] + gl.UserHistory[gl.CompanyIndex, 18, idx_month] + gl.UserHistory[gl.CompanyIndex, 19, idx_month] + gl.UserHistory[gl.CompanyIndex, 20, idx_month] + gl.UserHistory[gl.CompanyIndex, 21, idx_month] + gl.UserHistory[gl.CompanyIndex, 22, idx_month] + gl.UserHistory[gl.CompanyIndex, 23, idx_month] + gl.UserHistory[gl.CompanyIndex, 11, idx_month] + gl.UserHistory[gl.CompanyIndex, 14, idx_month] + gl.UserHistory[gl.CompanyIndex, 24, idx_month];

                // With no older slot inside the 60-slot history, the change equals the total
                // itself, as if the earlier period had been zero.
                if (idx_month + 1 < 60)
                {
                    total_profit_dif = total_profit - (gl.UserHistory[gl.CompanyIndex, 7, idx_month + 1] + gl.UserHistory[gl.CompanyIndex, 8, idx_month + 1] + gl.UserHistory[gl.CompanyIndex, 9, idx_month + 1] + gl.UserHistory[gl.CompanyIndex, 10, idx_month + 1]);
                    total_expense_dif = total_expense - (gl.UserHistory[gl.CompanyIndex, 12, idx_month + 1] + gl.UserHistory[gl.CompanyIndex, 13, idx_month + 1] + gl.UserHistory[gl.CompanyIndex, 16, idx_month + 1] + gl.UserHistory[gl.CompanyIndex, 15, idx_month + 1] + gl.UserHistory[gl.CompanyIndex, 17, idx_month + 1] + gl.UserHistory[gl.CompanyIndex, 18, idx_month + 1] + gl.UserHistory[gl.CompanyIndex, 19, idx_month + 1] + gl.UserHistory[gl.CompanyIndex, 20, idx_month + 1] + gl.UserHistory[gl.CompanyIndex, 21, idx_month + 1] + gl.UserHistory[gl.CompanyIndex, 22, idx_month + 1] + gl.UserHistory[gl.CompanyIndex, 23, idx_month + 1] + gl.UserHistory[gl.CompanyIndex, 11, idx_month + 1] + gl.UserHistory[gl.CompanyIndex, 14, idx_month + 1] + gl.UserHistory[gl.CompanyIndex, 24, idx_month + 1]);
                }
                else
                {
                    total_profit_dif = total_profit;
                    total_expense_dif = total_expense;
                }
            }
        }
        else if (reportType == 1)
        {
            if (lately_report_year > 0 || lately_report_quarter > 0)
            {
                // When gap_month was set by OnChangeReportType for the current TurnNum, TurnNum -
                // gap_month is a multiple of three, so the remainder is 0, 3, 6 or 9, and after 0
                // is mapped to 12, dividing by three yields quarter 1 to 4; e.g. TurnNum 14,
                // gap_month 2, idx_quarter 0 gives 12, so quarter 4.
                selected_report_quarter = (gl.TurnNum - gap_month - idx_quarter * 3) % 12;
                if (selected_report_quarter == 0)
                {
                    selected_report_quarter = 12;
                }
                selected_report_quarter = selected_report_quarter / 3;

                // The extra - 1 keeps a quarter's last month in its own year: TurnNum 14 with
                // gap_month 2 gives 1960 + 11 / 12 = 1960, matching quarter 4 of 1960.
                selected_report_year = 1960 + (gl.TurnNum - 1 - gap_month - idx_quarter * 3) / 12;
                if (selected_report_quarter == 0)
                {
                    selected_report_quarter = 4;
                    selected_report_year--;
                }

                // The quarter window covers three slots starting at idx_quarter * 3 + gap_month;
                // e.g. gap_month 2 and idx_quarter 0 sum slots 2, 3 and 4.
                for (int i = idx_quarter * 3 + gap_month; i < (idx_quarter + 1) * 3 + gap_month; i++)
                {
                    total_profit += gl.UserHistory[gl.CompanyIndex, 7, i] + gl.UserHistory[gl.CompanyIndex, 8, i] + gl.UserHistory[gl.CompanyIndex, 9, i] + gl.UserHistory[gl.CompanyIndex, 10, i];
                    total_expense += gl.UserHistory[gl.CompanyIndex, 12, i] + gl.UserHistory[gl.CompanyIndex, 13, i] + gl.UserHistory[gl.CompanyIndex, 16, i] + gl.UserHistory[gl.CompanyIndex, 15, i] + gl.UserHistory[gl.CompanyIndex, 17, i] + gl.UserHistory[gl.CompanyIndex, 18, i] + gl.UserHistory[gl.CompanyIndex, 19, i] + gl.UserHistory[gl.CompanyIndex, 20, i] + gl.UserHistory[gl.CompanyIndex, 21, i] + gl.UserHistory[gl.CompanyIndex, 22, i] + gl.UserHistory[gl.CompanyIndex, 23, i] + gl.UserHistory[gl.CompanyIndex, 11, i] + gl.UserHistory[gl.CompanyIndex, 14, i] + gl.UserHistory[gl.CompanyIndex, 24, i];
                }

                // The previous quarter occupies the next three slots and is used only when its
                // exclusive end lies below 60; otherwise the change falls back to the totals
                // themselves.
                if ((idx_quarter + 2) * 3 + gap_month < 60)
                {
                    for (int i = (idx_quarter + 1) * 3 + gap_month; i < (idx_quarter + 2) * 3 + gap_month; i++)
                    {
                        total_profit_dif += gl.UserHistory[gl.CompanyIndex, 7, i] + gl.UserHistory[gl.CompanyIndex, 8, i] + gl.UserHistory[gl.CompanyIndex, 9, i] + gl.UserHistory[gl.CompanyIndex, 10, i];
                        total_expense_dif += gl.UserHistory[gl.CompanyIndex, 12, i] + gl.UserHistory[gl.CompanyIndex, 13, i] + gl.UserHistory[gl.CompanyIndex, 16, i] + gl.UserHistory[gl.CompanyIndex, 15, i] + gl.UserHistory[gl.CompanyIndex, 17, i] + gl.UserHistory[gl.CompanyIndex, 18, i] + gl.UserHistory[gl.CompanyIndex, 19, i] + gl.UserHistory[gl.CompanyIndex, 20, i] + gl.UserHistory[gl.CompanyIndex, 21, i] + gl.UserHistory[gl.CompanyIndex, 22, i] + gl.UserHistory[gl.CompanyIndex, 23, i] + gl.UserHistory[gl.CompanyIndex, 11, i] + gl.UserHistory[gl.CompanyIndex, 14, i] + gl.UserHistory[gl.CompanyIndex, 24, i];
                    }

                    // The loop above filled the dif fields with the previous quarter's sums, and
                    // subtracting here turns them into current minus previous.
                    total_profit_dif = total_profit - total_profit_dif;
                    total_expense_dif = total_expense - total_expense_dif;
                }
                else
                {
                    total_profit_dif = total_profit;
                    total_expense_dif = total_expense;
                }
            }
        }
        else
        {
            // This guard holds from TurnNum 12 on: lately_report_month >= 11 covers TurnNum 12 to
            // 23, and lately_report_year is positive from 24.
            if (lately_report_year > 0 || lately_report_month >= 11)
            {
                // E.g. TurnNum 24 gives gap_month 0 and, for idx_year 0, year 1960 + 23 / 12 =
                // 1961 with slots 0 to 11; TurnNum 14 gives gap_month 2, year 1960 and slots 2 to
                // 13.
                selected_report_year = 1960 + (gl.TurnNum - 1 - gap_month - idx_year * 12) / 12;
                for (int i = idx_year * 12 + gap_month; i < (idx_year + 1) * 12 + gap_month; i++)
                {
                    total_profit += gl.UserHistory[gl.CompanyIndex, 7, i] + gl.UserHistory[gl.CompanyIndex, 8, i] + gl.UserHistory[gl.CompanyIndex, 9, i] + gl.UserHistory[gl.CompanyIndex, 10, i];
                    total_expense += gl.UserHistory[gl.CompanyIndex, 12, i] + gl.UserHistory[gl.CompanyIndex, 13, i] + gl.UserHistory[gl.CompanyIndex, 16, i] + gl.UserHistory[gl.CompanyIndex, 15, i] + gl.UserHistory[gl.CompanyIndex, 17, i] + gl.UserHistory[gl.CompanyIndex, 18, i] + gl.UserHistory[gl.CompanyIndex, 19, i] + gl.UserHistory[gl.CompanyIndex, 20, i] + gl.UserHistory[gl.CompanyIndex, 21, i] + gl.UserHistory[gl.CompanyIndex, 22, i] + gl.UserHistory[gl.CompanyIndex, 23, i] + gl.UserHistory[gl.CompanyIndex, 11, i] + gl.UserHistory[gl.CompanyIndex, 14, i] + gl.UserHistory[gl.CompanyIndex, 24, i];
                }

                if ((idx_year + 2) * 12 + gap_month < 60)
                {
                    for (int i = (idx_year + 1) * 12 + gap_month; i < (idx_year + 2) * 12 + gap_month; i++)
                    {
                        total_profit_dif += gl.UserHistory[gl.CompanyIndex, 7, i] + gl.UserHistory[gl.CompanyIndex, 8, i] + gl.UserHistory[gl.CompanyIndex, 9, i] + gl.UserHistory[gl.CompanyIndex, 10, i];
                        total_expense_dif += gl.UserHistory[gl.CompanyIndex, 12, i] + gl.UserHistory[gl.CompanyIndex, 13, i] + gl.UserHistory[gl.CompanyIndex, 16, i] + gl.UserHistory[gl.CompanyIndex, 15, i] + gl.UserHistory[gl.CompanyIndex, 17, i] + gl.UserHistory[gl.CompanyIndex, 18, i] + gl.UserHistory[gl.CompanyIndex, 19, i] + gl.UserHistory[gl.CompanyIndex, 20, i] + gl.UserHistory[gl.CompanyIndex, 21, i] + gl.UserHistory[gl.CompanyIndex, 22, i] + gl.UserHistory[gl.CompanyIndex, 23, i] + gl.UserHistory[gl.CompanyIndex, 11, i] + gl.UserHistory[gl.CompanyIndex, 14, i] + gl.UserHistory[gl.CompanyIndex, 24, i];
                    }

                    total_profit_dif = total_profit - total_profit_dif;
                    total_expense_dif = total_expense - total_expense_dif;
                }
                else
                {
                    total_profit_dif = total_profit;
                    total_expense_dif = total_expense;
                }
            }
        }
    }

    /// <summary>
    /// Returns one history type summed over the selected period, using the same slot windows as
    /// setSelectedTotalData; updateView calls it for each statement line. It returns 0 before the
    /// first turn, and for quarter or year reports whose guard fails.
    /// </summary>
    public int getSelectedHistoryData(int _history_type)
    {
        int total = 0;
        if (gl.TurnNum > 0)
        {
            if (reportType == 0)
            {
                // A monthly report reads idx_month directly without gap_month, which
                // OnChangeReportType sets to 0 for that type.
                total = gl.UserHistory[gl.CompanyIndex, _history_type, idx_month];
            }
            else if (reportType == 1)
            {
                if (lately_report_year > 0 || lately_report_quarter > 0)
                {
                    for (int i = idx_quarter * 3 + gap_month; i < (idx_quarter + 1) * 3 + gap_month; i++)
                    {
                        total += gl.UserHistory[gl.CompanyIndex, _history_type, i];
                    }
                }
            }
            else
            {
                if (lately_report_year > 0 || lately_report_month >= 11)
                {
                    for (int i = idx_year * 12 + gap_month; i < (idx_year + 1) * 12 + gap_month; i++)
                    {
                        total += gl.UserHistory[gl.CompanyIndex, _history_type, i];
                    }
                }
            }

            return total;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Returns the same type summed over the period one step older than the selection, or 0 before
    /// turn 2 or when that period would reach slot 60; updateView subtracts it from
    /// getSelectedHistoryData to get each line's change.
    /// </summary>
    public int getSelectedHistoryPreviousData(int _history_type)
    {
        int total = 0;
        if (gl.TurnNum - 1 > 0)
        {
            if (reportType == 0)
            {
                if (idx_month + 1 < 60)
                {
                    total = gl.UserHistory[gl.CompanyIndex, _history_type, idx_month + 1];
                }
                else
                {
                    total = 0;
                }
            }
            else if (reportType == 1)
            {
                if ((idx_quarter + 2) * 3 + gap_month < 60)
                {
                    if (lately_report_year > 0 || lately_report_quarter > 0)
                    {
                        for (int i = (idx_quarter + 1) * 3 + gap_month; i < (idx_quarter + 2) * 3 + gap_month; i++)
                        {
                            total += gl.UserHistory[gl.CompanyIndex, _history_type, i];
                        }
                    }
                }
                else
                {
                    total = 0;
                }
            }
            else
            {
                // The yearly branch needs lately_report_year > 0, meaning TurnNum 24 or more, a
                // stricter test than getSelectedHistoryData uses; between turns 12 and 23 a year
                // is therefore set against 0.
                if (lately_report_year > 0)
                {
                    if ((idx_year + 2) * 12 + gap_month < 60)
                    {
                        for (int i = (idx_year + 1) * 12 + gap_month; i < (idx_year + 2) * 12 + gap_month; i++)
                        {
                            total += gl.UserHistory[gl.CompanyIndex, _history_type, i];
                        }
                    }
                    else
                    {
                        total = 0;
                    }
                }
            }

            return total;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Stores idx only as the index of the active report type, then recomputes and redraws. idx is
    /// not range-checked here, so callers must pass a position from the list GetOrder built.
    /// </summary>
    public void OnSelectDate(int idx)
    {
        if (reportType == 0)
        {
            idx_month = idx;
        }
        else if (reportType == 1)
        {
            idx_quarter = idx;
        }
        else
        {
            idx_year = idx;
        }

        setSelectedTotalData();
        updateView();
    }

    /// <summary>
    /// Writes a banner and the difference between FuelPriceHistory slots 0 and 1 to the Unity
    /// console.
    /// </summary>
    public void OnTouchTest()
    {
        Debug.Log("#####" + "\t" + "\t" + "\t" + "D E B U G" + "\t" + "\t" + "\t" + "#####");
        Debug.Log(string.Format("{0:.#}", gl.FuelPriceHistory[0] - gl.FuelPriceHistory[1]));
    }

    /// <summary>
    /// Order matters: initView creates lang_mgr, which selectTab reads, and this first updateView
    /// runs while now_tab is still -1, so it fills every value but no date label. selectTab(0) runs
    /// before isStarted is set, so no click sound plays.
    /// </summary>
    private void Start()
    {
        g.report_vc = this;
        initData();
        initView();
        updateView();
        selectTab(0);

        isStarted = true;

        // For any company index other than 0, the graph buttons and every control that changes the
        // selected period or report type are disabled, so such a report stays on its initial
        // period.
        if (g.gl.CompanyIndex != 0)
        {
            SetGui.SetButtonDisable(buttonGraphFuel);
            SetGui.SetButtonDisable(buttonGraphTraveler);
            SetGui.SetButtonDisable(buttonGraphCompanyValue);
            SetGui.SetButtonDisable(buttonGraphPassenger);
            SetGui.SetButtonDisable(buttonGraphCargo);
            SetGui.SetButtonDisable(buttonPreviousReport);
            SetGui.SetButtonDisable(buttonNextReport);
            SetGui.SetButtonDisable(buttonReportType);
            SetGui.SetButtonDisable(buttonDate);
        }
    }

   	/// <summary>
   	/// Reports this object's instance ID to g.game_main_vc, together with the value 1, each time
   	/// the object is enabled; OnDisable reports the same ID as closed.
   	/// </summary>
   	void OnEnable()
   	{
   		g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), 1);
	}

	void OnDisable()
	{		
		g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
	}

	/// <summary>
	/// Sets the lately_report bounds from gl.TurnNum and tallies the management figures; nothing
	/// recomputes them while the screen stays open.
	/// </summary>
	void initData()
	{
        // E.g. TurnNum 14 gives month 13, quarter 4 and year 0; the year bound reaches 1 only at
        // TurnNum 24, because 12 is subtracted before dividing.
        lately_report_month = gl.TurnNum - 1;
        lately_report_quarter = gl.TurnNum / 3;
        if (gl.TurnNum >= 12)
            lately_report_year = (gl.TurnNum - 12) / 12;
        else
            lately_report_year = 0;

		total_oil_storage = 0;
        total_maintenance = 0;
        total_airplane_value = 0;
        total_subbis_value = 0;
        cargo_planes = 0;
        passenger_planes = 0;
        cargo_route = 0;
        passenger_route = 0;
        
        // Index i addresses gl.UserAirport and gl.City together, with 3 slots per row. Each
        // sub-business price is added at most once per row: the first slot with a positive count
        // adds the row's price, and the break keeps later slots from adding it again.
        for( int i = 0; i < 487 ; i++){
			for( int j = 0 ; j < 3 ; j++){
				if( gl.UserAirport[i,j].hotel > 0){
				total_subbis_value = total_subbis_value + gl.City[i].hotel_price;		
				break;				
				}
			}
			
			for( int j = 0 ; j < 3 ; j++){
				if( gl.UserAirport[i,j].limousine > 0){
				total_subbis_value = total_subbis_value + gl.City[i].limousine_price;		
				break;				
				}
			}
			for( int j = 0 ; j < 3 ; j++){
				if( gl.UserAirport[i,j].travel_agency >0){
				total_subbis_value = total_subbis_value + gl.City[i].travel_agency_price;		
				break;				
				}
			}
			
			// fuel_tank values are summed over every slot, while maintenance depots count one per
			// slot with a positive value, whatever that value is.
			for( int j = 0 ; j < 3 ; j++){
				total_oil_storage = total_oil_storage + gl.UserAirport[i,j].fuel_tank;
				if( gl.UserAirport[i,j].mnt_depot > 0){
					total_maintenance++;			
         		}
			}
			
		}    
		// Planes whose model has a positive classnum in gl.PlaneInfo count as passenger planes and
		// all others as cargo planes; every plane's value adds to total_airplane_value.
		for(int i = 0 ; i < gl.PlaneNum[gl.CompanyIndex] ; i++){
			if(gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum > 0)
				passenger_planes++;
			else
				cargo_planes++;

			total_airplane_value = total_airplane_value + gl.Plane[gl.CompanyIndex, i].value;

		}

      // Routes whose cs equals 1 are skipped entirely; of the rest, classify 0 counts as passenger
      // and any other value as cargo.
      for(int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++) {
			if (gl.Route[gl.CompanyIndex, i].cs != 1) {
				if (gl.Route[gl.CompanyIndex, i].classify == 0)
					passenger_route++;
				else
					cargo_route++;
			}
      }

	}

	/// <summary>
	/// Loads the report string table for gl.Language, writes every caption, sets up the date list,
	/// and enables vertical scrolling only for panels whose content is taller than their viewport.
	/// </summary>
	void initView()
	{
        lang_mgr = new Lang("language", "report_" + gl.Language);
        reportTitle.text = lang_mgr.getString("title");
        reportManagementReport.text = lang_mgr.getString("managementreport");
        reportCompanySummary.text = lang_mgr.getString("companysummary");
        reportCurrentCash.text = lang_mgr.getString("currentcash");
        reportAirplaneVaule.text = lang_mgr.getString("airplanevalue");
        reportSubBusinessValue.text = lang_mgr.getString("subbisvalue");
        reportAirportValue.text = lang_mgr.getString("airportvalue");
        reportFuelValue.text = lang_mgr.getString("fuelvalue");
        reportCompanyValue.text = lang_mgr.getString("companyvalue");
        reportFuelTank.text = lang_mgr.getString("fueltank");
        reportHoldingFuelTank.text = lang_mgr.getString("holdingfueltank");
        reportFuelExpenseSavings.text = lang_mgr.getString("fuelexpensereduction");
        reportMaintenance.text = lang_mgr.getString("maintenence");
        reportHoldingMaintenanceDepot.text = lang_mgr.getString("holdingmaintenancedepot");
        reportMaintenanceExpenseSavings.text = lang_mgr.getString("maintenanceexpensereduction");
        reportPassenger.text = lang_mgr.getString("passenger");
        reportPassengerTotal.text = lang_mgr.getString("passengernumber");
        reportPassengerRoutes.text = lang_mgr.getString("passengerroutes");
        reportPassengerPlanes.text = lang_mgr.getString("passengerplanes");
        reportCargo.text = lang_mgr.getString("cargo");
        reportCargoTotal.text = lang_mgr.getString("cargo_weight");
        reportCargoRoutes.text = lang_mgr.getString("cargoroutes");
        reportCargoPlanes.text = lang_mgr.getString("cargoplanes");
        reportFuelPrice.text = lang_mgr.getString("fuelprice");
        reportWorldTravelerIndex.text = lang_mgr.getString("worldtravelerindex");
        
        // The key is built from reportType, so the table needs report_type_0, report_type_1 and
        // report_type_2 for the values OnChangeReportType produces.
        textReportType.text = lang_mgr.getString("report_type_" + reportType);

        reportFinancialReport.text = lang_mgr.getString("financialreport");
        reportNetProfit.text = lang_mgr.getString("netprofit");
        textInformation.text = lang_mgr.getString("title");
        reportIncome.text = lang_mgr.getString("income");
        reportPassengerIncome.text = lang_mgr.getString("passengerincome");
        reportCargoIncome.text = lang_mgr.getString("cargoincome");
        reportSubBusinessProfit.text = lang_mgr.getString("subbusinessprofit");
        reportAirportProfit.text = lang_mgr.getString("airportprofit");
        reportTotalIncome.text = lang_mgr.getString("totalincome");
        reportAirplane.text = lang_mgr.getString("airplane");
        reportAirplaneSalesIncome.text = lang_mgr.getString("airplanesalesincome");
        reportAirplanePurchase.text = lang_mgr.getString("airplanepurchase");
        reportExpense.text = lang_mgr.getString("expense");
        reportBranchExpense.text = lang_mgr.getString("branchexpense");
        reportPersonnelExpense.text = lang_mgr.getString("personnelexpense");
        reportFuelExpense.text = lang_mgr.getString("fuelexpense");
        reportFlightExpense.text = lang_mgr.getString("flightexpense");
        reportServiceInvestmentExpense.text = lang_mgr.getString("serviceinvestmentexpense");
        reportAdvertisementInvestmentExpense.text = lang_mgr.getString("advertisementinvestmentexpense");
        reportInsurancePremium.text = lang_mgr.getString("insurancepremium");
        reportAirplaneDepreciation.text = lang_mgr.getString("airplanedepreciation");
        reportSlotExpense.text = lang_mgr.getString("slotexpense");
        reportOfficeExpense.text = lang_mgr.getString("officeexpense");
        reportFacilityExpense.text = lang_mgr.getString("facilityexpense");
        reportMaintenanceExpense.text = lang_mgr.getString("maintenanceexpense");
        reportAirplaneLeaseExpense.text = lang_mgr.getString("airplaneleasexpense");
        reportAllianceExpense.text = lang_mgr.getString("alliancexpense");
        reportTotalExpense.text = lang_mgr.getString("totalexpense");
        // At this point total_date_idx is still 0 unless setMinMaxDateIdx was called earlier, so
        // the list starts empty; selectTab(1) and OnChangeReportType later supply a real order.
        scrollDate.Init(GetComponent<Canvas>(), this, 18, 0, GetOrder());

        // The heights are measured once, when the screen opens; content that grows later does not
        // re-enable scrolling, because initView runs only from Start.
        if (scrollManagement.GetComponent<RectTransform>().rect.height < scrollManagement.content.rect.height)
        {
            scrollManagement.vertical = true;
            scrollManagement.verticalScrollbar.gameObject.SetActive(true);
        }
        else
        {
            scrollManagement.vertical = false;
            scrollManagement.verticalScrollbar.gameObject.SetActive(false);
        }

        if (scrollFinancial.GetComponent<RectTransform>().rect.height < scrollFinancial.content.rect.height)
        {
            scrollFinancial.vertical = true;
            scrollFinancial.verticalScrollbar.gameObject.SetActive(true);
        }
        else
        {
            scrollFinancial.vertical = false;
            scrollFinancial.verticalScrollbar.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns 0, 1, ..., total_date_idx - 1 as the item order for scrollDate, or an empty array
    /// when total_date_idx is 0.
    /// </summary>
    int[] GetOrder()
    {
        int[] order = new int[total_date_idx];

        for (int i = 0; i < total_date_idx; i++)
        {
            order[i] = i;
        }

        return order;
    }

    /// <summary>
    /// Logs history type 22 of the company at its two newest slots.
    /// </summary>
    public void TextSizeTest()
    {
        Debug.Log(gl.UserHistory[gl.CompanyIndex, 22, 0] + ", " + gl.UserHistory[gl.CompanyIndex, 22, 1]);
    }

	/// <summary>
	/// Writes every value on both tabs from the fields and gl data and keeps no results of its own,
	/// so setSelectedTotalData must have run first for the financial totals. Each change indicator
	/// picks its sprite by sign: for income lines a rise uses sprite 0 in green and a fall sprite 1
	/// in red; for expense lines and fuel price a fall uses 2 in green and a rise 3 in red. No
	/// change uses sprite 4 with empty text.
	/// </summary>
	public void updateView()
	{
        if (now_tab == 0)
        {
            if (gl.TurnNum > 0)
            {
                // E.g. TurnNum 14 shows 1961.2: the year is 1960 plus the whole years in TurnNum -
                // 1, and the month is the remainder plus one.
                reportDateManagement.text = string.Format("{0}.{1}", 1960 + (gl.TurnNum - 1) / 12, (gl.TurnNum - 1) % 12 + 1);
            }
            else
            {
                reportDateManagement.text = string.Empty;
            }
        }
        else if (now_tab == 1)
        {
            if (gl.TurnNum > 0)
            {
                if (reportType == 0)
                {
                    // The month uses the same arithmetic as selected_report_month; e.g. TurnNum 14
                    // with idx_month 3 shows 1960.11.
                    reportDateFinancial.text = string.Format("{0}.{1}", selected_report_year, (gl.TurnNum - 1 - idx_month) % 12 + 1);
                }
                else if (reportType == 1)
                {
                    reportDateFinancial.text = string.Format("{0}.{1}/4", selected_report_year, selected_report_quarter);
                }
                else
                {
                    reportDateFinancial.text = string.Format("{0}", selected_report_year);
                }
            }
            else
            {
                reportDateFinancial.text = string.Empty;
            }
        }


        // The management values read slot 0, the newest, for passengers and cargo, whatever
        // financial period is selected.
        currentCash.text = "$ " + Currency.currencyL(gl.CompanyCash);
        airplaneVaule.text = "$ " + Currency.currencyL(total_airplane_value);
        subBusinessValue.text = "$ " + Currency.currencyL(total_subbis_value);
        airportValue.text = "$ " + Currency.currencyL(gl.User.airport_value);
        // The product is truncated to int before formatting.
        fuelValue.text = "$ " + Currency.currencyL((int)(gl.AveFuelPrice * gl.HoldingFuel));
        companyValue.text = "$ " + Currency.currencyL(gl.CompanyValue[gl.CompanyIndex]);

        holdingFuelTank.text = Currency.currency(total_oil_storage);
        fuelExpenseSavings.text = "$ " + Currency.currencyL(gl.User.fuel_exp_save);
        holdingMaintenanceDepot.text = Currency.currency(total_maintenance);
        maintenanceExpenseSavings.text = "$ " + Currency.currencyL(gl.User.maintenance_exp_save);
        passenger.text = Currency.currency(gl.UserHistory[gl.CompanyIndex, 1, 0]);
        passengerRoutes.text = Currency.currency(passenger_route);
        passengerPlanes.text = Currency.currency(passenger_planes);
        cargo.text = Currency.currency(gl.UserHistory[gl.CompanyIndex, 2, 0]) + "t";
        cargoRoutes.text = Currency.currency(cargo_route);
        cargoPlanes.text = Currency.currency(cargo_planes);
        // Fuel price rising is shown red and falling green, the reverse of the traveler index
        // below; each branch shows the absolute difference.
        fuelPrice.text = CustomCurrency("$ ", gl.FuelPriceHistory[0], " K");
        if (gl.FuelPriceHistory[0] - gl.FuelPriceHistory[1] < 0)
        {
            fuelPriceChangeImage.sprite = ChangeSprites[2];
            fuelPriceChange.text = CustomCurrency(string.Empty, (gl.FuelPriceHistory[0] - gl.FuelPriceHistory[1]) * -1, string.Empty);
            fuelPriceChange.color = ImageColor._Green;
        }
        else if (gl.FuelPriceHistory[0] - gl.FuelPriceHistory[1] > 0)
        {
            fuelPriceChangeImage.sprite = ChangeSprites[3];
            fuelPriceChange.text = CustomCurrency(string.Empty, gl.FuelPriceHistory[0] - gl.FuelPriceHistory[1], string.Empty);
            fuelPriceChange.color = ImageColor._Red;
        }
        else
        {
            fuelPriceChangeImage.sprite = ChangeSprites[4];
            fuelPriceChange.text = string.Empty;
        }
        worldTravelerIndex.text = CustomCurrency(string.Empty, gl.TravelerHistory[0], string.Empty);
        if (gl.TravelerHistory[0] - gl.TravelerHistory[1] > 0)
        {
            worldTravelerIndexChangeImage.sprite = ChangeSprites[0];
            worldTravelerIndexChange.text = CustomCurrency(string.Empty, gl.TravelerHistory[0] - gl.TravelerHistory[1], string.Empty);
            worldTravelerIndexChange.color = ImageColor._Green;
        }
        else if (gl.TravelerHistory[0] - gl.TravelerHistory[1] < 0)
        {
            worldTravelerIndexChangeImage.sprite = ChangeSprites[1];
            worldTravelerIndexChange.text = CustomCurrency(string.Empty, (gl.TravelerHistory[0] - gl.TravelerHistory[1]) * -1, string.Empty);
            worldTravelerIndexChange.color = ImageColor._Red;
        }
        else
        {
            worldTravelerIndexChangeImage.sprite = ChangeSprites[4];
            worldTravelerIndexChange.text = string.Empty;
        }


        // The net change is the income change minus the expense change, which equals current net
        // minus previous net; e.g. income 500 against 400 and expense 300 against 350 give 100 -
        // (-50) = 150, shown as a green rise of 150.
        netProfit.text = Currency.currencyL(total_profit - total_expense);
        if (total_profit_dif - total_expense_dif > 0)
        {
            netProfitChangeImage.sprite = ChangeSprites[0];
            netProfitChange.text = Currency.currency(total_profit_dif - total_expense_dif);
            netProfitChange.color = ImageColor._Green;
        }
        else if (total_profit_dif - total_expense_dif < 0)
        {
            netProfitChangeImage.sprite = ChangeSprites[1];
            netProfitChange.text = Currency.currency((total_profit_dif - total_expense_dif) * -1);
            netProfitChange.color = ImageColor._Red;
        }
        else
        {
            netProfitChangeImage.sprite = ChangeSprites[4];
            netProfitChange.text = string.Empty;
        }
        // Each statement line repeats one pattern: the current value from getSelectedHistoryData,
        // the change as that same call minus getSelectedHistoryPreviousData, then sprite, text and
        // colour by sign.
        passengerIncome.text = "$ " + Currency.currencyL(getSelectedHistoryData(7));
        int temp_passengerIncomeChange = getSelectedHistoryData(7) - getSelectedHistoryPreviousData(7);
        if (temp_passengerIncomeChange > 0)
        {
            passengerIncomeChangeImage.sprite = ChangeSprites[0];
            passengerIncomeChange.text = Currency.currency(temp_passengerIncomeChange);
            passengerIncomeChange.color = ImageColor._Green;
        }
        else if (temp_passengerIncomeChange < 0)
        {
            passengerIncomeChangeImage.sprite = ChangeSprites[1];
            passengerIncomeChange.text = Currency.currency(temp_passengerIncomeChange * -1);
            passengerIncomeChange.color = ImageColor._Red;
        }
        else
        {
            passengerIncomeChangeImage.sprite = ChangeSprites[4];
            passengerIncomeChange.text = string.Empty;
        }
        cargoIncome.text = "$ " + Currency.currencyL(getSelectedHistoryData(8));
        int temp_cargoIncomeChange = getSelectedHistoryData(8) - getSelectedHistoryPreviousData(8);
        if (temp_cargoIncomeChange > 0)
        {
            cargoIncomeChangeImage.sprite = ChangeSprites[0];
            cargoIncomeChange.text = Currency.currency(temp_cargoIncomeChange);
            cargoIncomeChange.color = ImageColor._Green;
        }
        else if (temp_cargoIncomeChange < 0)
        {
            cargoIncomeChangeImage.sprite = ChangeSprites[1];
            cargoIncomeChange.text = Currency.currency(temp_cargoIncomeChange * -1);
            cargoIncomeChange.color = ImageColor._Red;
        }
        else
        {
            cargoIncomeChangeImage.sprite = ChangeSprites[4];
            cargoIncomeChange.text = string.Empty;
        }
        subBusinessProfit.text = "$ " + Currency.currencyL(getSelectedHistoryData(9));
        int temp_subBusinessProfitChanges = getSelectedHistoryData(9) - getSelectedHistoryPreviousData(9);
        if (temp_subBusinessProfitChanges > 0)
        {
            subBusinessProfitChangeImage.sprite = ChangeSprites[0];
            subBusinessProfitChange.text = Currency.currency(temp_subBusinessProfitChanges);
            subBusinessProfitChange.color = ImageColor._Green;
        }
        else if (temp_subBusinessProfitChanges < 0)
        {
            subBusinessProfitChangeImage.sprite = ChangeSprites[1];
            subBusinessProfitChange.text = Currency.currency(temp_subBusinessProfitChanges * -1);
            subBusinessProfitChange.color = ImageColor._Red;
        }
        else
        {
            subBusinessProfitChangeImage.sprite = ChangeSprites[4];
            subBusinessProfitChange.text = string.Empty;
        }
        airportProfit.text = "$ " + Currency.currencyL(getSelectedHistoryData(10));
        int temp_airportProfitChange = getSelectedHistoryData(10) - getSelectedHistoryPreviousData(10);
        if (temp_airportProfitChange > 0)
        {
            airportProfitChangeImage.sprite = ChangeSprites[0];
            airportProfitChange.text = Currency.currency(temp_airportProfitChange);
            airportProfitChange.color = ImageColor._Green;
        }
        else if (temp_airportProfitChange < 0)
        {
            airportProfitChangeImage.sprite = ChangeSprites[1];
            airportProfitChange.text = Currency.currency(temp_airportProfitChange * -1);
            airportProfitChange.color = ImageColor._Red;
        }
        else
        {
            airportProfitChangeImage.sprite = ChangeSprites[4];
            airportProfitChange.text = string.Empty;
        }
        // Total income uses total_profit and total_profit_dif from setSelectedTotalData rather
        // than per-type calls, so it covers exactly types 7 to 10.
        totalIncome.text = "$ " + Currency.currencyL(total_profit);
        if (total_profit_dif > 0)
        {
            totalIncomeChangeImage.sprite = ChangeSprites[0];
            totalIncomeChange.text = Currency.currency(total_profit_dif);
            totalIncomeChange.color = ImageColor._Green;
        }
        else if (total_profit_dif < 0)
        {
            totalIncomeChangeImage.sprite = ChangeSprites[1];
            totalIncomeChange.text = Currency.currency(total_profit_dif * -1);
            totalIncomeChange.color = ImageColor._Red;
        }
        else
        {
            totalIncomeChangeImage.sprite = ChangeSprites[4];
            totalIncomeChange.text = string.Empty;
        }
        // Airplane sales (type 26) and purchase (type 25) have no change indicator and are in
        // neither total.
        airplaneSalesIncome.text = "$ " + Currency.currencyL(getSelectedHistoryData(26));
        airplanePurchase.text = "$ " + Currency.currencyL(getSelectedHistoryData(25));
        // From here on, expense lines are coloured the reverse way: a decrease is green with
        // sprite 2 and an increase is red with sprite 3.
        branchExpense.text = "$ " + Currency.currencyL(getSelectedHistoryData(11));
        int temp_branchExpenseChange = getSelectedHistoryData(11) - getSelectedHistoryPreviousData(11);
        if (temp_branchExpenseChange < 0)
        {
            branchExpenseChangeImage.sprite = ChangeSprites[2];
            branchExpenseChange.text = Currency.currency(temp_branchExpenseChange * -1);
            branchExpenseChange.color = ImageColor._Green;
        }
        else if (temp_branchExpenseChange > 0)
        {
            branchExpenseChangeImage.sprite = ChangeSprites[3];
            branchExpenseChange.text = Currency.currency(temp_branchExpenseChange);
            branchExpenseChange.color = ImageColor._Red;
        }
        else
        {
            branchExpenseChangeImage.sprite = ChangeSprites[4];
            branchExpenseChange.text = string.Empty;
        }
        personnelExpense.text = "$ " + Currency.currencyL(getSelectedHistoryData(12));
        int temp_personnelExpenseChange = getSelectedHistoryData(12) - getSelectedHistoryPreviousData(12);
        if (temp_personnelExpenseChange < 0)
        {
            personnelExpenseChangeImage.sprite = ChangeSprites[2];
            personnelExpenseChange.text = Currency.currency(temp_personnelExpenseChange * -1);
            personnelExpenseChange.color = ImageColor._Green;
        }
        else if (temp_personnelExpenseChange > 0)
        {
            personnelExpenseChangeImage.sprite = ChangeSprites[3];
            personnelExpenseChange.text = Currency.currency(temp_personnelExpenseChange);
            personnelExpenseChange.color = ImageColor._Red;
        }
        else
        {
            personnelExpenseChangeImage.sprite = ChangeSprites[4];
            personnelExpenseChange.text = string.Empty;
        }
        fuelExpense.text = "$ " + Currency.currencyL(getSelectedHistoryData(13));
        int temp_fuelExpenseChange = getSelectedHistoryData(13) - getSelectedHistoryPreviousData(13);
        if (temp_fuelExpenseChange < 0)
        {
            fuelExpenseChangeImage.sprite = ChangeSprites[2];
            fuelExpenseChange.text = Currency.currency(temp_fuelExpenseChange * -1);
            fuelExpenseChange.color = ImageColor._Green;
        }
        else if (temp_fuelExpenseChange > 0)
        {
            fuelExpenseChangeImage.sprite = ChangeSprites[3];
            fuelExpenseChange.text = Currency.currency(temp_fuelExpenseChange);
            fuelExpenseChange.color = ImageColor._Red;
        }
        else
        {
            fuelExpenseChangeImage.sprite = ChangeSprites[4];
            fuelExpenseChange.text = string.Empty;
        }
        flightExpense.text = "$ " + Currency.currencyL(getSelectedHistoryData(14));
        int temp_flightExpenseChange = getSelectedHistoryData(14) - getSelectedHistoryPreviousData(14);
        if (temp_flightExpenseChange < 0)
        {
            flightExpenseChangeImage.sprite = ChangeSprites[2];
            flightExpenseChange.text = Currency.currency(temp_flightExpenseChange * -1);
            flightExpenseChange.color = ImageColor._Green;
        }
        else if (temp_flightExpenseChange > 0)
        {
            flightExpenseChangeImage.sprite = ChangeSprites[3];
            flightExpenseChange.text = Currency.currency(temp_flightExpenseChange);
            flightExpenseChange.color = ImageColor._Red;
        }
        else
        {
            flightExpenseChangeImage.sprite = ChangeSprites[4];
            flightExpenseChange.text = string.Empty;
        }
        serviceInvestmentExpense.text = "$ " + Currency.currencyL(getSelectedHistoryData(15));
        int temp_serviceInvestmentExpenseChange = getSelectedHistoryData(15) - getSelectedHistoryPreviousData(15);
        if (temp_serviceInvestmentExpenseChange < 0)
        {
            serviceInvestmentExpenseChangeImage.sprite = ChangeSprites[2];
            serviceInvestmentExpenseChange.text = Currency.currency(temp_serviceInvestmentExpenseChange * -1);
            serviceInvestmentExpenseChange.color = ImageColor._Green;
        }
        else if (temp_serviceInvestmentExpenseChange > 0)
        {
            serviceInvestmentExpenseChangeImage.sprite = ChangeSprites[3];
            serviceInvestmentExpenseChange.text = Currency.currency(temp_serviceInvestmentExpenseChange);
            serviceInvestmentExpenseChange.color = ImageColor._Red;
        }
        else
        {
            serviceInvestmentExpenseChangeImage.sprite = ChangeSprites[4];
            serviceInvestmentExpenseChange.text = string.Empty;
        }
        advertisementInvestmentExpense.text = "$ " + Currency.currencyL(getSelectedHistoryData(16));
        int temp_advertisementInvestmentExpenseChange = getSelectedHistoryData(16) - getSelectedHistoryPreviousData(16);
        if (temp_advertisementInvestmentExpenseChange < 0)
        {
            advertisementInvestmentExpenseChangeImage.sprite = ChangeSprites[2];
            advertisementInvestmentExpenseChange.text = Currency.currency(temp_advertisementInvestmentExpenseChange * -1);
            advertisementInvestmentExpenseChange.color = ImageColor._Green;
        }
        else if (temp_advertisementInvestmentExpenseChange > 0)
        {
            advertisementInvestmentExpenseChangeImage.sprite = ChangeSprites[3];
            advertisementInvestmentExpenseChange.text = Currency.currency(temp_advertisementInvestmentExpenseChange);
            advertisementInvestmentExpenseChange.color = ImageColor._Red;
        }
        else
        {
            advertisementInvestmentExpenseChangeImage.sprite = ChangeSprites[4];
            advertisementInvestmentExpenseChange.text = string.Empty;
        }
        insurancePremium.text = "$ " + Currency.currencyL(getSelectedHistoryData(23));
        int temp_insurancePremiumChange = getSelectedHistoryData(23) - getSelectedHistoryPreviousData(23);
        if (temp_insurancePremiumChange < 0)
        {
            insurancePremiumChangeImage.sprite = ChangeSprites[2];
            insurancePremiumChange.text = Currency.currency(temp_insurancePremiumChange * -1);
            insurancePremiumChange.color = ImageColor._Green;
        }
        else if (temp_insurancePremiumChange > 0)
        {
            insurancePremiumChangeImage.sprite = ChangeSprites[3];
            insurancePremiumChange.text = Currency.currency(temp_insurancePremiumChange);
            insurancePremiumChange.color = ImageColor._Red;
        }
        else
        {
            insurancePremiumChangeImage.sprite = ChangeSprites[4];
            insurancePremiumChange.text = string.Empty;
        }
        airplaneDepreciation.text = "$ " + Currency.currencyL(getSelectedHistoryData(24));
        int temp_airplaneDepreciationChange = getSelectedHistoryData(24) - getSelectedHistoryPreviousData(24);
        if (temp_airplaneDepreciationChange < 0)
        {
            airplaneDepreciationChangeImage.sprite = ChangeSprites[2];
            airplaneDepreciationChange.text = Currency.currency(temp_airplaneDepreciationChange * -1);
            airplaneDepreciationChange.color = ImageColor._Green;
        }
        else if (temp_airplaneDepreciationChange > 0)
        {
            airplaneDepreciationChangeImage.sprite = ChangeSprites[3];
            airplaneDepreciationChange.text = Currency.currency(temp_airplaneDepreciationChange);
            airplaneDepreciationChange.color = ImageColor._Red;
        }
        else
        {
            airplaneDepreciationChangeImage.sprite = ChangeSprites[4];
            airplaneDepreciationChange.text = string.Empty;
        }
        slotExpense.text = "$ " + Currency.currencyL(getSelectedHistoryData(17));
        int temp_slotExpenseChange = getSelectedHistoryData(17) - getSelectedHistoryPreviousData(17);
        if (temp_slotExpenseChange < 0)
        {
            slotExpenseChangeImage.sprite = ChangeSprites[2];
            slotExpenseChange.text = Currency.currency(temp_slotExpenseChange * -1);
            slotExpenseChange.color = ImageColor._Green;
        }
        else if (temp_slotExpenseChange > 0)
        {
            slotExpenseChangeImage.sprite = ChangeSprites[3];
            slotExpenseChange.text = Currency.currency(temp_slotExpenseChange);
            slotExpenseChange.color = ImageColor._Red;
        }
        else
        {
            slotExpenseChangeImage.sprite = ChangeSprites[4];
            slotExpenseChange.text = string.Empty;
        }
        officeExpense.text = "$ " + Currency.currencyL(getSelectedHistoryData(18));
        int temp_officeExpenseChange = getSelectedHistoryData(18) - getSelectedHistoryPreviousData(18);
        if (temp_officeExpenseChange < 0)
        {
            officeExpenseChangeImage.sprite = ChangeSprites[2];
            officeExpenseChange.text = Currency.currency(temp_officeExpenseChange * -1);
            officeExpenseChange.color = ImageColor._Green;
        }
        else if (temp_officeExpenseChange > 0)
        {
            officeExpenseChangeImage.sprite = ChangeSprites[3];
            officeExpenseChange.text = Currency.currency(temp_officeExpenseChange);
            officeExpenseChange.color = ImageColor._Red;
        }
        else
        {
            officeExpenseChangeImage.sprite = ChangeSprites[4];
            officeExpenseChange.text = string.Empty;
        }
        facilityExpense.text = "$ " + Currency.currencyL(getSelectedHistoryData(19));
        int temp_facilityExpenseChange = getSelectedHistoryData(19) - getSelectedHistoryPreviousData(19);
        if (temp_facilityExpenseChange < 0)
        {
            facilityExpenseChangeImage.sprite = ChangeSprites[2];
            facilityExpenseChange.text = Currency.currency(temp_facilityExpenseChange * -1);
            facilityExpenseChange.color = ImageColor._Green;
        }
        else if (temp_facilityExpenseChange > 0)
        {
            facilityExpenseChangeImage.sprite = ChangeSprites[3];
            facilityExpenseChange.text = Currency.currency(temp_facilityExpenseChange);
            facilityExpenseChange.color = ImageColor._Red;
        }
        else
        {
            facilityExpenseChangeImage.sprite = ChangeSprites[4];
            facilityExpenseChange.text = string.Empty;
        }
        maintenanceExpense.text = "$ " + Currency.currencyL(getSelectedHistoryData(20));
        int temp_maintenanceExpenseChange = getSelectedHistoryData(20) - getSelectedHistoryPreviousData(20);
        if (temp_maintenanceExpenseChange < 0)
        {
            maintenanceExpenseChangeImage.sprite = ChangeSprites[2];
            maintenanceExpenseChange.text = Currency.currency(temp_maintenanceExpenseChange * -1);
            maintenanceExpenseChange.color = ImageColor._Green;
        }
        else if (temp_maintenanceExpenseChange > 0)
        {
            maintenanceExpenseChangeImage.sprite = ChangeSprites[3];
            maintenanceExpenseChange.text = Currency.currency(temp_maintenanceExpenseChange);
            maintenanceExpenseChange.color = ImageColor._Red;
        }
        else
        {
            maintenanceExpenseChangeImage.sprite = ChangeSprites[4];
            maintenanceExpenseChange.text = string.Empty;
        }
        airplaneLeaseExpense.text = "$ " + Currency.currencyL(getSelectedHistoryData(21));
        int temp_airplaneLeaseExpenseChange = getSelectedHistoryData(21) - getSelectedHistoryPreviousData(21);
        if (temp_airplaneLeaseExpenseChange < 0)
        {
            airplaneLeaseExpenseChangeImage.sprite = ChangeSprites[2];
            airplaneLeaseExpenseChange.text = Currency.currency(temp_airplaneLeaseExpenseChange * -1);
            airplaneLeaseExpenseChange.color = ImageColor._Green;
        }
        else if (temp_airplaneLeaseExpenseChange > 0)
        {
            airplaneLeaseExpenseChangeImage.sprite = ChangeSprites[3];
            airplaneLeaseExpenseChange.text = Currency.currency(temp_airplaneLeaseExpenseChange);
            airplaneLeaseExpenseChange.color = ImageColor._Red;
        }
        else
        {
            airplaneLeaseExpenseChangeImage.sprite = ChangeSprites[4];
            airplaneLeaseExpenseChange.text = string.Empty;
        }
        allianceExpense.text = "$ " + Currency.currencyL(getSelectedHistoryData(22));
        int temp_allianceExpenseChange = getSelectedHistoryData(22) - getSelectedHistoryPreviousData(22);
        if (temp_allianceExpenseChange < 0)
        {
            allianceExpenseChangeImage.sprite = ChangeSprites[2];
            allianceExpenseChange.text = Currency.currency(temp_allianceExpenseChange * -1);
            allianceExpenseChange.color = ImageColor._Green;
        }
        else if (temp_allianceExpenseChange > 0)
        {
            allianceExpenseChangeImage.sprite = ChangeSprites[3];
            allianceExpenseChange.text = Currency.currency(temp_allianceExpenseChange);
            allianceExpenseChange.color = ImageColor._Red;
        }
        else
        {
            allianceExpenseChangeImage.sprite = ChangeSprites[4];
            allianceExpenseChange.text = string.Empty;
        }
        // When no older period exists, setSelectedTotalData set total_expense_dif to the full
        // total, so a positive total then shows as a red rise by the whole amount.
        totalExpense.text = "$ " + Currency.currencyL(total_expense);
        if (total_expense_dif < 0)
        {
            totalExpenseChangeImage.sprite = ChangeSprites[2];
            totalExpenseChange.text = Currency.currency(total_expense_dif * -1);
            totalExpenseChange.color = ImageColor._Green;
        }
        else if (total_expense_dif > 0)
        {
            totalExpenseChangeImage.sprite = ChangeSprites[3];
            totalExpenseChange.text = Currency.currency(total_expense_dif);
            totalExpenseChange.color = ImageColor._Red;
        }
        else
        {
            totalExpenseChangeImage.sprite = ChangeSprites[4];
            totalExpenseChange.text = string.Empty;
        }
	}

    /// <summary>
    /// Switches panels and highlights the tab button. It returns at once when tab_num is already
    /// active, so re-selecting a tab neither redraws nor plays a sound; values other than 0 and 1
    /// change only now_tab and play the sound.
    /// </summary>
    public void selectTab(int tab_num)
    {
        if (now_tab == tab_num)
        {
            return;
        }

        if (isStarted == true)
        {
            gl.PlaySound_ClickButton();
        }

        now_tab = tab_num;

        if (now_tab == 0)
        {
            managementReport.SetActive(true);
            financialReport.SetActive(false);
            tabBtn[0].GetComponent<LeftSideButton>().select();
            tabBtn[1].GetComponent<LeftSideButton>().deselect();
            reportTitle.text = lang_mgr.getString("managementreport");
            updateView();
        }
        else if (now_tab == 1)
        {
            managementReport.SetActive(false);
            financialReport.SetActive(true);
            tabBtn[0].GetComponent<LeftSideButton>().deselect();
            tabBtn[1].GetComponent<LeftSideButton>().select();
            if (reportType == 0)
            {
                // This label is overwritten a few lines below by updateView, using the fresh
                // setSelectedTotalData results, so what finally shows is the recomputed date.
                reportDateFinancial.text = string.Format("{0}.{1}", selected_report_year, (gl.TurnNum - 1 - idx_month) % 12 + 1);
            }
            else if (reportType == 1)
            {
                reportDateFinancial.text = string.Format("{0}.{1}/4", 1960 + ((gl.TurnNum - 1) / 12), selected_report_quarter);
            }
            else
            {
                reportDateFinancial.text = string.Format("{0}", selected_report_year);
            }
            reportTitle.text = lang_mgr.getString("financialreport");

            // Order: the totals first so updateView shows them, then the period count, then the
            // date list order built from that count.
            setSelectedTotalData();
            updateView();
            setMinMaxDateIdx();
            scrollDate.SetItemOrder(GetOrder());
        }
	}
    
	/// <summary>
	/// graphIndex is stored in gl.GraphIndex before the graph prefab is instantiated from
	/// Resources.
	/// </summary>
	public void OnTouchGraph(int graphIndex)
	{
        gl.GraphIndex = graphIndex;
        gl.PlaySound_OpeningPage();
        Instantiate(Resources.Load<GameObject>("SubView/Report/GraphVC"));
    }
    
   /// <summary>
   /// Each call instantiates a new help view from Resources; this component keeps no reference to
   /// it.
   /// </summary>
   public void OnTouchHelp()
	{
		if( gl != null){
			gl.HelpNum = 17;
		}
        gl.PlaySound_HelpButton();
		Instantiate(Resources.Load<GameObject>("SubView/HelpVC"));
	}

    /// <summary>
    /// Destroying the object also runs OnDisable, which reports the closure to g.game_main_vc.
    /// </summary>
    public void OnTouchClose()
    {
        if (gl != null)
        {
            gl.PlaySound_ClosingPage();
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Cycles monthly, quarterly, yearly, recomputes gap_month for the new type and resets every
    /// period index to the newest, then rebuilds the totals, the view, the period count and the
    /// date list, in that order.
    /// </summary>
    public void OnChangeReportType()
    {
        reportType = ((reportType + 1) % 3);

        textReportType.text = lang_mgr.getString("report_type_" + reportType);
        if (reportType == 0)
        {
            gap_month = 0;
        }
        else if (reportType == 1)
        {
            // For quarters, gap_month counts the newest months of a quarter whose last month has
            // not yet come: TurnNum 14 gives 14 % 12 = 2 and 2 % 3 = 2, skipping slots 0 and 1;
            // TurnNum 15 gives 0, so the newest quarter starts at slot 0.
            gap_month = gl.TurnNum % 12;
            if (gap_month == 0)
            {
                gap_month = 12;
            }
            gap_month = gap_month % 3;
        }
        else
        {
            // For years the idea is the same: TurnNum 14 gives 2, skipping the two months of the
            // current year; TurnNum 24 yields 12 and then 0, so the year ending at slot 0 counts.
            gap_month = gl.TurnNum % 12;
            if (gap_month == 0)
            {
                gap_month = 12;
            }
            gap_month = gap_month % 12;
        }

        // All three indices are reset, so switching type starts at the newest period of the new
        // type.
        idx_month = 0;
        idx_quarter = 0;
        idx_year = 0;

        setSelectedTotalData();
        updateView();
        setMinMaxDateIdx();
        scrollDate.SetItemOrder(GetOrder());
    }

    /// <summary>
    /// Steps one period older by raising the active index, using the same tests that
    /// setMinMaxDateIdx counts with, so it stops where the date list ends; when a test fails the
    /// index stays put, but the screen is still redrawn.
    /// </summary>
    public void OnPreviousReport()
    {
        gl.PlaySound_NextButton();

        if (reportType == 0)
        {
            if (lately_report_month >= 0)
            {
                if (lately_report_month < 60)
                {
                    // E.g. at TurnNum 14 (lately_report_month 13) idx_month can climb to 13, which
                    // is month 1960.1.
                    if (idx_month + 1 <= lately_report_month)
                    {
                        idx_month++;
                    }
                }
                else
                {
                    if (idx_month + 2 < 60)
                    {
                        idx_month++;
                    }
                }
            }
        }
        else if (reportType == 1)
        {
            if (lately_report_year > 0 || lately_report_quarter > 0)
            {
                if (lately_report_quarter <= 20)
                {
                    // The same two limits as setMinMaxDateIdx: fewer steps than the quarter count,
                    // and the next older quarter's window must still fit in the 60 slots.
                    if (idx_quarter + 1 < lately_report_quarter && (idx_quarter + 2) * 3 + gap_month <= 60)
                    {
                        idx_quarter++;
                    }
                }
                else
                {
                    if (idx_quarter + 1 <= 20 && (idx_quarter + 3) * 3 + gap_month < 60)
                    {
                        idx_quarter++;
                    }
                }
            }
        }
        else
        {
            if (lately_report_year > 0)
            {
                if (lately_report_year < 5)
                {
                    // The newest counted year is reachable only when lately_report_month % 12 is
                    // 11, the same completeness test setMinMaxDateIdx uses.
                    if (idx_year + 1 < lately_report_year || (idx_year + 1 == lately_report_year && lately_report_month % 12 == 11))
                    {
                        if ((idx_year + 1) * 12 + gap_month < 60)
                        {
                            idx_year++;
                        }
                    }
                }
                else
                {
                    if (idx_year + 1 < 5 && (idx_year + 3) * 12 + gap_month < 60)
                    {
                        idx_year++;
                    }
                }
            }

        }

        setSelectedTotalData();
        updateView();
    }

    /// <summary>
    /// Steps one period newer, stopping at index 0. The monthly branch needs lately_report_month
    /// &gt; 0, so at TurnNum 1 nothing moves, but the screen is still redrawn.
    /// </summary>
    public void OnNextReport()
    {
        gl.PlaySound_NextButton();

        if (reportType == 0)
        {
            if (lately_report_month > 0)
            {
                if (idx_month - 1 >= 0)
                {
                    idx_month--;
                }
            }
        }
        else if (reportType == 1)
        {
            if (lately_report_year > 0 || lately_report_quarter > 0)
            {
                if (idx_quarter - 1 >= 0)
                {
                    idx_quarter--;
                }
            }
        }
        else
        {
            if (lately_report_year > 0)
            {
                if (idx_year - 1 >= 0)
                {
                    idx_year--;
                }
            }

        }

        setSelectedTotalData();
        updateView();
    }

    /// <summary>
    /// head and tail are spliced into a custom numeric format string around a pattern with group
    /// separators and one decimal digit, so they must not contain format symbols such as 0, #,
    /// comma, period, percent or braces; e.g. head "$ " and tail " K" give the fuel price label its
    /// form.
    /// </summary>
    string CustomCurrency(string head, float value, string tail)
    {
        return string.Format("{0:" + head + ",#,0.0" + tail + "}", value);
    }

    /// <summary>
    /// Uses the same splicing as CustomCurrency, for long values, with grouping and no decimal
    /// digits.
    /// </summary>
    string rrency(string head, long value, string tail)
    {
        return string.Format("{0:" + head + "#,0" + tail + "}", value);
    }

    /// <summary>
    /// Integer overload with grouping and no decimal digits; a call with an int argument binds here
    /// rather than to the float version.
    /// </summary>
    string CustomCurrency(string head, int value, string tail)
    {
        return string.Format("{0:" + head + "#,0" + tail + "}", value);
    }
}
