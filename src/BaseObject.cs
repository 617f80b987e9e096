/*
 * Gives scene components a shared base. Awake finds the Global object, and helper methods open
 * toast and message popups from prefabs under Resources. Each instance keeps at most one toast and
 * one message box reference. A new toast first closes the previous one, while a new message box
 * request is ignored until the current box is closed. Button callbacks from a box come back
 * through virtual close methods, whose base versions close the box and forget it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BaseObject : MonoBehaviour
{
	/// <summary>
	/// Bundles the message box arguments so they can pass through StartCoroutine's single argument.
	/// </summary>
	public struct messsage_option
	{
		public int group;
		public int index;
		public string message_add;
		public bool change_view;
	}
	/// <summary>
	/// Comes from SceneLoader.gl when set, otherwise from the object tagged Global, and stays null
	/// if neither exists.
	/// </summary>
	protected Global gl;
	private GameObject toast_box;
	MessageMgr message_mgr;
	
	/// <summary>
	/// Subclasses that override Awake must call base.Awake, or gl is never assigned.
	/// </summary>
	virtual protected void Awake()
	{
		if(SceneLoader.gl != null)
		{
			gl = SceneLoader.gl;
		}
		else
		{
			GameObject global = GameObject.FindWithTag("Global");
			if(global != null)
			{
				gl = global.GetComponent<Global>();
			}
		}			
	}

	protected void showToastBox(string message)
	{
		// Unity's null check is also true for a destroyed object, so a toast that has already gone
		// away takes this branch.
		if(toast_box == null)
		{
			GameObject message_box = (GameObject)Resources.Load("Prefabs/Misc/ToastBox");
			toast_box = (GameObject)Instantiate(message_box);
			toast_box.GetComponent<SetToastBox>().showToastBox(message);
		}
		else if(toast_box != null)
		{
			// The old toast is only asked to close through SendMessage; a fresh instance then
			// replaces the reference.
			toast_box.GetComponent<SetToastBox>().SendMessage("closeMessage",SendMessageOptions.DontRequireReceiver);

			GameObject message_box = (GameObject)Resources.Load("Prefabs/Misc/ToastBox");
			toast_box = (GameObject)Instantiate(message_box);
			toast_box.GetComponent<SetToastBox>().showToastBox(message);
		}
	}

	/// <summary>
	/// Same flow as the string overload, but SetToastBox picks the text from the type and index.
	/// </summary>
	protected void showToastBox(int toastType, int toastIndex)
	{
		if(toast_box == null)
		{
			GameObject message_box = (GameObject)Resources.Load("Prefabs/Misc/ToastBox");
			toast_box = (GameObject)Instantiate(message_box);
			toast_box.GetComponent<SetToastBox>().showToastBox(toastType,toastIndex);
		}
		else if(toast_box != null)
		{
			toast_box.GetComponent<SetToastBox>().SendMessage("closeMessage",SendMessageOptions.DontRequireReceiver);

			GameObject message_box = (GameObject)Resources.Load("Prefabs/Misc/ToastBox");
			toast_box = (GameObject)Instantiate(message_box);
			toast_box.GetComponent<SetToastBox>().showToastBox(toastType,toastIndex);
		}
	}
	
	/// <summary>
	/// Adds a display time that is passed through to SetToastBox.
	/// </summary>
	protected void showToastBox(int toastType, int toastIndex, float toastTime)
	{
		if(toast_box == null)
		{
			GameObject message_box = (GameObject)Resources.Load("Prefabs/Misc/ToastBox");
			toast_box = (GameObject)Instantiate(message_box);
			toast_box.GetComponent<SetToastBox>().showToastBox(toastType,toastIndex,toastTime);
		}
		else if(toast_box != null)
		{
			toast_box.GetComponent<SetToastBox>().SendMessage("closeMessage",SendMessageOptions.DontRequireReceiver);
			
			GameObject message_box = (GameObject)Resources.Load("Prefabs/Misc/ToastBox");
			toast_box = (GameObject)Instantiate(message_box);
			toast_box.GetComponent<SetToastBox>().showToastBox(toastType,toastIndex,toastTime);
		}
	}

	/// <summary>
	/// Does nothing while a box is open, so the first request wins until closeMessageBox clears
	/// message_mgr.
	/// </summary>
	protected void showMessageBox(int message_group, int message_index, string message_add=null, bool change_view = false)
	{
		if(message_mgr == null)
		{
			GameObject message_box = (GameObject)Resources.Load("Prefabs/Misc/MessageBox");
			GameObject o = (GameObject)Instantiate(message_box);
			message_mgr = o.GetComponentInChildren<MessageMgr>();
			message_mgr.show(message_group, message_index, message_add);
			
			// Group 3 always gets a Yes callback, and only indexes 206, 207, 213 and 214 also get
			// a No callback.
			if(message_group==3) // select
			{
				message_mgr.setFunction(closeMessageYes);
				if ( message_index == 206 ||
				     message_index == 207 ||
				     message_index == 213 ||
				     message_index == 214 )
				{
					message_mgr.setCancelFunction(closeMessageNo);
				}
			}

			// With change_view set, ChangeViewByMessageClose is registered as the close callback.
			if(change_view)
			{
				message_mgr.setCloseFunction(ChangeViewByMessageClose);
			}
		}
	}
	
	/// <summary>
	/// Both overloads end in the same call, with change_view false.
	/// </summary>
	protected void showMessageBox(int message_group, int message_index)
	{
		showMessageBox(message_group, message_index, null);
	}
	
	protected void showDelayMessageBox(int message_group, int message_index, string message_add=null, bool change_view = false)
	{
		messsage_option mo;
		mo.group = message_group;
		mo.index = message_index;
		mo.message_add = message_add;
		mo.change_view = change_view;
		
		// The coroutine is started by name, so delayMessageBox must keep this exact name; the
		// struct is its single argument.
		StartCoroutine("delayMessageBox",mo);
	}
	
	protected IEnumerator delayMessageBox(messsage_option option)
	{
		// After 0.3 seconds, a box opened in the meantime makes showMessageBox drop this request.
		yield return new WaitForSeconds(0.3f);
		showMessageBox(option.group, option.index, option.message_add, option.change_view );
	}
	
    virtual protected void closeMessageYes(int message_index)
	{
		closeMessageBox();
	}
	
	virtual protected void closeMessageNo(int message_index)
	{
		closeMessageBox();
	}
	
	virtual protected void ChangeViewByMessageClose(int message_index)
	{
		closeMessageBox();
	}
	
	/// <summary>
	/// Plays the click sound, closes the box and clears the reference so the next showMessageBox
	/// can open one.
	/// </summary>
	void closeMessageBox()
	{
		if(message_mgr != null)
		{
			gl.PlaySound_ClickButton();
			message_mgr.closeMessage();
			message_mgr = null;
		}
	}
	
	protected void UpdateMoneyView()
	{
		// Depends on SceneLoader.MoneyVCmgr being set by the time this runs.
		SceneLoader.MoneyVCmgr.UpdateMoneyVC();
	}
	
	protected void LoadInAppVC()
	{
		// Each call creates a new InAppVC; no existing instance is kept or checked here.
		GameObject t = (GameObject) Resources.Load ("SubView/InApp/InAppVC");
		Instantiate (t);
	}
}
