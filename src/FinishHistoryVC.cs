/*
 * Requests the player's finished-game history as soon as the object wakes and parses the reply
 * into finish_data records. The records go to a ScrollViewController whose FinishHistoryUnit rows
 * read back from the public FinishHistory list. The reply is a run of fields separated by a
 * backquote and a space, with the record count first and a status token last. GetOrder sorts the
 * list newest first before the scroll view is initialised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FinishHistoryVC : NetworkObject
{
    private Etc.Classes.Lang.Lang lang_mgr;
    public ScrollViewController scrollview;
    public struct finish_data
    {
        public int channel;
        public string company_name;
        public int rank;
        public long value;
        public int plane_num;
        public int route_num;
        public int point;
        public long date;
    }

    public finish_data finishData = new finish_data();
    public List<finish_data> FinishHistory = new List<finish_data>();

    private enum REQUEST
    {
        GET_FINISH_HISTORY_DATA
    }
    /// <summary>
    /// The record count read from the head of the reply.
    /// </summary>
    private int total_item_num;

    protected override void Awake()
    {
        base.Awake();
        RequestFinishListData();
    }

    private void RequestFinishListData()
    {
        // The credentials are joined with the same backquote-space separator that the reply uses.
        string inData = gl.UserID + "` " + gl.Passwd;
        // The last argument, 1, makes NetworkObject show the ConnectingVC overlay while the
        // request runs.
        RequestToServer("info/get_finish_history.php", inData, (int)REQUEST.GET_FINISH_HISTORY_DATA, 1);
    }

    public void Back()
    {
        gl.PlaySound_BackButton();
        Destroy(gameObject);
    }

    /// <summary>
    /// Sorts FinishHistory in place by date, descending, and returns the identity order 0..n-1,
    /// because the list itself has already been reordered. Example: dates 5, 9, 7 become 9, 7, 5,
    /// and the order is [0,1,2].
    /// </summary>
    private int[] GetOrder()
    {
        int[] order = new int[FinishHistory.Count];
        FinishHistory.Sort(delegate (finish_data x, finish_data y)
        {
            if (x.date > y.date) return -1;
            else if (x.date < y.date) return 1;
            else return 0;
        });

        for (int i = 0; i < order.Length; i++)
        {
            order[i] = i;
        }

        return order;
    }

    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.GET_FINISH_HISTORY_DATA)
        {
            int idx = 0; ;
            string[] content_split = Regex.Split(content, "` ");
            // Success is recognised only by the final token. Any other reply is shown as a
            // reconnect network error.
            if (string.Compare(content_split[content_split.Length - 1], "get_finish_history_ok") == 0)
            {
                // After the count, each record takes exactly eight consecutive fields. A count
                // larger than the fields present throws IndexOutOfRangeException, and a
                // non-numeric field throws FormatException.
                total_item_num = int.Parse(content_split[idx++]);
                for (int i = 0; i < total_item_num; i++)
                {
                    finish_data tmpData = new finish_data();
                    tmpData.channel = int.Parse(content_split[idx++]);
                    tmpData.company_name = content_split[idx++];
                    tmpData.rank = int.Parse(content_split[idx++]);
                    tmpData.value = long.Parse(content_split[idx++]);
                    tmpData.plane_num = int.Parse(content_split[idx++]);
                    tmpData.route_num = int.Parse(content_split[idx++]);
                    tmpData.point = int.Parse(content_split[idx++]);
                    tmpData.date = long.Parse(content_split[idx++]);
                    FinishHistory.Add(tmpData);
                }
                // GetOrder runs as an argument before Init is entered, so the rows already see the
                // sorted list.
                scrollview.Init(GetComponent<Canvas>(), this, 18, FinishHistory.Count, GetOrder());
            }
            else
            {
                showNetworkErrorMessage(content);
            }
        }
    }
}
