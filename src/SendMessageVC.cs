using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mail form (SubView/Message/SendMessageVC). Openers send it SetMessageInfo with the receiver's
/// nickname and the message type (0 normal, 1 alliance); MoneyVC marks mail written from the rival
/// view, which names that company. Send posts the text to the receiver's mailbox; an empty text is
/// refused first.
/// </summary>
public class SendMessageVC : NetworkObject
{
	private enum REQUEST
	{
		SEND_MESSAGE
	}

	public Text textReceiver;
	public InputField inputContent;

	public bool IsFromOtherCompany { get; set; }

	private string receiver = string.Empty;
	private string message_type = "0";

	public void SetMessageInfo(string[] info)
	{
		receiver = info[0];
		message_type = info[1];
		textReceiver.text = info[0];
	}

	public void Send()
	{
		if (inputContent.text.Trim().Length == 0)
		{
			showMessageBox(1, 51);
			return;
		}
		gl.PlaySound_ClickButton();
		// "` " separates the fields, so a backquote becomes a blank, as CabinServiceVC does for its memo.
		inputContent.text = inputContent.text.Replace('`', ' ');
		// Mail from the rival view (to the operator) names the company being viewed.
		string text = IsFromOtherCompany ? string.Format("[{0}] {1}", gl.CompanyName[1], inputContent.text) : inputContent.text;
		string param = string.Join("` ", receiver, message_type, text, gl.UserID, gl.Passwd);
		RequestToServer("message/send_message.php", param, (int)REQUEST.SEND_MESSAGE, 1);
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		if (request_idx == (int)REQUEST.SEND_MESSAGE)
		{
			if (content.Equals("send_message_ok"))
			{
				showMessageBox(1, 52);
				Destroy(gameObject);
			}
			else
			{
				showNetworkErrorMessage(content);
			}
		}
	}
}
