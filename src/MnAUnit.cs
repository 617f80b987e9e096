/*
 * Fills one row of the company list owned by an MnA controller, which Init receives as its unit
 * controller. UpdateUnit takes a row index, stores it in main_idx and redraws every field from
 * mna_company at that index. It switches the bidding icon and the bid/change controls depending on
 * whether the company matches the current bid. The row's buttons hand main_idx back to the
 * controller to open bidding or the company view.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class MnAUnit : ScrollViewUnit
{
    public Image iconBidding;
    public Image imageLogo;
    public Button buttonView;
    public Text textCompanyName;
    public Text textAirplane;
    public Text textRoute;
    public Text textPassenger;
    public Text textCargo;
    public Text textProfit;
    public Text textCost;
    public Text textBidTime;

    public GameObject objBidding;
    public GameObject objChange;

    MnA _mna_vc;
    Global gl;

    /// <summary>
    /// This must run before UpdateUnit, which reads both cached fields. The controller is cast with
    /// as, so a controller that is not an MnA leaves _mna_vc null.
    /// </summary>
    public override void Init(MonoBehaviour _unit_controller)
    {
        base.Init(_unit_controller);
        gl = SceneLoader.gl;
        _mna_vc = _unit_controller as MnA;
    }

    public override void UpdateUnit(int _main_idx)
    {
        main_idx = _main_idx;

        // A row whose company matches the bid's company_id shows the bidding icon and the change
        // control in place of the bid control.
        if (_mna_vc.mna_company[main_idx].company_idx == gl.CompanyBid.company_id)
        {
            iconBidding.gameObject.SetActive(true);
            objBidding.SetActive(false);
            objChange.SetActive(true);
        }
        else
        {
            iconBidding.gameObject.SetActive(false);
            objBidding.SetActive(true);
            objChange.SetActive(false);
        }

        imageLogo.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_" + _mna_vc.mna_company[main_idx].logo_idx);
        textCompanyName.text = _mna_vc.mna_company[main_idx].company_name;
        textAirplane.text = Currency.currency(_mna_vc.mna_company[main_idx].passenger_plane_num) + " / " + Currency.currency(_mna_vc.mna_company[main_idx].cargo_plane_num);
        textRoute.text = Currency.currency(_mna_vc.mna_company[main_idx].passenger_route_num) + " / " + Currency.currency(_mna_vc.mna_company[main_idx].cargo_route_num);
        textPassenger.text = Currency.currency(_mna_vc.mna_company[main_idx].passenger_num);
        textCargo.text = Currency.currency(_mna_vc.mna_company[main_idx].cargo_ton);
        textProfit.text = "$" + Currency.currencyL(_mna_vc.mna_company[main_idx].profit);
        textCost.text = "$" + Currency.currencyL(_mna_vc.mna_company[main_idx].company_value);
        // Remaining turns use the controller's language table; for example, bid_end_turn 20 at
        // turn 18 shows 2.
        textBidTime.text = string.Format(_mna_vc.lang.getString("bid_time"), _mna_vc.mna_company[main_idx].bid_end_turn - g.gl.TurnNum);
    }

    public void OnSelectUnit()
    {
        _mna_vc.OnBidCompany(main_idx);
    }

    public void OnCompanyView()
    {
        _mna_vc.OnViewCompany(main_idx);
    }
}
