using UnityEngine.UI;

/// <summary>
/// One row of the mailbox (MessageVC): sender, date and the start of the text; touching it opens
/// the mail.
/// </summary>
public class MessageUnit : ScrollViewUnit
{
	public Text textSender;
	public Text textDate;
	public Text textContent;

	private MessageVC message_vc;

	public override void Init(UnityEngine.MonoBehaviour _unit_controller)
	{
		base.Init(_unit_controller);
		message_vc = _unit_controller as MessageVC;
	}

	public override void UpdateUnit(int _main_idx)
	{
		main_idx = _main_idx;
		MessageVC.mail m = message_vc.mail_list[main_idx];
		textSender.text = m.sender;
		textDate.text = MessageVC.DateText(m.time);
		textContent.text = m.text;
	}

	public void OnRead()
	{
		message_vc.OnRead(main_idx);
	}
}
