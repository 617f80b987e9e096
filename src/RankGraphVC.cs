/*
 * Sets the rank graph view's title to the language table's "rank" string followed by its "title"
 * string. It plays a sound and destroys itself when closed.
 */
using UnityEngine;
using UnityEngine.UI;

using Etc.Classes.Lang;

public class RankGraphVC : MonoBehaviour
{
	Lang lang_mgr;

	public Text textTitle;

	string graph_name;

	void Start()
	{
		lang_mgr = new Lang("language", "graph_" + SceneLoader.gl.Language);
		textTitle.text = lang_mgr.getString("rank") + lang_mgr.getString("title");
	}

	public void OnClose()
	{
		SceneLoader.gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}
}
