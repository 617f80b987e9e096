using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The player's company card (SubView/Option/UserInfomationVC): nickname, company, country flag
/// and logo; the card only shows them, as the tree holds no request to change them. In the
/// RegisterCompany scene it is the registration form of a new company: the country and logo pickers
/// (SelectCountryVC, SelectCompanyLogo) change gl.CountryIndex[0] and gl.CompanyLogoIndex[0] and call
/// updateView on confirm, Confirm registers the name, country and logo, and the main hub is chosen next.
/// </summary>
public class UserInfomationVC : NetworkObject
{
	enum REQUEST
	{
		REGISTER_COMPANY = 0,
	}

	public InputField inputCompanyName;
	public Text textNickname;
	public Text textCompanyName;
	public Text textCountry;
	public Image imageFlag;
	public Image imageLogo;

	private bool is_register { get { return SceneManager.GetActiveScene().name.Equals("RegisterCompany"); } }

	void Start()
	{
		inputCompanyName.gameObject.SetActive(is_register);
		updateView();
	}

	public void updateView()
	{
		textNickname.text = gl.Nickname;
		textCompanyName.text = gl.CompanyName[0];
		// A new company has no country or logo (-1) until the pickers set them; a logo is optional.
		if (gl.CountryIndex[0] >= 0)
		{
			textCountry.text = gl.CountryName[gl.CountryIndex[0]];
			imageFlag.sprite = gl.createNationalFlagSpriteByCountryIdx(gl.CountryIndex[0]);
		}
		if (gl.CompanyLogoIndex[0] >= 0)
		{
			imageLogo.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.CompanyLogoIndex[0]);
		}
	}

	public void SelectCountry()
	{
		if (!is_register) return;
		gl.PlaySound_OpeningSubMenu();
		GameObject obj = Instantiate(Resources.Load<GameObject>("SubView/Option/SelectCountryVC"));
		obj.GetComponent<SelectCountryVC>().init(this);
	}

	public void SelectLogo()
	{
		if (!is_register) return;
		gl.PlaySound_OpeningSubMenu();
		GameObject obj = Instantiate(Resources.Load<GameObject>("SubView/Option/SelectCompanyLogoVC"));
		obj.GetComponent<SelectCompanyLogo>().SetParentVC(gameObject);
	}

	public void Confirm()
	{
		if (!is_register) return;
		string company_name = inputCompanyName.text.Trim();
		if (company_name.Length == 0 || gl.CountryIndex[0] < 0)
		{
			showMessageBox(2, 233);
			return;
		}
		gl.PlaySound_ClickButton();
		string content = string.Format("{0}` {1}` {2}` {3}` {4}", company_name, gl.CountryIndex[0], gl.CompanyLogoIndex[0], gl.UserID, gl.Passwd);
		RequestToServer("initial_set/register_company.php", content, (int)REQUEST.REGISTER_COMPANY);
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		if (content.Equals("register_company_ok"))
		{
			gl.CompanyName[0] = inputCompanyName.text.Trim();
			// As Login does for login_ok_ch_co.
			if (gl.MapType == 0)
				SceneManager.LoadScene("SelectMainHub_3D");
			else
				SceneManager.LoadScene("SelectMainHub_2D");
		}
		else if (content.Equals("existing_company_name"))
		{
			showMessageBox(2, 234);
		}
		else
		{
			showNetworkErrorMessage(content);
		}
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}
}
