/*
 * Shows the details of the alliance whose id is in gl.AllianceIdx and lets the player join it for
 * a fixed credit cost. Start fills the texts and resolves that id to a slot in gl.Alliance, and
 * Join and ResponseFromServer reuse that slot. Join runs its checks and opens a message box.
 * Confirming message 133 sends the join request. A "join_alliance_ok" reply updates the local
 * alliance, credit and user data and asks the member list to reload. Closing message 134 refreshes
 * that list and destroys this view. allianceMemberList must be assigned before a reply or that
 * close arrives, because both dereference it.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class AllianceJoin : NetworkObject {

    public Text textTitle, textAllianceInfo;
    public Text textAllianceName, textMasterCompanyName, textLanguage, textAllowSameRoute, textCostText, textCredit, textBenefitText, textBenefit;
    public Image imageLogo;
    public Image imageAllowSameRouteCheck;
    
    public Button buttonJoin;
    
    public Sprite[] spriteCheck;

    private AllianceMemberList alliance_member_list;
    /// <summary>
    /// Set once in updateView from Start and read by Join and ResponseFromServer; -1 means
    /// gl.AllianceIdx matched no loaded alliance.
    /// </summary>
    private int alliance_array_idx;
    /// <summary>
    /// Shown as the cost label, checked in Join and deducted locally only after the server confirms
    /// the join.
    /// </summary>
    private const int JOIN_CREDIT = 20;

    public AllianceMemberList allianceMemberList {
        get {
            return alliance_member_list;
        } set {
            alliance_member_list = value;
        }
    }

    private enum REQUEST
    {
        JOIN_ALLIANCE
    }
    
    void Start() {
        updateText();
        updateView();
    }

    private void updateText() {
        Lang lang = new Lang("language", "alliance_" + gl.Language);

        textTitle.text = lang.getString("alliance_join");
        textAllianceInfo.text = lang.getString("alliance_info");
        textAllowSameRoute.text = lang.getString("allowtoopen");
        textCostText.text = lang.getString("cost");
        textCredit.text = JOIN_CREDIT.ToString() + " C";
        textBenefitText.text = lang.getString("alliance_benefit");
        textBenefit.text = lang.getString("benefit");
        buttonJoin.GetComponentInChildren<Text>().text = lang.getString("join");
    }

    private void updateView() {
        // When the lookup fails, only the name and master texts are cleared; the logo, language
        // and check image keep their prefab values.
        alliance_array_idx = gl.getAllianceArrayIndex(gl.AllianceIdx);
        if (alliance_array_idx != -1) {
            int logo_idx = gl.Alliance[alliance_array_idx].logo_idx;
            imageLogo.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_alliance_" + logo_idx);

            textAllianceName.text = gl.Alliance[alliance_array_idx].name;
            textMasterCompanyName.text = gl.Alliance[alliance_array_idx].master_company;
            textLanguage.text = gl.LanguageText[gl.Alliance[alliance_array_idx].language];

            // A value of 1 in option[0] hides the check mark. Any other value shows
            // spriteCheck[1], resized to 32x32 and raised by 4 units.
            if (gl.Alliance[alliance_array_idx].option[0] == 1) {
                imageAllowSameRouteCheck.enabled = false;
            } else {
                imageAllowSameRouteCheck.enabled = true;
                imageAllowSameRouteCheck.sprite = spriteCheck[1];
                imageAllowSameRouteCheck.rectTransform.sizeDelta = new Vector2(32, 32);
                imageAllowSameRouteCheck.rectTransform.anchoredPosition = new Vector2(0, 4);
            }
        } else {
            textAllianceName.text = string.Empty;
            textMasterCompanyName.text = string.Empty;
        }
    }

    public void Join() {
        // Without a resolved slot there is no alliance to join, so the button does nothing.
        if (alliance_array_idx == -1)
            return;

        // Credit is checked before the member limit, so a player with 15 credits always sees
        // message 58, whatever the member count. Only the third case opens message 133, which
        // starts the request.
        if (gl.Credit < JOIN_CREDIT) {
            showDelayMessageBox(3, 58, null, false);
        } else if (gl.AllianceMemberNum >= 10) {
            showMessageBox(2, 153);
        } else {
            showDelayMessageBox(3, 133, null, false);
        }
    }
    
    public void Close() {
        gl.PlaySound_ClosingPage();
        Destroy(gameObject);
    }

    protected override void closeMessageYes(int message_index) {
        base.closeMessageYes(message_index);

        if (message_index == 58) {
            LoadInAppVC();
        }else if (message_index == 133) {
            // Fields are joined with "` ": the alliance id, a literal 1, the user id and the
            // password. Request index 0 equals REQUEST.JOIN_ALLIANCE, so the reply is handled
            // below.
            string message_string = gl.AllianceIdx + "` 1` " + gl.UserID + "` " + gl.Passwd;
            RequestToServer("alliance/join_alliance.php", message_string, 0, 1);
        }
    }

    protected override void ChangeViewByMessageClose(int message_index) {
        base.ChangeViewByMessageClose(message_index);

        if (message_index == 134) {
            alliance_member_list.updateView();
            Destroy(gameObject);
        }
    }

    protected override void ResponseFromServer(string content, int request_idx) {
        if (request_idx == (int)REQUEST.JOIN_ALLIANCE) {
            if (content.Equals("join_alliance_ok")) {
                showDelayMessageBox(1, 134, null, true);
                // Stores the negated alliance id on the user; for an id of 7 this becomes -7.
                gl.User.alliance_id = -gl.AllianceIdx;
                // Local counters change only after the ok reply, so a failed request leaves the
                // member count and credit as they were.
                gl.Alliance[alliance_array_idx].member_num++;
                gl.Credit -= JOIN_CREDIT;
                alliance_member_list.requestAllianceMmemberList();
                g.alliance_vc.updateView();
                UpdateMoneyView();
            } else {
                showNetworkErrorMessage(content, false);
            }
        }
    }

}
