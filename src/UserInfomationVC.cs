using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's company card (SubView/Option/UserInfomationVC): nickname, company, country flag
/// and logo. The country and logo pickers (SelectCountryVC, SelectCompanyLogo) change
/// gl.CountryIndex[0] and gl.CompanyLogoIndex[0] and call updateView on confirm.
/// </summary>
public class UserInfomationVC : BaseObject
{
	public Text textNickname;
	public Text textCompanyName;
	public Text textCountry;
	public Image imageFlag;
	public Image imageLogo;

	void Start()
	{
		updateView();
	}

	public void updateView()
	{
		textNickname.text = gl.Nickname;
		textCompanyName.text = gl.CompanyName[0];
		textCountry.text = gl.CountryName[gl.CountryIndex[0]];
		imageFlag.sprite = gl.createNationalFlagSpriteByCountryIdx(gl.CountryIndex[0]);
		imageLogo.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.CompanyLogoIndex[0]);
	}

	public void SelectCountry()
	{
		gl.PlaySound_OpeningSubMenu();
		GameObject obj = Instantiate(Resources.Load<GameObject>("SubView/Option/SelectCountryVC"));
		obj.GetComponent<SelectCountryVC>().init(this);
	}

	public void SelectLogo()
	{
		gl.PlaySound_OpeningSubMenu();
		GameObject obj = Instantiate(Resources.Load<GameObject>("SubView/Option/SelectCompanyLogoVC"));
		obj.GetComponent<SelectCompanyLogo>().SetParentVC(gameObject);
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}
}
