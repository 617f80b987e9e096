using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Alliance notice popup (SubView/Alliance/AllianceNoticeVC) showing gl.Alliance[idx].notice.
/// Mode 1 is the master (or a sub master allowed to edit it); changing the notice needs a request
/// this tree does not have, so both modes show it.
/// </summary>
public class AllianceNoticeVC : BaseObject
{
	public Text textNotice;

	public void init(int mode, int alliance_array_idx)
	{
		textNotice.text = gl.Alliance[alliance_array_idx].notice;
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}
}
