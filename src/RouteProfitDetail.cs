/*
 * Shows a breakdown of income and expenses for the selected route of the current company, as one
 * panel. Start sets the localized labels first and then fills the amounts. Every amount is read
 * from the same gl.Route entry, indexed by gl.CompanyIndex and gl.SelectedRoute. The totals are
 * computed here from those fields rather than read from the route. OnClose removes the whole
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class RouteProfitDetail : BaseObject
{
    public Text textTitle;
    public Text textIncomeText;
    public Text textFareIncomeText;
    public Text textFareIncome;
    public Text textExpenseText;
    public Text textPersonalExpText;
    public Text textPersonalExp;
    public Text textDepreciationExpText;
    public Text textDepreciationExp;
    public Text textFlightExpText;
    public Text textFlightExp;
    public Text textSlotExpText;
    public Text textSlotExp;
    public Text textFuelExpText;
    public Text textFuelExp;
    public Text textMaintenanceExpText;
    public Text textMaintenanceExp;
    public Text textTotalIncomeText;
    public Text textTotalIncome;
    public Text textTotalExpenseText;
    public Text textTotalExpense;
    public Text textNetProfitText;
    public Text textNetProfit;

    private void Start()
    {
        this.setLang();
        this.updateView();
    }

    public void setLang()
    {
        // Loads the string table whose name ends in the current SceneLoader.gl.Language, so each
        // language needs its own route_profit_detail_ table.
        var lang = new Etc.Classes.Lang.Lang("language", "route_profit_detail_" + SceneLoader.gl.Language);
        this.textTitle.text = lang.getString("route_profit_detail");
        this.textIncomeText.text = lang.getString("income");
        // Only the fare income label depends on the mode: cargo games read "cargoincome" and all
        // others read "passenger_income".
        if (gl.IsCargo == GameConstants.Cargo)
        {
            this.textFareIncomeText.text = lang.getString("cargoincome");
        }
        else
        {
            this.textFareIncomeText.text = lang.getString("passenger_income");
        }
        this.textTotalIncomeText.text = lang.getString("total_income");
        this.textExpenseText.text = lang.getString("expense");
        this.textPersonalExpText.text = lang.getString("personnelexpense");
        this.textDepreciationExpText.text = lang.getString("airplanedepreciation");
        this.textFlightExpText.text = lang.getString("flightexpense");
        this.textSlotExpText.text = lang.getString("slotexpense");
        this.textFuelExpText.text = lang.getString("fuelexpense");
        this.textMaintenanceExpText.text = lang.getString("maintenanceexpense");
        this.textTotalExpenseText.text = lang.getString("total_expense");
        this.textNetProfitText.text = lang.getString("netprofit");
    }

    private void updateView()
    {
        // Each amount goes through Currency.currency, and a literal "K" is appended after it.
        this.textFareIncome.text = Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare_income) + "K";
        this.textPersonalExp.text = Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].personal_exp) + "K";
        this.textDepreciationExp.text = Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].depreciation_exp) + "K";
        this.textFlightExp.text = Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].flight_exp) + "K";
        this.textSlotExp.text = Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].slot_exp) + "K";
        this.textFuelExp.text = Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].fuel_exp) + "K";
        this.textMaintenanceExp.text = Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].maintenance_exp) + "K";
        // Total income also adds additional_income, which has no row of its own, so the total can
        // exceed the shown fare income. For example, fare 500 plus additional 20 gives 520.
        int totalIncome = gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare_income +
            gl.Route[gl.CompanyIndex, gl.SelectedRoute].additional_income;
        // Sums the six expense fields listed above, so any new expense field must be added both
        // here and to its own label.
        int totalExpense = gl.Route[gl.CompanyIndex, gl.SelectedRoute].personal_exp +
            gl.Route[gl.CompanyIndex, gl.SelectedRoute].depreciation_exp +
            gl.Route[gl.CompanyIndex, gl.SelectedRoute].flight_exp +
            gl.Route[gl.CompanyIndex, gl.SelectedRoute].slot_exp +
            gl.Route[gl.CompanyIndex, gl.SelectedRoute].fuel_exp +
            gl.Route[gl.CompanyIndex, gl.SelectedRoute].maintenance_exp;
        this.textTotalIncome.text = Currency.currency(totalIncome) + "K";
        this.textTotalExpense.text = Currency.currency(totalExpense) + "K";
        // Net profit is income minus expense, taken from the two locals. Income 520 and expense
        // 400 show "120K", and a loss passes a negative int to Currency.currency.
        this.textNetProfit.text = Currency.currency(totalIncome - totalExpense) + "K";
    }

    public void OnClose()
    {
        // Plays the closing sound before the destroy, while the object still exists.
        gl.PlaySound_ClosingPage();
        Destroy(this.gameObject);
    }
}
