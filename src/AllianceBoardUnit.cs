/*
 * One row of the alliance board list. Init links the row to its AllianceBoardVC and shows the
 * check box and delete button only to board admins. UpdateUnit fills the row from post_list at the
 * given index and keeps that index in main_idx, which the click handlers pass back to the
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Date;

public class AllianceBoardUnit : ScrollViewUnit
{
    public Text textNumber;
    public Text textContent;
    public Text textCompanyName;
    public Text textDate;

    public Button buttonDelete;
    public Toggle toggleCheck;

    private AllianceBoardVC alliance_board_vc;
    private Global gl;


    public override void Init(MonoBehaviour _unit_controller)
    {
        base.Init(_unit_controller);

        gl = SceneLoader.gl;

        // The controller is cast with as, so any other controller type gives null here.
        alliance_board_vc = _unit_controller as AllianceBoardVC;

        toggleCheck.isOn = false;

        if (alliance_board_vc.IsBoardAdmin)
        {
            toggleCheck.gameObject.SetActive(true);
            buttonDelete.gameObject.SetActive(true);
        }
        else
        {
            toggleCheck.gameObject.SetActive(false);
            buttonDelete.gameObject.SetActive(false);
        }
    }


    public override void UpdateUnit(int _main_idx)
    {
        this.main_idx = _main_idx;

        // The check box is set from the post's is_checked, so it matches the list each time the
        // row is filled.
        toggleCheck.isOn = alliance_board_vc.post_list[_main_idx].is_checked;
        textNumber.text = alliance_board_vc.post_list[_main_idx].post_id.ToString();
        textContent.SetTextWithEllipsis(alliance_board_vc.post_list[_main_idx].content);
        textCompanyName.text = alliance_board_vc.post_list[_main_idx].company_name;
        textDate.text = DateFunc.TimeToMessage(alliance_board_vc.post_list[_main_idx].date, gl.CurrentTime / 100, 0);
    }

    public void SelectUnit()
    {
        gl.PlaySound_OpeningSubMenu();
        alliance_board_vc.SelectPost(main_idx);
    }

    public void Check()
    {
        gl.PlaySound_ClickButton();
        // Called when the toggle changes; the controller stores the flag and updates the check-all
        // toggle and delete button.
        alliance_board_vc.CheckPost(main_idx, toggleCheck.isOn);
    }

    public void Delete()
    {
        gl.PlaySound_ClickButton();
        alliance_board_vc.DeletePost(main_idx);
    }
}
