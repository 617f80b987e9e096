using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// News screen (SubView/NewsVC): pages through gl.News, the records of load step 5, one at a time.
/// Titles and texts come from gl.NewsTitle/NewsContent by msg_index, filled with the record's
/// three numbers and its string.
/// </summary>
public class News : BaseObject
{
	public Text textTitle;
	public Text textContent;
	public Text textPage;
	public Button buttonLeft;
	public Button buttonRight;

	private int page;

	void Start()
	{
		SceneLoader.iNewsVC = this;

		// The view opens by itself at most once a turn; the shown turn is kept in NEWS_TURN.
		PlayerPrefs.SetInt("NEWS_TURN", gl.TurnNum);

		page = 0;
		updateView();
	}

	void OnDestroy()
	{
		if (SceneLoader.iNewsVC == this)
		{
			SceneLoader.iNewsVC = null;
		}
	}

	void updateView()
	{
		if (gl.NewsNum == 0)
		{
			textTitle.text = string.Empty;
			textContent.text = string.Empty;
			textPage.text = string.Empty;
		}
		else
		{
			Global.news news = gl.News[page];
			textTitle.text = gl.NewsTitle[news.msg_index];
			textContent.text = string.Format(gl.NewsContent[news.msg_index], news.arg[0], news.arg[1], news.arg[2], news.arg_str);
			textPage.text = string.Format("{0}/{1}", page + 1, gl.NewsNum);
		}

		buttonLeft.interactable = page > 0;
		buttonRight.interactable = page < gl.NewsNum - 1;
	}

	public void Left()
	{
		gl.PlaySound_NextButton();
		page--;
		updateView();
	}

	public void Right()
	{
		gl.PlaySound_NextButton();
		page++;
		updateView();
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}
}
