/*
 * Runs a panel where the player picks how many slots to request at the selected airport, sends
 * that request to the server, and applies the reply to the shared game state in gl. The panel's
 * count is setNum. Start and updateTotalView call viewDidLoad, which loads owned and pending
 * counts from gl.UserAirport, and then updateView, which redraws the labels and button states. The
 * minus, plus and max handlers change setNum and call updateView again. RequestSlot,
 * UrgentRequestSlot and closeMessageYes build the calls to the server. ResponseFromServer writes
 * the new counts and timer entries back into gl, refreshes the other open views and closes the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;
using Etc.Classes.Date;
using System.Text.RegularExpressions;

public class SlotManager : NetworkObject {

	private AirportUIManager _AirportUIManager;
	public Text textTitle;
    public Text textRequestSlotText;
    public Text textRequestSlotNum;
    public Button buttonMinus;
    public Button buttonPlus;
    public Button buttonMax;
    public Button buttonClose;
    public Button buttonCloseFrame;
    public Image imageMessage;
    public Text textMessage;
    public GameObject imageRequestSubFrame;
	public Toggle[] toggleRequestSub = new Toggle[3];
	public Text textAirportSlotsText;
    public Text textAirportSlots;
    public Text textTotalSlotsText;
    public Text textTotalSlots;
    public Text textMonthlyCostText;
    public Text textMonthlyCost;
    public Button buttonRequest;
	public Button buttonUrgentRequest;

	/// <summary>
	/// RequestSlot refuses once owned slots reach (int)(total_slot * 0.75); for example, a total of
	/// 100 gives a limit of 75.
	/// </summary>
	private const float maxOwnedPerInAirport = 0.75f;
    private int ownedSlot;
    /// <summary>
    /// Number of slots being requested. A nonzero value loaded from request_slot means a request is
    /// pending, and the panel then works in cancel mode.
    /// </summary>
    private int setNum;
    /// <summary>
    /// Set to 0 for a normal request and 1 for an express request. Both use the REQUEST_SLOT index,
    /// so ResponseFromServer reads this field to pick its branch.
    /// </summary>
    private int slot_request_type;
    /// <summary>
    /// Upper bound on setNum + owned_slot - used_slot, which is the number of unused slots the
    /// player would hold.
    /// </summary>
    private const int marginSlot = 50;
	private const int maxRequestSlot = 25;

    /// <summary>
    /// The values are passed to RequestToServer as the request index and matched again in
    /// ResponseFromServer.
    /// </summary>
    enum REQUEST {
        REQUEST_SLOT,
        REQUEST_CANCEL_SLOT,
    }

	/// <summary>
	/// Panel copy of gl.CheckSlotRequestSub, which updateSubRequest flips.
	/// </summary>
	bool[] checkRequestSub = new bool[3];
	
	void Start () {

		// The manager is looked up only in airport view, and every later call to it checks the
		// same flag.
		if (gl.IsAirportView)
			_AirportUIManager = GameObject.FindWithTag ("UICanvas").GetComponent<AirportUIManager> ();

		viewDidLoad ();

		// Runs after viewDidLoad, so in the tutorial the value 25 replaces the loaded count, and
		// the first two sub-options are ticked before they are copied below.
		if (gl.TutorialOn) {
			setNum = maxRequestSlot;
			gl.CheckSlotRequestSub [0] = true;
			gl.CheckSlotRequestSub [1] = true;
		}

		updateView ();
		updateText ();

		for(int i =0; i < 3; ++i)
		{
			checkRequestSub[i] = gl.CheckSlotRequestSub[i];
		}

		// The sub-option frame appears only when the player has no owned slots, counters, offices
		// or warehouses here and no request is pending.
		if (gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot <= 0 && gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter <= 0 && gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office <= 0 && gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse <= 0) {
			
			if(gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].request_slot != 0)
			{
				imageRequestSubFrame.SetActive(false);
				
			}
			else imageRequestSubFrame.SetActive(true);

			for(int i =0; i < 3; ++i)
			{
				toggleRequestSub[i].isOn = checkRequestSub[i];
			}
		
		} else {
			imageRequestSubFrame.SetActive(false);
		}


	}

    public void OnMinus() {

        // Allows a step down while setNum + owned - used > 0. When owned exceeds used, setNum can
        // go negative, which asks to give slots back: with owned 10 and used 5, setNum can go down
        // to -5.
        if (setNum + gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot > 0) {

            gl.PlaySound_PlusMinus();
            setNum--;
			updateView ();
        }
    }

    public void OnPlus() {

        // Three caps apply: free airport slots, maxRequestSlot and marginSlot. For example, with
        // total 200 and used 190, setNum stops at 10.
        if (setNum < gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot - gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot
			&& setNum < maxRequestSlot
            && setNum + gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot < marginSlot) {

			gl.PlaySound_PlusMinus();
            setNum++;
			updateView ();
        }
    }

	/// <summary>
	/// Public entry point that reloads from gl before redrawing, for callers outside this panel.
	/// </summary>
	public void updateTotalView() {

		viewDidLoad ();
		updateView ();
	}

	private void viewDidLoad() {

        ownedSlot = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot;
        setNum = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].request_slot;
		Debug.Log ("Set Num : " + setNum);
		Lang lang = new Lang("language","requestslot_" + gl.Language.ToString());

        // In cancel mode the request button becomes the cancel button and the stepper is hidden,
        // so the pending count cannot be changed.
        if (setNum != 0) {

            gl.CheckRequestSlot = true;
            buttonRequest.transform.Find("Text").GetComponent<Text>().text = lang.getString("cancel");
			buttonMinus.gameObject.SetActive(false);
			buttonPlus.gameObject.SetActive(false);
			buttonMax.gameObject.SetActive(false);

        } else {

            gl.CheckRequestSlot = false;
            buttonRequest.transform.Find("Text").GetComponent<Text>().text = lang.getString("request");
			buttonMinus.gameObject.SetActive(true);
			buttonPlus.gameObject.SetActive(true);
			buttonMax.gameObject.SetActive(true);
			// setNum is 0 on this path, so the request stays disabled until updateView sees a
			// nonzero count.
			SetGui.SetButtonDisable(buttonRequest);
			
			// With setNum at 0 this tests used >= owned. Only the first matching branch disables
			// its buttons.
			if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot >= setNum) {

				SetGui.SetButtonDisable(buttonMinus);

			} else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot - gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot <= setNum) {
				SetGui.SetButtonDisable(buttonPlus);
				SetGui.SetButtonDisable(buttonMax);
			}
        }

		// The urgent button exists only outside cancel mode.
		if (!gl.CheckRequestSlot) {

			buttonUrgentRequest.gameObject.SetActive (true);

		} else {

			buttonUrgentRequest.gameObject.SetActive (false);
		}
	}

	private void updateView() {

        int remain_slot = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot - gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot;
		if (remain_slot < 0)
			remain_slot = 0;
        textRequestSlotNum.text = setNum.ToString();

        // Shows the warning once this request would take every remaining airport slot, or when the
        // airport is already full.
        if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot - gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot - setNum <= 0) {
            imageMessage.gameObject.SetActive(true);
        } else {
            imageMessage.gameObject.SetActive(false);
        }

		textAirportSlots.text = string.Format ("{0} / {1}", gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot, gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot);

		textTotalSlots.text = string.Format("{0} / {1}", gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot, ownedSlot + setNum);

		// 월유지비
        textMonthlyCost.text = Currency.currency((ownedSlot + setNum) * gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_cost);

        // Zero requests nothing. A negative count is a release, which only the normal request can
        // send, so the urgent button is disabled for it.
        if (setNum == 0) {

			SetGui.SetButtonDisable(buttonRequest);
			SetGui.SetButtonDisable(buttonUrgentRequest);

        } else if (setNum < 0) {

            SetGui.SetButtonEnable(buttonRequest);
			SetGui.SetButtonDisable(buttonUrgentRequest);

		} else {

			// A Platinum player outside the tutorial with nothing pending is left with only the
			// urgent button, which for Platinum sends the express request without a price prompt.
			if (gl.UserVIP == Global.VIP.Platinum && !gl.TutorialOn && gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].request_slot == 0) {
				SetGui.SetButtonDisable (buttonRequest);
			} else {
				SetGui.SetButtonEnable (buttonRequest);
			}
            SetGui.SetButtonEnable(buttonUrgentRequest);
        }

        // Mirrors the caps in OnPlus. Plus and max are disabled as soon as any cap is reached.
        if (setNum == maxRequestSlot
		    || setNum == gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot - gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot
                   || setNum + gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot >= marginSlot) {

			SetGui.SetButtonDisable(buttonPlus);
			SetGui.SetButtonDisable(buttonMax);

		} else {

			SetGui.SetButtonEnable (buttonPlus);
			SetGui.SetButtonEnable (buttonMax);
		
		}

		// Matches the OnMinus bound, which stops when setNum + owned - used reaches 0.
		if (setNum + gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot - gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot == 0) {

			SetGui.SetButtonDisable (buttonMinus);

		} else {

			SetGui.SetButtonEnable (buttonMinus);

		}

		// At tutorial step 19 every control except the request button is locked, so the player can
		// only send the request.
		if (gl.TutorialOn && gl.TutorialIdx == 19) {
			
			SetGui.SetButtonDisable (buttonMax);
			SetGui.SetButtonDisable (buttonUrgentRequest);

			SetGui.SetButtonDisable (buttonMax);
			SetGui.SetButtonDisable (buttonMinus);
			SetGui.SetButtonDisable (buttonPlus);
			SetGui.SetButtonDisable (buttonClose);

			for (int i = 0; i < 3; ++i)
				toggleRequestSub [i].enabled = false;

			buttonCloseFrame.interactable = false;
		}
	}

	/// <summary>
	/// button is the sub-option index 0 to 2. Each choice is also saved to PlayerPrefs as 1 or 0
	/// under its own key, and any index other than 0 or 1 is stored under the cargo key.
	/// </summary>
	public void updateSubRequest(int button) {

		checkRequestSub [button] = !checkRequestSub [button];
		gl.CheckSlotRequestSub [button] = checkRequestSub [button];

		if (button == 0) {

			if (gl.CheckSlotRequestSub [button])
				PlayerPrefs.SetInt ("SLOT_SUB_COUNTER", 1);
			else
				PlayerPrefs.SetInt ("SLOT_SUB_COUNTER", 0);

		} else if (button == 1) {

			if (gl.CheckSlotRequestSub [button])
				PlayerPrefs.SetInt ("SLOT_SUB_OFFICE", 1);
			else
				PlayerPrefs.SetInt ("SLOT_SUB_OFFICE", 0);

		} else {

			if (gl.CheckSlotRequestSub [button])
				PlayerPrefs.SetInt ("SLOT_SUB_CARGO", 1);
			else
				PlayerPrefs.SetInt ("SLOT_SUB_CARGO", 0);

		}
	}

    public void updateText() {

        // Returns before any label is touched when gl is not set.
        if (gl == null)
            return;

        Lang lang = new Lang("language","requestslot_" + gl.Language.ToString());

        textTitle.text = lang.getString("title");
        textRequestSlotText.text = lang.getString("requestslottext");
        textMessage.text = lang.getString("message");
        textAirportSlotsText.text = lang.getString("airport_slot");
        textTotalSlotsText.text = lang.getString("totalslot");
        textMonthlyCostText.text = lang.getString("totalcost");
		buttonUrgentRequest.transform.Find ("Text").GetComponent<Text> ().text = lang.getString ("urgentrequest");
    }

	public void MaxSlot() {

		int available = 0;

		// Counts i upward while i stays under both the free airport slots and the margin cap,
		// which gives the largest count OnPlus would allow. For example, with 10 free slots, owned
		// 0 and used 0, i runs 0 to 9 and setNum becomes 10. If the first pass breaks, setNum
		// keeps its old value.
		for (int i = 0; i < maxRequestSlot; ++i) {
			if (i < gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot - gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot && i < maxRequestSlot) {	
				if (i + gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot - gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot < marginSlot) {
					++available;
				} else
					break;
			} else
				break;

			setNum = available;
		}

		gl.PlaySound_ClickButton ();
		updateView ();
	}


    public void RequestSlot() {
		
        // exist is 1 when this airport already holds an entry in the request queue.
        int exist = 0;

        for (int i = 0; i < gl.User.request_slot_max; ++i) {
            if (gl.SlotRequestAirportIdx[i, 0] == gl.SelectedCityforAirport 
                && gl.SlotRequestAirportIdx[i, 1] == gl.SelectedAirportforAirport)
            {
                exist = 1;
                break;
            }
        }

        int cnt = 0;
        for (int i = 0; i < gl.User.request_slot_max; ++i) {
            if (gl.RemainSlotRequestSecond[i] > 0)
                cnt++;
        }
        // When every queue entry has a running timer and none belongs to this airport, the request
        // is refused with the queue size shown.
        if (cnt == gl.User.request_slot_max && exist == 0) {
            showMessageBox(2, 57, gl.User.request_slot_max.ToString(), false);
            return;
        }

		// Checked before both sending and cancelling.
		if (gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot >= (int)(gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot * maxOwnedPerInAirport)) {

			showMessageBox (2, 215);
			return;
		}

        if (!gl.CheckRequestSlot) {
			// A sub-option is sent as 1 only if the frame is visible and the box is ticked, so a
			// hidden frame always sends zeros.
			int[] check = new int[3];

			for (int i = 0; i < 3; ++i) {
				if (imageRequestSubFrame.activeSelf == true && gl.CheckSlotRequestSub [i] == true)
					check [i] = 1;
				else
					check [i] = 0;
			}

            slot_request_type = 0;

            // Fields are joined with a backtick and a space, the same separator ResponseFromServer
            // splits on.
            string contents = Global.GetRequestID() + "` " 
                                    + gl.SelectedCityforAirport + "` "
                                    + gl.SelectedAirportforAirport + "` "
                                    + setNum + "` " 
					   				+ check[0] + "` "
							   		+ check[1] + "` "
							   		+ check[2] + "` "
                                    + gl.UserID + "` " 
                                    + gl.Passwd;
            RequestToServer("airport/request_slot.php", contents, (int)REQUEST.REQUEST_SLOT, 1);
        } else {

            string contents = Global.GetRequestID() + "` " 
                                    + gl.SelectedCityforAirport + "` " 
                                    + gl.SelectedAirportforAirport + "` "
                                    + gl.UserID + "` " 
                                    + gl.Passwd;
            RequestToServer("airport/request_cancel_slot.php", contents, (int)REQUEST.REQUEST_CANCEL_SLOT, 1);
        }
    }

	public void UrgentRequestSlot() {

		if (gl.UserVIP == Global.VIP.Platinum) {
			
			requestSlotExpress ();

		} else {

			int total;

			// The express price has two tiers: index 0 for up to 10 slots and index 1 above that.
			// closeMessageYes repeats this choice.
			if (setNum <= 10)
				total = gl.SlotRequestExpressCredit [0];
			else
				total = gl.SlotRequestExpressCredit [1];		

			// Only the price is shown here. The request is sent from closeMessageYes after the
			// player confirms message 77.
			showMessageBox (3, 77, total.ToString(), false);
		}
	}

    public void Close() {
		
        gl.PlaySound_ClosingPage();
		// Clears the sub-view flag before the panel is destroyed.
		gl.IsAirportSubView = false;
        // The panel is the child "RequestSlots" of the screen (RequestSlotsVC), which goes with it.
        Destroy(transform.parent.gameObject);
    }


    /// <summary>
    /// Recomputes the remaining seconds for every queue entry whose end time is still in the
    /// future. Entries that are empty or already past are left unchanged.
    /// </summary>
    void searchSlotRequest() {
        for (int i = 0; i < gl.User.request_slot_max; ++i) {
            if (gl.SlotRequestTime[i] > 0) {
                if (gl.SlotRequestTime[i] > gl.CurrentTime) {
                    gl.RemainSlotRequestSecond[i] = (int)DateFunc.getTimeInterval(gl.CurrentTime, gl.SlotRequestTime[i]);
                }
            }
        }
    }

	private void requestSlotExpress () {

		int[] check = new int[3];

		for (int i = 0; i < 3; ++i) {
			if (imageRequestSubFrame.activeSelf == true && gl.CheckSlotRequestSub [i] == true)
				check [i] = 1;
			else
				check [i] = 0;
		}

		// The payload matches the normal request, but the call goes to the express endpoint and
		// the response is told apart only by this type.
		slot_request_type = 1;

		string contents = Global.GetRequestID () + "` ";
		contents += gl.SelectedCityforAirport + "` ";
		contents += gl.SelectedAirportforAirport + "` ";
		contents += setNum + "` ";
		contents += check [0] + "` ";
		contents += check [1] + "` ";
		contents += check [2] + "` ";
		contents += gl.UserID + "` ";
		contents += gl.Passwd;

		RequestToServer ("airport/request_slot_express.php", contents, (int)REQUEST.REQUEST_SLOT, 1);
	}

	protected override void closeMessageYes(int message_index) {
		base.closeMessageYes (message_index);

		// Message 58 leads to the in-app purchase screen. The credit check below opens it when
		// credit is short.
		if (message_index == 58) {
			LoadInAppVC ();
		}

		if (message_index == 77) {

			int total;

			if (setNum <= 10) 
				total = gl.SlotRequestExpressCredit [0];
			else 
				total = gl.SlotRequestExpressCredit [1];		

			// The price is checked again against gl.Credit before sending, and the server's reply
			// sets the amount actually deducted.
			if (gl.Credit < total) {
				showDelayMessageBox (3, 58);
			} else {
				requestSlotExpress ();
			}		
		}
	}

    protected override void ResponseFromServer(string content, int request_idx) {

        if (request_idx == (int)REQUEST.REQUEST_SLOT) {

            // The last field holds the status. The first field carries a number whose meaning
            // depends on the branch: minutes for a normal request, the credit cost for an express
            // request, and the airport's used count for lack_of_slot.
            string[] response = Regex.Split(content,"` ");

            if (response[response.Length - 1].Equals("request_ok")) {

                // The requested slots are recorded as pending and counted as used at the airport.
                // The cancel branch subtracts them again.
                gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].request_slot = setNum;
                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot += setNum;

				if (slot_request_type != 1 && setNum > 0 && !gl.TutorialOn)
                	showMessageBox(1, 26);

				// A normal request takes the first empty queue entry and sets its end time to now
				// plus the server's minutes, or 1 minute for a release. If no entry is empty, no
				// timer is stored.
				if (slot_request_type == 0) {
					for (int i = 0; i < gl.User.request_slot_max; ++i) {
						if (gl.SlotRequestTime [i] == 0) {

							gl.SlotRequestTime [i] = gl.CurrentTime;

							if (setNum > 0) {
								int minute = int.Parse (response [0]);
								gl.SlotRequestTime [i] = DateFunc.getTimeSince (gl.SlotRequestTime [i], minute);
							} else {
								gl.SlotRequestTime [i] = DateFunc.getTimeSince (gl.SlotRequestTime [i], 1);
							}

							gl.SlotRequestAirportIdx [i, 0] = gl.SelectedCityforAirport;
							gl.SlotRequestAirportIdx [i, 1] = gl.SelectedAirportforAirport;
							break;
						}
					}
				} else {  // '지금 당장 요청하기' 기능.

					// An express request turns the pending count into owned slots at once, so
					// nothing waits in the queue.
					gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot += gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].request_slot;
					gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].request_slot = 0;

					if (setNum > 0) {
						int total = int.Parse (response [0]);
						gl.Credit -= total;
					}

					string airport = string.Format ("{0}, {1}({2})", gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name, gl.City [gl.SelectedCityforAirport].name, gl.CountryName [gl.City [gl.SelectedCityforAirport].country]);
					showMessageBox (1, 56, airport);
				}

                searchSlotRequest();
                gl.CheckRequestSlot = true;

				UpdateMoneyView ();

				// The chosen sub-options are applied locally, the same way they were sent: a new
				// counter or office starts with usage 0, and a warehouse is set to 1.
				if (imageRequestSubFrame.activeSelf == true) {
			
					if (gl.CheckSlotRequestSub [0] == true) {
					
						gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter = 1;
						gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage = 0;
					}

					if (gl.CheckSlotRequestSub [1] == true) {
						
						gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office = 1;
						gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage = 0;
					}

					if (gl.CheckSlotRequestSub [2] == true) {

						gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse = 1;
					}
				}


                if (gl.TutorialOn && gl.TutorialIdx == 19)
		            SceneLoader.tutorialMgr.Next ();

				if (gl.IsAirportView)
					_AirportUIManager.updateTotalView ();
				
				if (g.make_route_vc != null)
					g.make_route_vc.UpdateView();

				if (g.game_main_vc != null)
					g.game_main_vc.updateSlotRequestDisplay ();
				
				SceneLoader.Cmgr.SetCityLabel();

				if (gl.CityInfoOn && gl.SelectedCity >= 0)
					SceneLoader.Pmgr.UpdateCityInfo(gl.SelectedCity);

				// Called last because it destroys the panel's parent object.
				Close ();

			} else if (response [response.Length - 1].Equals ("lack_of_slot")) {
				// The server's current used count replaces the local one, so the redraw shows the
				// real number of free slots.
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot = int.Parse(response[0]);

				if (gl.IsAirportView)
					_AirportUIManager.updateTotalView ();

				showDelayMessageBox (2, 97);
			} else {
                showNetworkErrorMessage(content);
            }

        } else if (request_idx == (int)REQUEST.REQUEST_CANCEL_SLOT) {

            // The reply is compared as a whole string, without being split into fields.
            if (string.Compare(content, "request_cancel_ok") == 0) {

                showMessageBox(1, 26);

                // Every queue entry for this airport is cleared, not only the first one.
                for (int i = 0; i < gl.User.request_slot_max; ++i) {

                    if (gl.SlotRequestAirportIdx[i, 0] == gl.SelectedCityforAirport 
                        && gl.SlotRequestAirportIdx[i, 1] == gl.SelectedAirportforAirport)
                    {
                        gl.SlotRequestTime[i] = 0;
                        gl.RemainSlotRequestSecond[i] = 0;
                    }
                }


				// Gives back the slots that were counted as used when the request was accepted.
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot -= gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].request_slot;
                gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].request_slot= 0;
                gl.CheckRequestSlot = false;

				if (gl.IsAirportView)
					_AirportUIManager.updateTotalView ();

				if (g.make_route_vc != null)
					g.make_route_vc.UpdateView();

				SceneLoader.Cmgr.SetCityLabel();
                Close();

            } else {
                showNetworkErrorMessage(content);
            }
        }
    }
}
