/*
 * Shows the alliance's message board and lets board admins delete posts. Start works out admin
 * rights, sets up an empty scroll view and asks the server for the board; ResponseFromServer
 * parses the reply into post_list and refreshes the view. Rows call SelectPost, CheckPost and
 * DeletePost with their index into post_list. Deletions go through a confirmation box, are sent
 * from closeMessageYes and reach post_list only after the server confirms them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using Etc.Classes.Lang;


// AllianceBoardVC
//
public class AllianceBoardVC : NetworkObject
{
    public ScrollViewController scrollView;

    public Text textTitle;

    public Button buttonWrite;
    public Button buttonDeleteCheckedPost;

    public Toggle toggleCheckAll;

    /// <summary>
    /// True for the alliance master, or for the sub-master when bit 3 of sub_master_auth is set.
    /// </summary>
    public bool IsBoardAdmin { get; private set; }

    /// <summary>
    /// post_list index saved by DeletePost; used both to build the request and to remove the post
    /// on success.
    /// </summary>
    private int selected_post_idx;

    public List<post> post_list;


    private enum REQUEST
    {
        GET_ALLIANCE_BOARD = 0,
        DELETE_ONE_POST,
        DELETE_CHECKED_POST
    }


    /// <summary>
    /// idx is the key sent to the server when deleting, post_id is the number shown in the row, and
    /// is_checked exists only on the client.
    /// </summary>
    public class post
    {
        public long idx;
        public int post_id;
        public int user_idx;
        public long date;
        public bool is_checked;
        public string content;
        public string company_name;
    }


    // AllianceBoardVC
    //
    void Start()
    {
        post_list = new List<post>();

        Lang allianceLang = new Lang("language", "alliance_" + gl.Language);
        textTitle.text = allianceLang.getString("board");
        buttonWrite.GetComponentInChildren<Text>().text = allianceLang.getString("write");

        int allianceIndex = gl.getAllianceArrayIndex(gl.AllianceIdx);
        // Extracts bit 3: 12 (binary 1100) gives 1, 4 (binary 100) gives 0.
        int sub_master_auth = (gl.Alliance[allianceIndex].sub_master_auth >> 3) & 1;


        if (gl.Alliance[allianceIndex].master_id == gl.UserIDNum[0] || (gl.Alliance[allianceIndex].sub_master_id == gl.UserIDNum[0] && sub_master_auth == 1))
        {
            IsBoardAdmin = true;
            toggleCheckAll.isOn = false;
            toggleCheckAll.gameObject.SetActive(true);
            buttonDeleteCheckedPost.gameObject.SetActive(true);
        }
        else
        {
            IsBoardAdmin = false;
            toggleCheckAll.gameObject.SetActive(false);
            buttonDeleteCheckedPost.gameObject.SetActive(false);
        }

        Canvas canvas = transform.GetComponent<Canvas>();
        // Starts with zero items and no order; rows appear once the board reply arrives.
        scrollView.Init(canvas, this, 14, 0, null);

        requestAllianceBoard();
    }


    // updateView
    //
    void updateView()
    {
        // The delete-checked button is enabled only while at least one post is checked.
        bool is_checked_post = false;

        for (int i = 0; i < post_list.Count; ++i)
        {
            if (post_list[i].is_checked)
            {
                is_checked_post = true;
                break;
            }
        }

        if (is_checked_post)
        {
            SetGui.SetButtonEnable(buttonDeleteCheckedPost);
        }
        else
        {
            SetGui.SetButtonDisable(buttonDeleteCheckedPost);
        }
    }


    // getOrder
    //
    private int[] getOrder()
    {
        // Posts are shown in the order the server sent them.
        int[] order = new int[post_list.Count];

        for (int i = 0; i < order.Length; ++i)
        {
            order[i] = i;
        }

        return order;
    }


    // requestAllianceBoard
    //
    public void requestAllianceBoard()
    {
        string sendMsg = String.Format("{0}` {1}", gl.UserID, gl.Passwd);
        RequestToServer("alliance/get_alliance_board.php", sendMsg, (int)REQUEST.GET_ALLIANCE_BOARD, 1);
    }


    // updateBoardList
    //
    public void updateBoardList()
    {
        scrollView.SetItemOrder(getOrder());
    }


    // SelectPost
    //
    public void SelectPost(int idx)
    {
        gl.PlaySound_OpeningSubMenu();

        GameObject page = GameObject.Instantiate(Resources.Load<GameObject>("SubView/Alliance/AlliancePostVC")) as GameObject;
        AlliancePostVC aplliancePostVC = page.GetComponent<AlliancePostVC>();

        // AlliancePostVC mode 1 is the player's own post, 3 an admin opening someone else's post,
        // 2 any other reader; Write uses mode 0 with index -1.
        if (post_list[idx].user_idx == gl.UserIDNum[0])
        {
            aplliancePostVC.init(1, this, idx);
        }
        else
        {
            if (IsBoardAdmin)
            {
                aplliancePostVC.init(3, this, idx);
            }
            else
            {
                aplliancePostVC.init(2, this, idx);
            }
        }
    }


    // DeletePost
    //
    public void DeletePost(int idx)
    {
        selected_post_idx = idx;
        showMessageBox(3, 218);
    }


    // CheckPost
    //
    public void CheckPost(int idx, bool is_checked)
    {
        // Keeps toggleCheckAll in step: unchecking any post clears it, and checking the last
        // unchecked post sets it.
        post_list[idx].is_checked = is_checked;

        if (toggleCheckAll.isOn && !is_checked)
        {
            toggleCheckAll.isOn = false;
        }
        else if (!toggleCheckAll.isOn && is_checked)
        {
            bool is_all_checked = true;

            for (int i = 0; i < post_list.Count; ++i)
            {
                if (!post_list[i].is_checked)
                {
                    is_all_checked = false;
                    break;
                }
            }
            if (is_all_checked)
            {
                toggleCheckAll.isOn = true;
            }
        }
        updateView();
    }


    // CheckAll
    //
    public void CheckAll()
    {
        // Applies the check-all toggle to every post, then redraws the rows so their check boxes
        // follow.
        for (int i = 0; i < post_list.Count; ++i)
        {
            post_list[i].is_checked = toggleCheckAll.isOn;
        }
        updateView();
        scrollView.UpdateScrollView();
    }


    // DeleteCheckedPost
    //
    public void DeleteCheckedPost()
    {
        showMessageBox(3, 217);
    }


    // Write
    //
    public void Write()
    {
        gl.PlaySound_OpeningSubMenu();

        GameObject page = GameObject.Instantiate(Resources.Load<GameObject>("SubView/Alliance/AlliancePostVC")) as GameObject;
        AlliancePostVC aplliancePostVC = page.GetComponent<AlliancePostVC>();
        aplliancePostVC.init(0, this, -1);
    }

    // Close
    //
    public void Close()
    {
        gl.PlaySound_ClosingPage();
        Destroy(gameObject);
    }


    /*
     * Message Boxes.
     */

    // closeMessageYes
    //
    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);

        if (message_index == 217)
        {
            // The id list starts with 0 followed by each checked post's idx, e.g. "0,15,22" with
            // count 2 for posts 15 and 22.
            StringBuilder postList = new StringBuilder("0");
            int count = 0;
            for (int i = 0; i < post_list.Count; ++i)
            {
                if (post_list[i].is_checked)
                {
                    postList.Append(",");
                    postList.Append(post_list[i].idx);
                    count++;
                }
            }

            string sendMsg = String.Format("{0}` {1}` {2}` {3}` {4}", Global.GetRequestID(), count, postList.ToString(), gl.UserID, gl.Passwd);
            RequestToServer("alliance/delete_alliance_post.php", sendMsg, (int)REQUEST.DELETE_CHECKED_POST, 1);
        }
        else if (message_index == 218)
        {
            // A single deletion sends count 1 and the bare idx, with no leading 0.
            string sendMsg = String.Format("{0}` {1}` {2}` {3}` {4}", Global.GetRequestID(), 1, post_list[selected_post_idx].idx, gl.UserID, gl.Passwd);
            RequestToServer("alliance/delete_alliance_post.php", sendMsg, (int)REQUEST.DELETE_ONE_POST, 1);
        }
    }


    // ResponseFromServer
    //
    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.GET_ALLIANCE_BOARD)
        {
            int i = 0;
            int j;

            // The reply is split on backtick plus space and its last token is the status. The
            // first token is a count, then six tokens per post: idx, post_id, user_idx, company
            // name, content and date; two posts use 1 + 12 tokens before the status.
            string[] token = Regex.Split(content, "` ");
            if (token[token.Length - 1].Equals("get_alliance_board_ok"))
            {
                // The whole list is replaced, so every check mark is cleared on reload.
                post_list.Clear();
                int count = Int32.Parse(token[i++]);

                for (j = 0; j < count; j++)
                {
                    post temp = new post();
                    temp.idx = Int64.Parse(token[i++]);
                    temp.post_id = Int32.Parse(token[i++]);
                    temp.user_idx = Int32.Parse(token[i++]);
                    temp.company_name = token[i++];
                    temp.content = token[i++];
                    temp.date = Int64.Parse(token[i++]);
                    post_list.Add(temp);
                }

                scrollView.SetItemOrder(getOrder());
                updateView();
            }
            else
            {
                showNetworkErrorMessage(content, false);
            }
        }
        else if (request_idx == (int)REQUEST.DELETE_ONE_POST)
        {
            if (content.Equals("delete_alliance_post_ok"))
            {
                // Relies on selected_post_idx still naming the same post as when the request was
                // sent.
                post_list.RemoveAt(selected_post_idx);

                scrollView.SetItemOrder(getOrder());
                updateView();
            }
            else
            {
                showNetworkErrorMessage(content, false);
            }
        }
        else if (request_idx == (int)REQUEST.DELETE_CHECKED_POST)
        {
            if (content.Equals("delete_alliance_post_ok"))
            {
                // Walks backwards so RemoveAt does not shift posts that are still to be visited.
                for (int i = post_list.Count - 1; i >= 0; i--)
                {
                    if (post_list[i].is_checked)
                    {
                        post_list.RemoveAt(i);
                    }
                }

                scrollView.SetItemOrder(getOrder());
                updateView();
            }
            else
            {
                showNetworkErrorMessage(content, false);
            }
        }
    }
}
