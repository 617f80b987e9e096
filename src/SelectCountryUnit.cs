/*
 * One row of the country list. It maps its list index to a country index that skips
 * SelectCountryVC.EmptyCountry and disables the row of the current country. Selecting the row
 * writes that country into g.gl.CountryIndex[0] and refreshes the scroll view.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectCountryUnit : ScrollViewUnit
{
    public Button buttonUnit;
    public Image imageNationalFlag;
    public Text textCountryName;

    private SelectCountryVC select_country_vc;

    public override void Init(MonoBehaviour _unit_controller)
    {
        base.Init(_unit_controller);
        select_country_vc = _unit_controller as SelectCountryVC;
    }

    public override void UpdateUnit(int main_idx)
    {
        this.main_idx = main_idx;
        // Indices from EmptyCountry upward shift by one, so 163 shows country 164 while 162 stays
        // 162.
        int country_idx = main_idx;
        if (main_idx >= SelectCountryVC.EmptyCountry)
        {
            country_idx++;
        }

        imageNationalFlag.sprite = g.gl.createNationalFlagSpriteByCountryIdx(country_idx);
        textCountryName.text = g.gl.CountryName[country_idx];
        if (country_idx == g.gl.CountryIndex[0])
        {
            buttonUnit.interactable = false;
        }
        else
        {
            buttonUnit.interactable = true;
        }
    }

    public void SelectUnit()
    {
        // Uses the same shift as UpdateUnit, so the stored index matches the country shown.
        g.gl.CountryIndex[0] = main_idx;
        if (main_idx >= SelectCountryVC.EmptyCountry)
        {
            g.gl.CountryIndex[0]++;
        }
        select_country_vc.scrollView.UpdateScrollView();
    }
}
