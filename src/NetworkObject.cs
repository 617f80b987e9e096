/*
 * Base for screens that talk to the server. RequestToServer starts a coroutine that can show a
 * connecting overlay and posts the encoded body as a form field to Global.IP plus the script path.
 * It retries up to five times and then routes the outcome. A transport failure goes to
 * ResponseErrorFromServer, two special reply strings get built-in handling, and any other reply
 * goes to the subclass's ResponseFromServer together with the caller's request_idx.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GalroVo;
public class NetworkObject : BaseObject
{
    protected float www_timeout = 10;

    /// <summary>
    /// A connecting_vc_type of 1 or 2 picks one of two overlay prefabs. Any other value shows no
    /// overlay.
    /// </summary>
    protected void RequestToServer(string php_file, string body, int request_idx, int connecting_vc_type = 1)
    {
        StartCoroutine(Request(php_file, body, request_idx, connecting_vc_type));
    }

    protected virtual void ResponseFromServer(string content, int request_idx)
    {
    }

    /// <summary>
    /// By default the error text is shown in square brackets in a network-error message box.
    /// Subclasses may override this.
    /// </summary>
    protected virtual void ResponseErrorFromServer(string error, int request_idx)
    {
        string message_body = string.Format("[{0}]", error);
        showMessageBox(2, (int)ERROR_MESSAGE.NETWORK_ERROR, message_body, false);
    }

    /// <summary>
    /// Both branches use the reconnect error id. The delay flag only chooses the delayed message
    /// box.
    /// </summary>
    protected virtual void showNetworkErrorMessage(string error, bool delay = false)
    {
        string message_body = string.Format("[{0}]", error);
        if (delay)
        {
            showDelayMessageBox(2, (int)ERROR_MESSAGE.NETWORK_ERROR_RECONNECT, message_body, false);
        }
        else
        {
            showMessageBox(2, (int)ERROR_MESSAGE.NETWORK_ERROR_RECONNECT, message_body, false);
        }
    }

    IEnumerator Request(string php_file, string body, int request_idx, int connecting_vc_type)
    {
        GameObject connecting_vc = null;
        if (connecting_vc_type == 1) {
            connecting_vc = Instantiate(Resources.Load<GameObject>("Prefabs/Misc/ConnectingVC"));
        } else if (connecting_vc_type == 2) {
            connecting_vc = Instantiate(Resources.Load<GameObject>("Prefabs/Misc/ConnectingVC2"));
        }

        string url = Global.IP + php_file;
        var headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/x-www-form-urlencoded; charset=utf-8");
        headers.Add("User-Agent", "AirTycoonOnline3");

        // The body is passed through ElneZa.Encode and sent as the form field ato. The UTF-8 bytes
        // of that string form the POST body.
        string encoded_data = ElneZa.Encode(body);
		string data = "ato=" + encoded_data;
		WWW www = null;
        // Allows up to five attempts, with a one-second wait after each failure. With the default
        // 10 s timeout, a server that never answers costs about 5 × 11 = 55 s before the error is
        // reported.
        for (int i = 0; i < 5; i++)
        {
            float start_time = Time.time;
            bool failed = false;
            www = new WWW(url, Encoding.UTF8.GetBytes(data), headers);
            while (!failed && !www.isDone)
            {
                // Only a stalled start counts as a timeout. Once progress rises above zero, the
                // loop waits for isDone with no time limit. On timeout the request is disposed and
                // www set to null.
                if (www.progress == 0.0f && Time.time - start_time > www_timeout)
                {
                    if (www != null)
                    {
                        www.Dispose();
                        www = null;
                    }
                    failed = true;
                    break;
                }
                yield return null;
            }
            if (www == null || !string.IsNullOrEmpty(www.error))
            {
                failed = true;
            }
            if (failed)
            {
                yield return new WaitForSeconds(1.0f);
            }
            else
            {
                break;
            }
        }

        // The overlay is removed before any callback runs.
        if (connecting_vc != null) {
            Destroy(connecting_vc);
        }

        // A null www means the last attempt timed out. Otherwise the transport error text is
        // reported.
        if (www == null || !string.IsNullOrEmpty(www.error))
        {
            string error_string;
            if (www == null)
            {
                error_string = "The request timed out";
            }
            else
            {
                error_string = www.error;
            }
            ResponseErrorFromServer(error_string, request_idx);
        }
        else
        {
            string res = www.text;
            // "turn_over" shows a notice, and the subclass's ResponseFromServer is not called.
            if (res.Equals("turn_over"))
            {
                showMessageBox(1, (int)NOTICE_MESSAGE.TURN_OVER);
            }
            else if (res.Equals("userinfo_mismatch"))
            {
                // On the CompanyLogo and Title scenes the mismatch string is passed to the
                // subclass. On any other scene the player is logged out as a duplicate login and
                // no callback runs.
                string scene_name = SceneManager.GetActiveScene().name;
                if (scene_name.Equals("CompanyLogo") || scene_name.Equals("Title"))
                {
                    ResponseFromServer(res, request_idx);
                }
                else
                {
                    g.game_mgr.logOut(GameManager.LOGOUT_TYPE.DUPLICATE_LOGIN);
                }
            }
            else
            {
                ResponseFromServer(res, request_idx);
            }
        }
    }
}
