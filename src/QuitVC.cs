/*
 * A quit dialog. Start fills its labels from a per-language table. The quit button ends the
 * application, and the close button only destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class QuitVC : MonoBehaviour {

	private Lang lang_mgr;
	private Global gl;

	public Text textMessage;
	public Text textCancel;
	public Text textQuit;

	void Start () {
		gl = g.gl;
		lang_mgr = new Lang ("language", "quit_" + gl.Language);
		textMessage.text = lang_mgr.getString ("message");
		textCancel.text = lang_mgr.getString ("cancel");
		textQuit.text = lang_mgr.getString ("appquit");
	}
	
	public void OnTouchQuit()
	{
		Application.Quit ();
    }

    public void OnTouchClose()
	{
		Destroy(this.gameObject);
	}

}
