/*
 * Fills one scroll-list row with a single alliance member's data, read from shared global arrays.
 * Init must run before UpdateUnit, because it caches the global state and the owning list.
 * UpdateUnit then reads the member at the given index and the alliance chosen by the owning list's
 * AllianceArrayIdx, setting the role icon, rank display, stats and last-login text.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Date;
using System.Linq;

public class AllianceMemberListUnit : ScrollViewUnit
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
    public Sprite spriteMaster, spriteSubMaster, spriteJoin;

    Global gl;
    AllianceMemberList alliance_member_list;
    public AllianceMemberListUnit() { }

    public override void Init(MonoBehaviour _unit_controller)
    {
        base.Init(_unit_controller);

        gl = SceneLoader.gl;
        // The controller must be an AllianceMemberList. Otherwise this cast leaves the field null
        // and UpdateUnit throws when it reads AllianceArrayIdx.
        alliance_member_list = _unit_controller as AllianceMemberList;
        
    }

	public override void UpdateUnit( int _main_idx)
	{
		this.main_idx = _main_idx;
		
		// Role checks run in order (master, then sub-master, then a negative alliance_id for the
		// join icon), so only the first match sets the icon.
		if( gl.AllianceMember[main_idx].idx == gl.Alliance[alliance_member_list.AllianceArrayIdx].master_id)
        {
            this.imageIcon.enabled = true;
            this.imageIcon.sprite = spriteMaster;
        }
        else if (gl.AllianceMember[main_idx].idx == gl.Alliance[alliance_member_list.AllianceArrayIdx].sub_master_id)
        {
            this.imageIcon.enabled = true;
            this.imageIcon.sprite = spriteSubMaster;
        }
        else if (gl.AllianceMember[main_idx].alliance_id < 0)
        {
            this.imageIcon.enabled = true;
            this.imageIcon.sprite = spriteJoin;
        }
        else
        {
            this.imageIcon.enabled = false;
        }

        this.textCompanyName.text = gl.AllianceMember[main_idx].company_name;
		this.textNickname.text = gl.AllianceMember[main_idx].nick_name;

        // Ranks up to _AL_TOP_RANK use the sprite at index rank - 1 (rank 1 maps to element 0), so
        // rank must be at least 1 here.
        if( gl.AllianceMember[main_idx].rank <= CommonConst._AL_TOP_RANK)
        {
            this.imageRank.enabled = true;
            this.imageRank.sprite = g.alliance_vc.spriteRank[gl.AllianceMember[main_idx].rank - 1];
            this.textRank.text = string.Empty;
        }
        else if( gl.AllianceMember[main_idx].rank < CommonConst._RE_RANK_OVER_NUM)
        {
            this.imageRank.enabled = false;
            this.textRank.text = gl.AllianceMember[main_idx].rank.ToString();
        }
        else
        {
            this.imageRank.enabled = false;
            this.textRank.text = CommonConst._RE_RANK_OVER_SMBOL;
        }

        this.textCompanyValue.text = Currency.currencyLDollor(gl.AllianceMember[main_idx].value);
		this.textPassengerNum.text = Currency.currency(gl.AllianceMember[main_idx].passenger);
		this.textCargoTon.text = Currency.currency(gl.AllianceMember[main_idx].cargo) + "t";
        this.textRecentLogin.text = DateFunc.TimeToMessage(gl.AllianceMember[main_idx].login_time, gl.CurrentTime);

        string loginText = this.textRecentLogin.text;
        // Login text that contains any digit is shown gray, and text with no digits is shown blue.
        if (loginText.Any(char.IsDigit))
        {
            this.textRecentLogin.color = ImageColor._Gray;
        }
        else
        {
            this.textRecentLogin.color = ImageColor._Blue;
        }
    }
}
