/*
 * Fills one row of the alliance scroll view from gl.Alliance at the index the scroll view passes
 * in. It shows rank, logo, name, language, member count, passengers and cargo. A tap hands the
 * index back to the owning AllianceList.
 */
using UnityEngine;
using UnityEngine.UI;

public class AllianceListUnit : ScrollViewUnit {
    
    public Text textRank, textAllianceName, textCompanyNum, textPassengerNum, textCargoTon, textLanguage;
    public Image imageRank, imageNewMark, imageAllianceLogo;
    
    private Global gl;
    private AllianceList alliance_list;
    /// <summary>
    /// Alliances with fewer than this many members get the new mark; 3 members shows it, 4 hides
    /// it.
    /// </summary>
    private const int NEW_MEMBER_CONDITION = 4;
    
    /// <summary>
    /// Must run before UpdateUnit, because gl and alliance_list are set only here.
    /// </summary>
    public override void Init(MonoBehaviour _unit_controller) {
        base.Init(_unit_controller);

        gl = SceneLoader.gl;
        alliance_list = _unit_controller as AllianceList;
    }
    
    public override void UpdateUnit(int _main_idx) {
        main_idx = _main_idx;

        // Rank is the row position plus one. Index 2 gives rank 3 and uses spriteRank[2] with
        // empty text. Index 3 hides the image and prints "4".
        int rank = main_idx + 1;
        if (rank <= 3) {
            imageRank.enabled = true;
            imageRank.sprite = g.alliance_vc.spriteRank[rank - 1];
            textRank.text = string.Empty;
        } else {
            imageRank.enabled = false;
            textRank.text = rank.ToString();
        }

        if (gl.Alliance[main_idx].member_num < NEW_MEMBER_CONDITION) {
            imageNewMark.enabled = true;
        } else {
            imageNewMark.enabled = false;
        }

        imageAllianceLogo.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_alliance_" + gl.Alliance[main_idx].logo_idx);
        TextExtension.SetTextWithEllipsis(textAllianceName, gl.Alliance[main_idx].name);
        textLanguage.text = gl.LanguageText[gl.Alliance[main_idx].language];
        textCompanyNum.text = gl.Alliance[main_idx].member_num.ToString();
        textPassengerNum.text = Currency.currency(gl.Alliance[main_idx].passenger);
        textCargoTon.text = Currency.currency(gl.Alliance[main_idx].cargo_ton) + "t";
    }

    /// <summary>
    /// Passes main_idx, the index into gl.Alliance, which SelectAllianceUnit turns into the
    /// alliance's server id.
    /// </summary>
    public void SelectUnit() {
        alliance_list.SelectAllianceUnit(main_idx);
    }
    
}
