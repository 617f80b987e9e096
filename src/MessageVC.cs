using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's mailbox (SubView/Message/MessageVC, from GameMainVC.Mail): the received mail,
/// newest first, as the server lists it (listing marks it read). A row opens the mail to read;
/// Reply opens SendMessageVC for its sender, with the mail's type.
/// </summary>
public class MessageVC : NetworkObject
{
	private enum REQUEST
	{
		GET_MESSAGE_LIST
	}

	public class mail
	{
		public int idx;
		public string sender;
		public int type;
		public string text;
		public long time;
	}

	public List<mail> mail_list = new List<mail>();

	public ScrollViewController scrollView;
	public Text textNoMail;
	public GameObject frameRead;
	public Text textSender;
	public Text textContent;
	public Text textDate;

	private int selected_mail = -1;

	void Start()
	{
		frameRead.SetActive(false);
		textNoMail.gameObject.SetActive(false);
		RequestToServer("message/get_message_list.php", gl.UserID + "` " + gl.Passwd, (int)REQUEST.GET_MESSAGE_LIST, 1);
	}

	void OnEnable()
	{
		g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), 1);
	}

	void OnDisable()
	{
		g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
	}

	/// <summary>A packed time (yyyyMMddhhmmss) as year/month/day.</summary>
	public static string DateText(long t)
	{
		return string.Format("{0}/{1:00}/{2:00}", t / 10000000000, t / 100000000 % 100, t / 1000000 % 100);
	}

	public void OnRead(int idx)
	{
		gl.PlaySound_OpeningSubMenu();
		selected_mail = idx;
		textSender.text = mail_list[idx].sender;
		textContent.text = mail_list[idx].text;
		textDate.text = DateText(mail_list[idx].time);
		frameRead.SetActive(true);
	}

	public void CloseRead()
	{
		gl.PlaySound_ClosingPage();
		frameRead.SetActive(false);
	}

	public void Reply()
	{
		gl.PlaySound_ClickButton();
		GameObject send_message_vc = Instantiate(Resources.Load<GameObject>("SubView/Message/SendMessageVC"));
		string[] data = new string[2];
		data[0] = mail_list[selected_mail].sender;
		data[1] = mail_list[selected_mail].type.ToString();
		send_message_vc.SendMessage("SetMessageInfo", data);
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		if (request_idx == (int)REQUEST.GET_MESSAGE_LIST)
		{
			// n, then n x {idx, sender nickname, type, text, time}, then the ok token.
			string[] data = Regex.Split(content, "` ");
			if (data[data.Length - 1].Equals("get_message_list_ok"))
			{
				int idx = 0;
				int n = int.Parse(data[idx++]);
				mail_list.Clear();
				for (int i = 0; i < n; i++)
				{
					mail m = new mail();
					m.idx = int.Parse(data[idx++]);
					m.sender = data[idx++];
					m.type = int.Parse(data[idx++]);
					m.text = data[idx++];
					m.time = long.Parse(data[idx++]);
					mail_list.Add(m);
				}
				textNoMail.gameObject.SetActive(n == 0);
				scrollView.Init(GetComponent<Canvas>(), this, 12, mail_list.Count);
			}
			else
			{
				showNetworkErrorMessage(content);
			}
		}
	}
}
