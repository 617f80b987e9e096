/*
 * Shows one localized help page, chosen by gl.HelpNum, from a per-language string table, then
 * sizes the scroll area to fit the text. Start sets the title and clears the body. The body text
 * is filled one short delay later, by a coroutine. Close clears the airport sub-view flag for page
 * 0 before it destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Etc.Classes.Lang;

public class Help : MonoBehaviour {

	private Global gl;
	private Lang lang_mgr;

	public Text textTitle;
	public Text textContents;

	public RectTransform scrollLayer;
	
	void Start () {
		gl = g.gl;
		lang_mgr = new Lang ("language", "help_" + gl.Language);
		textTitle.text = lang_mgr.getString ("help_title");

		textContents.text = string.Empty;
		StartCoroutine(Init());
	}
	
	IEnumerator Init()
	{
		yield return new WaitForSeconds(0.01f);	// 최적화 처리를 위함
		updateView ();
	}

	private void updateView()
	{
		if(gl != null)
		{
			// Page 7 is a format string whose {0} is a speed picked from gl.PlaneNum[0]: 1000 or
			// more gives 100, 500 to 999 gives 75, and anything lower gives 50.
			if (gl.HelpNum == 7) {
				int player_speed;
				if(gl.PlaneNum [0] >= 1000) {
					player_speed = 100;
				}
				else if (gl.PlaneNum [0] >= 500) {
					player_speed = 75;
				} else {
					player_speed = 50;
				}

				textContents.text = string.Format (lang_mgr.getString("help_content_" + gl.HelpNum), player_speed);
			} else {
				textContents.text = lang_mgr.getString("help_content_" + gl.HelpNum);
			}
				
			Vector2 sentence_sizeDelta = scrollLayer.sizeDelta;
			// The layer height becomes the text's preferred height plus 200. It is then shifted
			// down by half of its growth. For example, growing from 400 to 1000 sets y to -300.
			scrollLayer.sizeDelta = new Vector2(scrollLayer.sizeDelta.x, textContents.preferredHeight + 200);
			scrollLayer.anchoredPosition = new Vector2(0,-(scrollLayer.sizeDelta.y - sentence_sizeDelta.y)/2);
			textContents.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollLayer.sizeDelta.x, textContents.preferredHeight + 200);
		}
	}

	public void Close()
	{
		if (gl.HelpNum == 0 && gl.IsAirportSubView) {
			gl.IsAirportSubView = false;
		}

		gl.PlaySound_ClosingPage();
		Destroy (this.gameObject);
	}
}
