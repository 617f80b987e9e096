using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Founding form of a new alliance (SubView/Alliance/AllianceStartVC), opened from AllianceList:
/// a name and a logo picked in AllianceLogoSelect. Founding needs the alliance creation request,
/// which this tree does not have.
/// </summary>
public class AllianceStart : BaseObject
{
	public InputField inputFieldName;
	public Image imageLogo;

	/// <summary>
	/// The list that opened this form.
	/// </summary>
	public AllianceList allianceListVC { get; set; }

	public void SelectLogo()
	{
		gl.PlaySound_OpeningSubMenu();
		GameObject obj = Instantiate(Resources.Load<GameObject>("SubView/Alliance/AllianceLogoSelectVC"));
		obj.GetComponent<AllianceLogoSelect>().allianceStartVC = this;
	}

	/// <summary>
	/// Called by AllianceLogoSelect with the chosen logo.
	/// </summary>
	public void ChangeLogo(int logo_idx)
	{
		imageLogo.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_alliance_" + logo_idx);
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}
}
