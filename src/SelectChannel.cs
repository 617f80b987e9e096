/*
 * Lists game channels ten per page and lets the user pick one to join. Start localizes the labels,
 * hides the channel buttons and requests the channel list, from a separate endpoint for developer
 * logins. ResponseFromServer stores the list in channel_info and calls updateView, which redraws
 * the current page. Clicking a channel opens a confirmation view, and OK sends the selection
 * request. After a successful selection, the channel is saved to PlayerPrefs and a message is
 * shown. Closing any message loads the RegisterCompany scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;

public class SelectChannel : NetworkObject {

    /// <summary>
    /// Passed as the request index so ResponseFromServer can tell which reply it is parsing.
    /// </summary>
    enum REQUEST
    {
        CHANNEL_INFO        =0,
        SELECT_CHANNEL      =1,
    }

    Etc.Classes.Lang.Lang lang_mgr;

    //======================================================================================
    // View Control
    //======================================================================================
    public GameObject ConfirmVC;

    //======================================================================================
    // Button, Image
    //======================================================================================
    public GameObject buttonBack;
    public Button buttonPrevious;
    public Button buttonNext;
    public Button[] buttonChannel;
    public Image[] imageStar;

    //======================================================================================
    // Text
    //======================================================================================
    public Text[] textChannel;
    public Text[] textDateText;
    public Text[] textUserNumText;
    public Text[] textDate;
    public Text[] textUserNum;

    public Text textTitle;
    public Text textConfirmText;
    public Text textSelectedChannel;
    public Text textSelectedDateText;
    public Text textSelectedUserNumText;
    public Text textSelectedDate;
    public Text textSelectedUserNum;
    public Text textConfirm;
    public Text textConfirmOk;
    public Text textConfirmCancel;

    //======================================================================================
    // Indicator
    //======================================================================================
    public GameObject[] objIndicator;
    public Image[] imageIndicator;
    public Sprite[] spriteIndicator;

    /// <summary>
    /// Capacity of channel_info; reported channels beyond this count are dropped while parsing.
    /// </summary>
    private const int MaxChannelShowNum     = 200;
    /// <summary>
    /// One channel row as parsed from the server; turn is a month count, and star_ch set to 1 marks
    /// a channel that needs at least 10 stars.
    /// </summary>
    private class channel
    {
        public int channel_idx;
        public int user_num;
        public int turn;
        public int star_ch;
    }

    /// <summary>
    /// Zero-based page; page p shows channel_info entries p*10 through p*10+9.
    /// </summary>
    int channel_page_idx    = 0;
    int total_channel       = 0;
    /// <summary>
    /// Absolute index into channel_info of the channel last clicked, used again by OnConfirmOk and
    /// the selection reply.
    /// </summary>
    int channel_idx         = -1;
    int user_star           = 0;

    channel[] channel_info;
    
    // Use this for initialization
    void Start ()
    {
        // Every slot is allocated up front so parsing can write fields without null checks.
        channel_info                    = new channel[MaxChannelShowNum];
        for ( int i = 0; i < MaxChannelShowNum; ++i )
        {
            channel_info[i]             = new channel();
        }

        lang_mgr                        = new Etc.Classes.Lang.Lang( "language", "select_channel_" + gl.Language );

        //======================================================================================
        // Text
        //======================================================================================
        textTitle.text                  = lang_mgr.getString( "select_channel" );
        textConfirm.text                = lang_mgr.getString( "confirm" );
        textConfirmOk.text              = lang_mgr.getString( "ok" );
        textConfirmCancel.text          = lang_mgr.getString( "cancel" );

        // textUserNumText is indexed with the same i, so it needs at least as many entries as
        // textDateText.
        for ( int i = 0; i < textDateText.Length; ++i )
        {
            textDateText[i].text        = lang_mgr.getString( "date" );
            textUserNumText[i].text     = lang_mgr.getString( "users" );
        }
        
        textConfirmText.text            = lang_mgr.getString( "channel" );
        textSelectedDateText.text       = lang_mgr.getString( "date" );
        textSelectedUserNumText.text    = lang_mgr.getString( "users" );
        //======================================================================================
        // Channel Button
        //======================================================================================
        for ( int i = 0; i < buttonChannel.Length; ++i )
        {
            // Hidden until the channel list arrives and updateView shows the filled slots.
            buttonChannel[i].gameObject.SetActive( false );
        }

        //======================================================================================
        // UserID, 
        //======================================================================================
        string content                  = gl.UserID + "` " + gl.Passwd;

        if ( gl.DeveloperLogin == 1 )
        {
            RequestToServer( "initial_set/channel_info_all.php" , content, (int)REQUEST.CHANNEL_INFO, 1  );
        }
        else
        {   
            RequestToServer( "initial_set/channel_info.php" , content, (int)REQUEST.CHANNEL_INFO, 1  );
        }
    }
    /// <summary>
    /// Fills the ten slots for the current page, hides slots past total_channel, and updates the
    /// paging buttons and page indicators.
    /// </summary>
    void updateView()
    {
        for ( int i = 0; i < 10; ++i )
        {
            if ( i + channel_page_idx * 10 < total_channel )
            {
                if ( channel_info[channel_page_idx * 10 + i].star_ch == 0 )
                {
                    imageStar[i].gameObject.SetActive( false );
                }
                else
                {
                    imageStar[i].gameObject.SetActive( true );
                }
                buttonChannel[i].gameObject.SetActive( true );
                textChannel[i].text     = string.Format( "Ch.{0}", channel_info[channel_page_idx * 10 + i].channel_idx );
                int date                = channel_info[channel_page_idx * 10 + i].turn;
                // turn counts months from January 1960, so turn 25 gives year 1960 + 25/12 = 1962
                // and month 25%12 + 1 = 2, shown as "1962.2".
                textDate[i].text        = string.Format( "{0:##}.{1:##}", (1960 + date / 12), (date % 12) + 1 );
                textUserNum[i].text     = channel_info[channel_page_idx * 10 + i].user_num.ToString();
            }
            else
            {
                buttonChannel[i].gameObject.SetActive( false );
            }
        }

        // Rounds up, so 23 channels give (23+9)/10 = 3 pages, and 0 channels give 0 pages.
        int channel_page                = (total_channel + 9) / 10;
        if ( channel_page_idx == 0 )
        {
            SetGui.SetButtonDisable( buttonPrevious );
        }
        else
        {
            SetGui.SetButtonEnable( buttonPrevious );
        }

        // With 3 pages, Next is disabled on page index 2 and above; with 0 pages, channel_page - 1
        // is -1, so it is disabled too.
        if ( channel_page_idx >= channel_page - 1 )
        {
            SetGui.SetButtonDisable( buttonNext );
        }
        else
        {
            SetGui.SetButtonEnable( buttonNext );
        }

        // Only the first min indicators are left as they are; the rest are hidden because there
        // are fewer pages than indicators.
        int min                         = Mathf.Min( channel_page, objIndicator.Length );
        for ( int i = min; i < objIndicator.Length; ++i )
        {
            objIndicator[i].gameObject.SetActive( false );
        }
        
        for ( int i = 0; i < imageIndicator.Length; ++i )
        {
            // The current page gets the second sprite at 10x10, and the others get the first
            // sprite at 8x8.
            if ( i == channel_page_idx )
            {
                imageIndicator[i].sprite                = spriteIndicator[1];
                imageIndicator[i].rectTransform.sizeDelta   = new Vector2( 10.0f, 10.0f );
            }
            else
            {
                imageIndicator[i].sprite                = spriteIndicator[0];
                imageIndicator[i].rectTransform.sizeDelta   = new Vector2( 8.0f, 8.0f );
            }
        }
    }

    public void OnBack()
    {
        gl.PlaySound_BackButton();
        gl.DataReInit();
        SceneManager.LoadScene( "Title" );
    }

    public void OnLeftPage()
    {
        gl.PlaySound_NextButton();
        if ( channel_page_idx > 0 )
        {
            --channel_page_idx;
            updateView();
        }
    }

    public void OnRightPage()
    {
        gl.PlaySound_NextButton();
        // Checks against total_channel / 10 rather than the page count from updateView; with 23
        // channels the index can rise only while it is at most 2.
        if ( channel_page_idx <= total_channel / 10 )
        {
            ++channel_page_idx;
            updateView();
        }
    }

    public void OnShowChannelInfo( int _channel )
    {
        gl.PlaySound_OpeningPage();
        // _channel is the slot on the page (0 to 9), turned into an absolute index; slot 3 on page
        // 2 gives 23.
        channel_idx                         = channel_page_idx * 10 + _channel;
        // Star channels need a user_star of at least 10; otherwise a message box is shown instead
        // of the confirmation.
        if ( channel_info[channel_idx].star_ch == 1 && user_star < 10 )
        {
            showMessageBox( 2, 169 );
        }
        else
        {
            ConfirmVC.SetActive( true );

            textSelectedChannel.text            = string.Format( "Ch.{0}", channel_info[channel_idx].channel_idx );
            int date                            = channel_info[channel_idx].turn;
            textSelectedDate.text               = string.Format( "{0:##}.{1:##}", (1960 + date / 12), (date % 12) + 1 );
            textSelectedUserNum.text            = channel_info[channel_idx].user_num.ToString();
        }
    }

    public void OnConfirmOk()
    {
        gl.PlaySound_ClickButton();
        // Fields are joined with the same backtick-and-space separator the server replies use, led
        // by a fresh request ID from Global.
        string content                      = string.Format( "{0}` {1}` {2}` {3}", Global.GetRequestID(), channel_info[channel_idx].channel_idx, gl.UserID, gl.Passwd );
        RequestToServer( "initial_set/select_channel_1.php", content, (int)REQUEST.SELECT_CHANNEL, 1 );
    }

    public void OnConfirmCancel()
    {
        gl.PlaySound_ClosingPage();
        ConfirmVC.SetActive( false );
    }

    /// <summary>
    /// Runs for every closed message; no message_index is checked, so closing the selection success
    /// box and the star warning both lead to RegisterCompany.
    /// </summary>
    protected override void ChangeViewByMessageClose(int message_index)
    {
        base.ChangeViewByMessageClose( message_index );
        SceneManager.LoadScene( "RegisterCompany" );
    }

    protected override void ResponseFromServer(string content, int request_idx)
    {
        if ( request_idx == (int)REQUEST.CHANNEL_INFO )
        {
            int pos         = 0;
            string[] result                     = Regex.Split( content, "` " );
            // Reply layout: channel count, then four fields per channel (index, users, turn, star
            // flag), then the user's star count, then the status.
            if ( result[result.Length - 1].Equals( "get_channel_info_ok" ) )
            {
                // total_channel is added to rather than replaced, so new rows are appended after
                // any already stored.
                int before_total_channel        = total_channel;
                int reported_channel            = int.Parse( result[pos++] );
                total_channel                   += reported_channel;
                if ( total_channel > MaxChannelShowNum )
                {
                    total_channel               = MaxChannelShowNum;
                }
                for ( int i = before_total_channel; i < total_channel; ++i )
                {
                    channel_info[i].channel_idx = int.Parse( result[pos++] );
                    channel_info[i].user_num    = int.Parse( result[pos++] );
                    channel_info[i].turn        = int.Parse( result[pos++] );
                    channel_info[i].star_ch     = int.Parse( result[pos++] );
                }

                // Skips the four fields of every channel that did not fit; with 198 stored and 5
                // reported, total is capped at 200, 2 are parsed, and (198+5-200)*4 = 12 fields
                // are skipped to reach the star count.
                pos                             += ( before_total_channel + reported_channel - total_channel ) * 4;
                user_star                       = int.Parse( result[pos++] );

                updateView();
            }
            else
            {
                showNetworkErrorMessage( content, false );
            }
        }
        else if ( request_idx == (int)REQUEST.SELECT_CHANNEL )
        {
            // This reply is compared whole, not split like the channel list.
            if ( content.Equals( "channel_sel_ok" ) == true )
            {
                ConfirmVC.SetActive( false );
                int channel_index                       = channel_info[channel_idx].channel_idx;
                // The server-side channel number is saved, not the position in channel_info.
                PlayerPrefs.SetInt( "SAVE_CH", channel_index );
                PlayerPrefs.SetInt( "CHECK_ENDING", 0 );

                showMessageBox( 1, 87, channel_index.ToString(), true );
            }
            else
            {
                showNetworkErrorMessage( content, false );
            }
        }
    }
}
