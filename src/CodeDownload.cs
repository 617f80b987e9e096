/*
 * Shows a localized title and description, then requests a code from the server with the user ID
 * and password loaded from PlayerPrefs. Start sends the request, ResponseFromServer fills textCode
 * when it succeeds, and OnClose destroys the panel.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using Etc.Classes.Lang;
public class CodeDownload : NetworkObject {

    public Text textTitle;
    public Text textDescription;
    public Text textCode;

    // Use this for initialization
    void Start ()
    {
        Lang lang_mgr                       = new Lang( "language", "code_download_" + gl.Language );

        textTitle.text                      = lang_mgr.getString( "title" );
        textDescription.text                = lang_mgr.getString( "description" );
        // Cleared so no code shows before the reply arrives.
        textCode.text                       = string.Empty;
        gl.UserID                           = PlayerPrefs.GetString( "CHECK_USER_ID" );
        gl.Passwd                           = PlayerPrefs.GetString( "CHECK_USER_PW" );

        string content                      = gl.UserID + "` " + gl.Passwd;
        RequestToServer( "account/code_download.php" , content, 0, 1  );
    }

    public void OnClose()
    {
        gl.PlaySound_ClosingPage();
        Destroy( gameObject );
    }

    protected override void ResponseFromServer(string content, int request_idx)
    {
        // Reply fields are separated by a backtick and space; the last field is the status and the
        // first holds the code.
        string[] result                         = Regex.Split( content, "` " );
        if ( result[result.Length-1].Equals("code_download_ok") == true )
        {
            textCode.text                       = result[0];
        }
        else
        {
            showNetworkErrorMessage( content, false );
        }
    }
}
