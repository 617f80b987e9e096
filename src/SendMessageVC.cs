using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mail form (SubView/Message/SendMessageVC). Openers send it SetMessageInfo with the receiver's
/// nickname and the message type (0 normal, 1 alliance); MoneyVC marks mail written from the rival
/// view. Sending needs the mail request, which this tree does not have.
/// </summary>
public class SendMessageVC : BaseObject
{
	public Text textReceiver;

	public bool IsFromOtherCompany { get; set; }

	public void SetMessageInfo(string[] info)
	{
		textReceiver.text = info[0];
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}
}
