/*
 * Shows the star ranking list together with the player's own line. Start fills the fixed labels
 * from the language resource for the current language. ResponseFromServer parses a GET_STAR_RANK
 * reply into hall_of_fame_unit entries and works out the player's rank. It then fills the player's
 * fields through updateView and initialises the scroll view, whose HallOfFameUnit rows read
 * hall_of_fame_list. Reply fields are split on backquote-space, with the count first and a status
 * token last.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HallOfFameVC : NetworkObject
{
    /// <summary>
    /// Each successful reply appends entries to this list. Nothing here clears it.
    /// </summary>
    public List<hall_of_fame_unit> hall_of_fame_list;
    public Text textTitle;
    public Text textUserRankText;
    public Text textUserFinishNumText;
    public Text textUserStarText;
    public Text textUserLatelyFinishDateText;

    public Text textUserRank;
    public Text textUserFinishNum;
    public Text textUserStar;
    public Text textUserLatelyFinishDate;

    public ScrollViewController scrollView;
    Etc.Classes.Lang.Lang lang;

    int user_star;
    int user_finish_num;
    int user_finish_date;
    int user_star_rank;

    public class hall_of_fame_unit
    {
        public string nickname;
        public int finish_num;
        public int star;
        public int date;
    }

    enum REQUEST
    {
        GET_STAR_RANK
    }
    REQUEST request_idx;
    // Use this for initialization
    void Start()
    {
        // Labels come from the element named hall_of_fame_ followed by the language value. A key
        // missing from that element gives an empty string.
        lang = new Etc.Classes.Lang.Lang("language", "hall_of_fame_" + gl.Language.ToString());
        textTitle.text = lang.getString("hall_of_fame");

        textUserRankText.text = lang.getString("rank");
        textUserFinishNumText.text = lang.getString("finish_num");
        textUserStarText.text = lang.getString("star");
        textUserLatelyFinishDateText.text = lang.getString("last_date");
    }

    /// <summary>
    /// Identity order: the list stays in the order the server sent, so row i shows entry i.
    /// </summary>
    int[] GetOrder()
    {
        int[] order = new int[hall_of_fame_list.Count];
        for (int i = 0; i < order.Length; i++)
        {
            order[i] = i;
        }
        return order;
    }

    void updateView()
    {
        // The rank shows "-" while the player has no stars. The last date shows "-" when it is
        // zero or negative.
        if (user_star > 0)
        {
            textUserRank.text = user_star_rank.ToString();
        }
        else
        {
            textUserRank.text = "-";
        }
        textUserFinishNum.text = user_finish_num.ToString();
        textUserStar.text = user_star.ToString();
        if (user_finish_date > 0)
        {
            // Same packed-date split as the rows: 12345678 becomes 1234.56.78.
            int y = user_finish_date / 10000;
            int m = (user_finish_date / 100) % 100;
            int d = user_finish_date % 100;
            textUserLatelyFinishDate.text = string.Format("{0}.{1}.{2}", y, m, d);
        }
        else
        {
            textUserLatelyFinishDate.text = "-";
        }
    }

    public void OnTouchClose()
    {
        SceneLoader.gl.PlaySound_ClosingPage();

        Destroy(gameObject);
    }

    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.GET_STAR_RANK)
        {
            int idx = 0;

            string[] content_split = Regex.Split(content, "` ");
            string return_flag = content_split[content_split.Length - 1];
            if (return_flag.Equals("get_star_rank_ok"))
            {
                // Each entry takes four fields in the order nickname, star, finish count, date.
                // Note that star comes before finish count here.
                int count = int.Parse(content_split[idx++]);
                int rank_find = 0;
                for (int i = 0; i < count; i++)
                {
                    hall_of_fame_unit unit = new hall_of_fame_unit();
                    unit.nickname = content_split[idx++];
                    unit.star = int.Parse(content_split[idx++]);
                    unit.finish_num = int.Parse(content_split[idx++]);
                    unit.date = int.Parse(content_split[idx++]);
                    hall_of_fame_list.Add(unit);

                    // If the player's nickname is in the list, the rank is its 1-based position.
                    // If the nickname appears more than once, the last match wins.
                    if (gl.Nickname.Equals(unit.nickname))
                    {
                        rank_find = i + 1;
                    }
                }
                // Three player fields follow the entries: stars, finish count and last finish
                // date.
                user_star = int.Parse(content_split[idx++]);
                user_finish_num = int.Parse(content_split[idx++]);
                user_finish_date = int.Parse(content_split[idx++]);

                if (rank_find > 0)
                {
                    user_star_rank = rank_find;

                }
                else
                {
                    // A fifth player field is read only when the nickname was not found. Its value
                    // plus one becomes the rank, so 57 gives 58.
                    user_star_rank = int.Parse(content_split[idx++]) + 1;
                }

                updateView();
                // UpdateScrollView is called after Init so that the rows are drawn from the newly
                // filled list.
                scrollView.Init(gameObject.GetComponent<Canvas>(), this, 12, hall_of_fame_list.Count, GetOrder());
                scrollView.UpdateScrollView();
            }

            else
            {
                showNetworkErrorMessage(content);
            }
        }
    }
}
