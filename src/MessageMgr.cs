/*
 * Fills and shows a popup message box whose look depends on a group and a message index. For group
 * 1 (notice) and group 2 (error), show plays a sound and shows only a centered OK button; for
 * group 3 (yes/no) it plays a sound and shows both buttons. The text comes from
 * gl.MessageContent[index], sometimes merged with extra text. The frame grows to fit long text.
 * Callers attach button callbacks through the set*Function methods. Each callback receives the
 * message index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Etc.Classes.Lang;

public class MessageMgr : MonoBehaviour {

	private Global gl;

	private Lang lang_mgr;

	public Image imageFrame;
	public Text textMessage;
	public Button buttonMessage;
	public Button buttonOk;
	public Button buttonCancel;
	public Text textButtonOk;
	public Text textButtonCancel;

	public Sprite[] spriteCharacter;
	public Sprite spritePlane;
	public Sprite spriteSlot;
	public Sprite spriteAirport;
	public Image imageIcon;

	private int index;					// 메시지 번호(고유 키)
	/// <summary>
	/// Message group, 1 to 3, which picks the buttons, the sound and the default character icon.
	/// </summary>
	private int group;

	void Awake()
	{
		gl = SceneLoader.gl;

		lang_mgr = new Lang ("language", "message_box_" + gl.Language);
		
		if(gl != null)
		{
		}
	}

	public void show(int group, int index, string message_add)
	{
		this.group = group;
		this.index = index;

		// Message 211 drops the root canvas's sorting order to -1.
		if (index == 211) {
			Canvas canvas = this.transform.root.GetComponent<Canvas>();
			if (canvas != null) {
				canvas.sortingOrder = -1;
			}
		}

		if (group == 1) {
			gl.PlaySound_NoticeMessage ();
			buttonOk.gameObject.SetActive(true);
			buttonCancel.gameObject.SetActive(false);
			// OK is recentered horizontally because a yes/no box may have moved it to sit beside
			// Cancel. Group 3 leaves its position as it is.
			buttonOk.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, buttonOk.GetComponent<RectTransform>().anchoredPosition.y);
		} else if (group == 2) {
			gl.PlaySound_ErrorMessage ();
			buttonOk.gameObject.SetActive(true);
			buttonCancel.gameObject.SetActive(false);
			buttonOk.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, buttonOk.GetComponent<RectTransform>().anchoredPosition.y);
		} else if (group == 3) {
			gl.PlaySound_YesNoQuestion ();
			buttonOk.gameObject.SetActive(true);
			buttonCancel.gameObject.SetActive(true);
			textButtonCancel.text = lang_mgr.getString("cancel");
		}

		textButtonOk.text = lang_mgr.getString ("ok");
			
		// Messages 55, 56 and 111 use a taller fixed layout and pick a plane, slot or airport
		// sprite, but the icon ends up disabled.
		if (index == 55 || index == 56 || index == 111) {
			imageFrame.rectTransform.sizeDelta = new Vector2(imageFrame.rectTransform.sizeDelta.x, 200);
			textMessage.rectTransform.sizeDelta = new Vector2 (textMessage.rectTransform.sizeDelta.x, 113);
			imageIcon.rectTransform.sizeDelta = new Vector2 (128, 128);
			imageIcon.rectTransform.anchoredPosition = new Vector2 (20.8f, 61.1f);

			if(index == 55)
			{
				imageIcon.sprite = spritePlane;
			}
			else if(index == 56)
			{
				imageIcon.sprite = spriteSlot;
			}
			else if(index == 111)
			{
				imageIcon.sprite = spriteAirport;
			}
			imageIcon.enabled = false;
		} else if (index == 195 || index == 196) {
			imageIcon.sprite = spriteCharacter[1];
		} else {
			// The character sprite is indexed by group - 1, so this branch needs group to be at
			// least 1.
			imageIcon.sprite = spriteCharacter[group - 1];
		}

		// Messages in the first list print the stored text, then message_add on a new line. Those
		// in the second list use the stored text as a format string with message_add as {0}.
		// Message 206 also gets "GooglePlay" as {1}.
		if (index == 0 || index == 1 || index == 15 || index == 30 || index == 55 || index == 56 || index == 69 || index == 111 || index == 105) {
			textMessage.text = string.Format("{0}\n{1}", gl.MessageContent[index], message_add);						// 메시지 내용
		} else if (index == 14 || index == 57 || index == 63 || index == 77 || index == 78 || index == 87 || index == 123 || index == 124 || index == 125 || index == 163 || index == 171 || index == 192 || index == 207 || index == 208 || index == 209 || index == 210 || index == 211 || index == 213 || index == 229) {
			textMessage.text = string.Format (gl.MessageContent [index], message_add);
		} else if (index == 206) {
			string node_name = "GooglePlay";
			textMessage.text = string.Format (gl.MessageContent [index], message_add, node_name);
		} else if (index == -1) {
			textMessage.text = message_add;																			// 서버 통신 오류 메시지, 인터넷 연결 에러 등(서버 제공받음)
		} else {
			textMessage.text = gl.MessageContent[index];															// 일반 메시지
		}

		/* 메시지 내용에 따른 창 키우기 */
		if (textMessage.preferredHeight > textMessage.rectTransform.sizeDelta.y) {
			float message_height = Mathf.Min (600, textMessage.preferredHeight);
			float delta = message_height - textMessage.rectTransform.sizeDelta.y;

			imageFrame.rectTransform.sizeDelta = new Vector2(imageFrame.rectTransform.sizeDelta.x, imageFrame.rectTransform.sizeDelta.y + delta);
			textMessage.rectTransform.sizeDelta = new Vector2 (textMessage.rectTransform.sizeDelta.x, textMessage.rectTransform.sizeDelta.y + delta);
		}
	}

	public void closeMessage()
	{
        if (gl.TutorialOn)
        {
            // During the tutorial, step 12, or step 20 when this box is message 56, advances the
            // tutorial before the box closes.
            if (gl.TutorialIdx == 12 || (gl.TutorialIdx == 20 && index == 56)) //동맹 튜토리얼일때 예외처리.
            {
                SceneLoader.tutorialMgr.Next();
            }
        }
		gl.PlaySound_ClickButton();
		
		// The parent is destroyed, so the whole popup goes, not just this component.
		Destroy (transform.parent.gameObject);
	}

	public void setFunction(UnityAction<int> _func)	// 예/아니오 : 예(true)
	{
		buttonOk.onClick.RemoveAllListeners();
		// Replaces any earlier OK listeners. The lambda reads the index field when clicked, so it
		// reports the message currently shown.
		buttonOk.onClick.AddListener(()=>{ _func(index); });
	}

	public void setCloseFunction(UnityAction<int> _func)	// 예/아니오 : 닫기(false)
	{
		buttonOk.onClick.RemoveAllListeners();
		// Binds the OK button in the same way as setFunction.
		buttonOk.onClick.AddListener(()=>{ _func(index); });
	}

	public void setCancelFunction(UnityAction<int> _func)	// 예/아니오 : 아니오(false)
	{
		buttonCancel.onClick.RemoveAllListeners();
		// Binds the Cancel button, replacing any earlier Cancel listeners.
		buttonCancel.onClick.AddListener(()=>{ _func(index); });
	}
}
