/*
 * Shows a ranking screen with three tabs: Score, market share and total assets. It shows the
 * player's own rank and how it changed, and a scrolling list of ranked users. Each row can open
 * that user's company, send a message, or open a rank graph. Awake registers the view in
 * g.rank_vc, builds sortArray for the current tab and fills the scroll view. SortUnit does the
 * same again when the tab changes. sortArray maps a list row to an index into gl.UserRank, and all
 * three row actions use it. Another user's graph data is fetched from the server and parsed in
 * ResponseFromServer.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using Etc.Classes.Lang;

public class Rank : NetworkObject
{
	/// <summary>
	/// Request ids given to RequestToServer and matched again in ResponseFromServer.
	/// </summary>
	private enum REQUEST
	{
		GET_OTHER_RANK_HISTORY
	}

	public Text textTitle;
	public Text textChannelText;
	public Text textChannel;
	public Text textRemainingTurnText;
	public Text textRemainingTurn;
	public Button buttonFinishHistory;

	public Text textMyRankText;
	public Text textMyRank;
	public Text textMyRankUpDown;
	public Text textMyRankVariation;
	public Text textStarText;
	public Button[] buttonSorts = new Button[3];
	
	public ScrollViewController scrollView;
	
	public Sprite[] spriteRanker = new Sprite[3];
	public Sprite spriteGreen;
	public Sprite spriteGray;

	public Sprite[] spriteSortType = new Sprite[3];
	public Image imageSortType;
	
	[HideInInspector]
	public int rank_category;
	
	[HideInInspector]
	public int[,] pre_rank = new int[3,100];
	
	[HideInInspector]
	public int[] sortArray = new int[100];
	
	[HideInInspector]
	public int[] selectedUserRankGraph = new int[60];
	
	/// <summary>
	/// The row last chosen by a row action. ResponseFromServer reads it again to set the first
	/// Score graph value.
	/// </summary>
	private int selected_unit_idx;

	protected override void Awake()
	{
		base.Awake();
		
		g.rank_vc = this;
		updateUserRank();
		updateView();
		// The scroll view gets an identity order because sortArray already turns rows into users.
		scrollView.Init(GetComponent<Canvas>(), this, 18, gl.RankUserNum[rank_category], GetOrder());
	}

    private void OnEnable()
    {
        // Registers this view with the main view by instance id while it is enabled. OnDisable
        // removes the same id.
        g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), 1);
    }

    private void OnDisable()
    {
        g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
    }

    /// <summary>
    /// Returns 0 to n-1 for the current tab's user count. For example, three users give [0,1,2].
    /// </summary>
    private int[] GetOrder()
    {
        int[] order = new int[gl.RankUserNum[rank_category]];
        for (int i = 0; i < gl.RankUserNum[rank_category]; i++)
        {
            order[i] = i;
        }

        return order;
    }

    private IEnumerator Init()
	{
		yield return new WaitForSeconds(0.01f);
		
		if (gl.MusicOn == 1)
		{
			AudioSource aud = GetComponent<AudioSource>();
			aud.volume = gl.MusicVolume;
			aud.loop = true;
			aud.Play();
		
			gl.rankvc_opened = true;
		}
	}

	/// <summary>
	/// Score ranks users by counting pairwise results. In each pair (i, j) with i&lt;j, the user
	/// with the smaller value gets one more. Ties count against j, so the earlier user stays ahead.
	/// For example, values [5,9,7] give positions [2,0,1], and the rows show users 1, 2, 0. Market
	/// share and total assets keep the server's order.
	/// </summary>
	private void updateUserRank()
	{
		int mypoint_idx = -1;
		int[] my_rank_value = new int[100];
		
		if (rank_category == 0)
		{
			// Score
			for (int i=0; i< gl.RankUserNum[rank_category];i++)
			{
				my_rank_value[i] = 0;
				if (gl.UserRank[rank_category,i].idx == gl.UserIDNum[0])
				{
					mypoint_idx = i;
					break;
				}
			}
			
			for (int i=0; i< gl.RankUserNum[rank_category]-1; i++)
			{
				for (int j=i+1; j<gl.RankUserNum[rank_category]; j++)
				{
					if (gl.UserRank[rank_category,i].value < gl.UserRank[rank_category,j].value)
					{
						my_rank_value[i]++;
					}
					else
					{
						my_rank_value[j]++;
					}
				}
			}
		}
		else if (rank_category == 1 || rank_category == 2)
		{
			// Market share, Total assets
			for (int i=0; i< gl.RankUserNum[rank_category]; i++)
			{
				my_rank_value[i] = i;
			}
		}
		
		// Turns positions into row lookups, sortArray[position] = user. For example, positions
		// [2,0,1] give sortArray [1,2,0].
		for (int i=0; i<gl.RankUserNum[rank_category]; i++)
		{
			sortArray[my_rank_value[i]] = i;
		}
	}

	private void updateText()
	{
		if (gl == null)
		{
			return;
		}
		Lang	cur_lang = new Lang("language", "rank_" + gl.Language);

		textTitle.text = cur_lang.getString("title");
		textMyRankText.text = cur_lang.getString("my_rank");
		textChannel.text = cur_lang.getString("channel") + gl.ChannelNum.ToString();
		// Remaining turns are EndTurnNum minus TurnNum. For example, 200 and 150 show 50.
		textRemainingTurn.text = cur_lang.getString("remaining_turn") + (gl.EndTurnNum - gl.TurnNum).ToString();
		textStarText.text = cur_lang.getString("startext");
		cur_lang = null;
	}

	private void updateView()
	{
		for (int i=0; i<3; i++)
		{
			buttonSorts[i].GetComponent<LeftSideButton>().deselect();
		}
		buttonSorts[rank_category].GetComponent<LeftSideButton>().select();
		updateText();
		
		// UserHistory[0, 4+tab, 0] is the rank shown. A value above _RE_RANK_OVER_NUM shows "-"
		// and no change.
		if (gl.UserHistory[0, 4+rank_category, 0] > CommonConst._RE_RANK_OVER_NUM)
		{
			textMyRank.text = "-";
			textMyRankUpDown.color = ImageColor._Gray;
			textMyRankUpDown.text = string.Empty;
			textMyRankVariation.text = string.Empty;
		}
		else
		{
			textMyRank.text = gl.UserHistory[0, 4+rank_category, 0].ToString();
			
			// Index 1 minus index 0 is positive when the rank number fell. For example, 12 to 9
			// gives 3 and a green up arrow.
			int rank_variation = gl.UserHistory[0, 4+rank_category, 1] - gl.UserHistory[0, 4+rank_category, 0];
			// A difference above 30000 shows "New" with no arrow. A difference of 0 shows a gray
			// "-".
			if (rank_variation == 0 || rank_variation > 30000)
			{
				textMyRankUpDown.text = string.Empty;
			}
			else if (rank_variation > 0)
			{
				textMyRankUpDown.text = "▲";
				textMyRankUpDown.color = ImageColor._Green;
				textMyRankVariation.color = ImageColor._Green;
			}
			else if (rank_variation < 0)
			{
				textMyRankUpDown.text = "▼";
				textMyRankUpDown.color = ImageColor._Red;
				textMyRankVariation.color = ImageColor._Red;
			}
			
			if (rank_variation == 0)
			{
				textMyRankVariation.text = "-";
				textMyRankUpDown.color = ImageColor._Gray;
			}
			else if (rank_variation > 30000)
			{
				textMyRankVariation.text = "New";
			}
			else if (rank_variation < 30000)
			{
				// The size of the change is shown without its sign. For example, -4 shows 4 in red
				// next to a down arrow.
				textMyRankVariation.text = Mathf.Abs(rank_variation).ToString();
			}
		}
	}

	/// <summary>
	/// The order of calls matters here. sortArray and the labels must be rebuilt for the new tab
	/// before GetOrder reads that tab's user count.
	/// </summary>
	public void SortUnit(int tab)
	{
		gl.PlaySound_SortingButton();
		rank_category = tab;
        imageSortType.sprite = spriteSortType[rank_category];
        updateUserRank();
		updateView();
		scrollView.SetItemOrder(GetOrder());
	}

	/// <summary>
	/// The chosen user's company opens only from turn 120 on, and before that a message box is
	/// shown instead. It sets CompanyName[1] and clears is_mna_user before asking the main view for
	/// data, then closes the ranking.
	/// </summary>
	public void SelectView(int idx)
	{
		selected_unit_idx = idx;
		int main_idx = sortArray[selected_unit_idx];
		
		if (main_idx >= 0)
		{
			if (gl.TurnNum < 120)
			{
				showMessageBox(2, 228);
			}
			else
			{
				gl.PlaySound_ClickButton();
				gl.CompanyName[1] = gl.UserRank[rank_category, main_idx].company_name;
				gl.OtherUser.is_mna_user = false;
				g.game_main_vc.requestOtherCompanyData();
				
				CloseRank();
			}
		}
	}

	/// <summary>
	/// Opens a send-message view and passes the recipient's nickname and "0" to SetMessageInfo.
	/// </summary>
	public void SelectMail(int idx)
	{
		gl.PlaySound_ClickButton();
		selected_unit_idx = idx;
		int main_idx = sortArray[selected_unit_idx];
		
		if (main_idx >= 0)
		{
			string to_nick_name = gl.UserRank[rank_category, main_idx].nick_name;
			GameObject send_message_vc_prefab = Instantiate(Resources.Load<GameObject>("SubView/Message/SendMessageVC"));
			
			string[] data = new string[2];
			data[0] = to_nick_name;
			data[1] = "0";
			send_message_vc_prefab.SendMessage("SetMessageInfo", data);
		}
	}

	/// <summary>
	/// The player's own row opens the graph at once with GraphIndex 5. For the Score tab, it first
	/// writes the row's rank (row + 1) into the history. Any other user's history is requested from
	/// the server, and the graph opens when the reply comes.
	/// </summary>
	public void SelectUserRankGraph(int idx)
	{
		selected_unit_idx = idx;
		int main_idx = sortArray[selected_unit_idx];
		
		if (main_idx >= 0)
		{
			gl.PlaySound_OpeningPage();
			if (gl.UserRank[rank_category, main_idx].idx == gl.UserIDNum[0])
			{
				if (rank_category == 0)
				{
					// Score
					gl.UserHistory[0, 4, 0] = selected_unit_idx + 1;
				}
				gl.GraphIndex = 5;
				Instantiate(Resources.Load<GameObject>("SubView/RankGraphVC"));
			}
			else
			{
				// The fields are separated by a backtick and a space: nickname, tab, user id,
				// password.
				string content = string.Format("{0}` {1}` {2}` {3}", gl.UserRank[rank_category, main_idx].nick_name, rank_category, gl.UserID, gl.Passwd);
				RequestToServer("info/get_other_rank_history.php", content, (int)REQUEST.GET_OTHER_RANK_HISTORY, (int)NETWORK_METHOD.POST);
			}
		}
	}

	/// <summary>
	/// Clears the global references to this view before destroying it.
	/// </summary>
	public void CloseRank()
	{
		g.rank_vc = null;
		gl.rankvc_opened = false;
		gl.PlaySound_ClosingPage();
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Splits the reply on "` ". The last field must be the ok token, and the first 60 fields are
	/// read as integers. For Score, the first value is replaced by the row's rank, so row 4 gives
	/// 5. GraphIndex 6 is then set and the graph view opens.
	/// </summary>
	protected override void ResponseFromServer(string content, int request_idx)
	{
		if (request_idx == (int)REQUEST.GET_OTHER_RANK_HISTORY)
		{
			int idx = 0;
			string[] data = Regex.Split(content, "` ");
			
			if (data[data.Length-1].Equals("get_other_rank_history_ok"))
			{
				for (int i=0; i<60; i++)
				{
					selectedUserRankGraph[i] = int.Parse(data[idx++]);
				}
				if (rank_category == 0)
				{
					// Score
					selectedUserRankGraph[0] = selected_unit_idx + 1;
				}
				gl.GraphIndex = 6;
				Instantiate(Resources.Load<GameObject>("SubView/RankGraphVC"));
			}
			else
			{
				showNetworkErrorMessage(content, false);
			}
		}
	}

	public void OnFinishHisotry()
	{
		Instantiate(Resources.Load<GameObject>("SubView/FinishHistoryVC"));
	}

}
