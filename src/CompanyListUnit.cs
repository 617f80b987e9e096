/*
 * Fills one scroll-view row from the CompanyList entry at main_idx, and forwards its View and Mail
 * buttons to that list with the same index.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompanyListUnit : ScrollViewUnit {

	public Text textCompany;
	public Text textNickname;
	public Text textOwnedSlot;
	public Text textUsedSlot;
	public Button buttonView;
	public Button buttonMail;
	
	CompanyList company_list_vc;

	public override void Init (MonoBehaviour _unit_controller)
	{
		base.Init (_unit_controller);
		// UpdateUnit and both button handlers read company_list_vc, so the controller passed in
		// must be a CompanyList.
		company_list_vc = _unit_controller as CompanyList;
	}

	public override void UpdateUnit (int _main_idx)
	{
		main_idx = _main_idx;
		textCompany.text = company_list_vc.airport_company[main_idx].company_name;
		textNickname.text = company_list_vc.airport_company[main_idx].nick_name;
		textOwnedSlot.text = company_list_vc.airport_company[main_idx].owned_slot.ToString ();
        textUsedSlot.text = company_list_vc.airport_company[main_idx].used_slot.ToString();
        // The row whose company name equals CompanyName[0] shows no View or Mail button; every
        // other row shows both.
        if (SceneLoader.gl.CompanyName[0] == company_list_vc.airport_company[main_idx].company_name)
        {
            buttonView.gameObject.SetActive (false);
            buttonMail.gameObject.SetActive (false);
        }
        else
        {
            buttonView.gameObject.SetActive (true);
            buttonMail.gameObject.SetActive (true);
        }
	}

	public void OnSelectMail ()
	{
		company_list_vc.SelectMail (main_idx);
	}
	
	public void OnSelectView ()
	{
		company_list_vc.SelectView (main_idx);
	}
}
