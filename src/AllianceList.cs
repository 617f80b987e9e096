/*
 * Loads the alliance list from the server each time the view is enabled and fills gl.Alliance from
 * the reply. It shows the total and joinable alliance counts and passes the scroll view an order
 * for its rows. Rows call SelectAllianceUnit, which stores the alliance id and switches the
 * alliance screen to view 2. The new-alliance button opens AllianceStartVC with a back-reference
 * to this list.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class AllianceList : NetworkObject {
    
    public ScrollViewController scrollView;
    public Button buttonNewAlliance;
    public Text textAllianceText;
    public Text textTotalAllianceNumText, textJoinableAllianceNumText;
    public Text textTotalAllianceNum, textJoinableAllianceNum;
   
    /// <summary>
    /// Stays false until a list reply has been parsed, so updateView leaves the count texts blank
    /// instead of showing stale or default numbers.
    /// </summary>
    private bool alliance_list_data_exist;

    private enum REQUEST
    {
        GET_ALLIANCE_LIST
    }

    void Start() {
        alliance_list_data_exist = false;
        updateView();
        updateText();
        
        Canvas canvas = transform.root.GetComponent<Canvas>();
        // The 16 and 0 passed to Init are used as they stand.
        scrollView.Init( canvas, this, 16, 0, null );
    }

    void OnEnable() {
        updateView();
        requestAllianceList();
    }

    private void updateText() {
        Lang lang = new Lang("language", string.Format("alliance_{0}", gl.Language));

        textAllianceText.text = lang.getString("alliance");
        textTotalAllianceNumText.text = lang.getString("total_alliance_num");
        textJoinableAllianceNumText.text = lang.getString("joinable_alliance_num");
        buttonNewAlliance.GetComponentInChildren<Text>().text = lang.getString("newalliance");
    }
    
    public void updateView() {
        // The button is hidden when the user already has a nonzero alliance_id, when
        // UserHistory[0, 4, 0] exceeds 20, or when 30 or more alliances exist.
        if (gl.User.alliance_id != 0 || gl.UserHistory[0, 4, 0] > 20 || gl.AllianceNum > 29) {
            buttonNewAlliance.gameObject.SetActive(false);
        } else {
            buttonNewAlliance.gameObject.SetActive(true);
        }

        if (alliance_list_data_exist) {
            textTotalAllianceNum.text = gl.AllianceNum.ToString();

            // An alliance counts as joinable when it has fewer than 10 members. For member counts
            // 10, 4 and 9 this gives 2.
            int joinable_alliances_num = 0;
            for (int i=0;i<gl.AllianceNum;i++) {
                if (gl.Alliance[i].member_num < 10) {
                    joinable_alliances_num++;
                }
            }
            textJoinableAllianceNum.text = joinable_alliances_num.ToString();
        } else {
            textTotalAllianceNum.text = string.Empty;
            textJoinableAllianceNum.text = string.Empty;
        }
    }
    
    /// <summary>
    /// Returns the identity order 0..AllianceNum-1, so rows keep the server's order and a row's
    /// position is its index into gl.Alliance.
    /// </summary>
    private int[] getOrder() {
        int[] alliance_order = new int[gl.AllianceNum];
        for (int i = 0; i < alliance_order.Length; i++) {
            alliance_order[i] = i;
        }
        return alliance_order;
    }
    
    public void requestAllianceList() {
        string message_string = string.Format("{0}` {1}", gl.UserID, gl.Passwd);
        RequestToServer("alliance/get_alliance_list.php", message_string, (int)REQUEST.GET_ALLIANCE_LIST, 1);
    }

    public void SelectAllianceUnit(int idx) {
        gl.PlaySound_OpeningSubMenu();
        gl.AllianceIdx = gl.Alliance[idx].idx;
        g.alliance_vc.showView(2);
    }
    
    public void StartAlliance() {
        gl.PlaySound_OpeningSubMenu();
        GameObject vc_gameobject = Instantiate(Resources.Load<GameObject>("SubView/Alliance/AllianceStartVC"));
		vc_gameobject.GetComponent<AllianceStart>().allianceListVC = this;
    }

    protected override void ResponseFromServer(string content, int request_idx) {
        if (request_idx == (int)REQUEST.GET_ALLIANCE_LIST) {
            int i = 0;
            // The reply is a "` "-separated list whose last token must be "get_alliance_list_ok".
            // It starts with the alliance count, followed by 12 fields for each alliance: idx,
            // name, logo, master id, master company, member count, passengers, cargo, three
            // options and language. A count of 2 therefore yields 26 tokens.
            string[] split_data = Regex.Split(content, "` ");

            if (split_data[split_data.Length - 1].Equals("get_alliance_list_ok")) {
                gl.AllianceNum = Int32.Parse(split_data[i++]);
                for (int alliance_index = 0; alliance_index < gl.AllianceNum; alliance_index++) {
                    gl.Alliance[alliance_index].idx = Int32.Parse(split_data[i++]);
                    gl.Alliance[alliance_index].name = split_data[i++];
                    gl.Alliance[alliance_index].logo_idx = Int32.Parse(split_data[i++]);
                    gl.Alliance[alliance_index].master_id = Int32.Parse(split_data[i++]);
                    gl.Alliance[alliance_index].master_company = split_data[i++];
                    gl.Alliance[alliance_index].member_num = Int32.Parse(split_data[i++]);
                    gl.Alliance[alliance_index].passenger = Int32.Parse(split_data[i++]);
                    gl.Alliance[alliance_index].cargo_ton = Int32.Parse(split_data[i++]);
                    for (int j = 0; j < 3; j++) {
                        gl.Alliance[alliance_index].option[j] = Int32.Parse(split_data[i++]);
                    }
                    gl.Alliance[alliance_index].language = Int32.Parse(split_data[i++]);
                }
                
                // The row order is set before the flag and view update, so the counts and the rows
                // come from the same parsed data.
                scrollView.SetItemOrder(getOrder());
                alliance_list_data_exist = true;
                updateView();
            } else {
                showNetworkErrorMessage(content, false);
            }
        }
    }

}
