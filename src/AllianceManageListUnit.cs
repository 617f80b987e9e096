/*
 * Draws one row of the alliance member list from gl.AllianceMember at the index the scroll view
 * assigns, and sends button presses back to the owning AllianceManage with that index. Init must
 * run before UpdateUnit, because it caches the Global instance and the controller. Row icons
 * compare each member with the alliance record that AllianceManage.AllianceArrayIdx points to.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Date;

public class AllianceManageListUnit : ScrollViewUnit
{
	public Text textCompanyName;
	public Text textNickname;
	public Text textRank;
	public Text textCompanyValue;
	public Text textPassengerNum;
	public Text textCargoTon;
	public Text textRecentLogin;
	public Image imageIcon;
	public Image imageRank;
	public Button buttonViewOtherCompany;
	public Button buttonMail;
	public Sprite spriteMaster;
	public Sprite spriteSubMaster;
	public Sprite spriteJoin;

	private Global gl;
	private AllianceManage allianceManage;

	public override void Init(MonoBehaviour _unit_controller)
	{
		base.Init(_unit_controller);
		this.gl = SceneLoader.gl;
		// The "as" cast gives null if the controller is not an AllianceManage.
		this.allianceManage = _unit_controller as AllianceManage;
	}

	public override void UpdateUnit(int _main_idx)
	{
		this.main_idx = _main_idx;

		// Icon priority is master, then sub-master, then a negative alliance_id, which gets the
		// join icon.
		if (gl.AllianceMember[main_idx].idx == gl.Alliance[allianceManage.AllianceArrayIdx].master_id)
		{
			imageIcon.enabled = true;
			imageIcon.sprite = spriteMaster;
		}
		else if (gl.AllianceMember[main_idx].idx == gl.Alliance[allianceManage.AllianceArrayIdx].sub_master_id)
		{
			imageIcon.enabled = true;
			imageIcon.sprite = spriteSubMaster;
		}
		else if (gl.AllianceMember[main_idx].alliance_id < 0)
		{
			imageIcon.enabled = true;
			imageIcon.sprite = spriteJoin;
		}
		else
		{
			imageIcon.enabled = false;
		}

		textCompanyName.text = gl.AllianceMember[main_idx].company_name;
		textNickname.text = gl.AllianceMember[main_idx].nick_name;
		// Example: rank 1 uses spriteRank[0]; a rank between the top threshold and
		// _RE_RANK_OVER_NUM is shown as a number; anything higher shows "-".
		if (gl.AllianceMember[main_idx].rank <= CommonConst._AL_TOP_RANK)
		{
			imageRank.enabled = true;
			imageRank.sprite = g.alliance_vc.spriteRank[gl.AllianceMember[main_idx].rank-1];
			textRank.text = string.Empty;
		}
		else if (gl.AllianceMember[main_idx].rank < CommonConst._RE_RANK_OVER_NUM)
		{
			imageRank.enabled = false;
			textRank.text = gl.AllianceMember[main_idx].rank.ToString();
		}
		else
		{
			imageRank.enabled = false;
			textRank.text = "-";
		}

		textCompanyValue.text = Currency.currencyLDollor(gl.AllianceMember[main_idx].value);
		textPassengerNum.text = Currency.currency(gl.AllianceMember[main_idx].passenger);
		textCargoTon.text = Currency.currency(gl.AllianceMember[main_idx].cargo)+"t";
		textRecentLogin.text = DateFunc.TimeToMessage(gl.AllianceMember[main_idx].login_time, gl.CurrentTime, 1);

		if (gl.AllianceMember[main_idx].idx == gl.UserIDNum[0])
		{
			textCompanyName.color = ImageColor._Orange;
		}
		else
		{
			textCompanyName.color = ImageColor._Gray;
		}

		// Any digit in the login message makes it gray; a message without digits is shown in blue.
		if (textRecentLogin.text.Any(char.IsDigit))
		{
			textRecentLogin.color = ImageColor._Gray;
		}
		else
		{
			textRecentLogin.color = ImageColor._Blue;
		}

		// The player's own row cannot open its own company or mail itself.
		if (gl.AllianceMember[main_idx].idx == gl.UserIDNum[0])
		{
			SetGui.SetButtonDisable(buttonViewOtherCompany);
			SetGui.SetButtonDisable(buttonMail);
		}
		else
		{
			SetGui.SetButtonEnable(buttonViewOtherCompany);
			SetGui.SetButtonEnable(buttonMail);
		}
	}

	public void ViewOtherCompany()
	{
		allianceManage.viewOtherCompany(main_idx);
	}

	public void MailToMember()
	{
		allianceManage.mailToMember(main_idx);
	}

	public void SelectUnit()
	{
		allianceManage.selectMember(main_idx);
	}
}
