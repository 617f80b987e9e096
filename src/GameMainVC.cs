/*
 * Runs the main game screen's interface: menu buttons that open subview prefabs, a row of
 * right-top notice buttons, and stacked rows of slot request, plane order and airport build timer
 * widgets. A widget or menu action records the selected slot index or delivery time, then opens a
 * confirmation message box. closeMessageYes turns the confirmed message index into a server
 * request tagged with a REQUEST value. ResponseFromServer splits the "` "-separated reply, updates
 * the gl fields and redraws the widgets. The class also switches the view between company index 0
 * and 1, and counts open subviews to decide whether the company info and left side group stay
 * hidden. Start must run initRightSideButton before any update method, because those methods index
 * rectTrRightTop and the button lists that it builds.
 */
using DG.Tweening;
using Etc.Classes.Date;
using Etc.Classes.Lang;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameMainVC : NetworkObject
{
	/// <summary>
	/// Each value is cast to int and passed to RequestToServer as the request index, and
	/// ResponseFromServer compares the returned index against the same casts to pick the branch
	/// that parses the reply.
	/// </summary>
	private enum REQUEST
	{
		REQUEST_SLOT_URGENT,
		CANCEL_SLOT_REQUEST,
		EXPAND_SLOT_REQUEST,
		ORDER_PLANE_URGENT,
		CANCEL_PLANE_ORDER,
		EXPAND_PLANE_ORDER,
		CANCEL_AIRPORT_BUILD,
		WITHDRAW_CHANNEL,
		GET_OTHER_COMPANY_DATA,
		ALLOW_COMPETITOR_DETAIL,
	};

	public Text textHeadline;
	public Button buttonAlliance, buttonManage, buttonInApp, buttonReport, buttonRank, buttonOption, buttonUserInfomation, buttonNotificationSetting, buttonMail, buttonNews, buttonAlarm, buttonQuest, buttonExit;
	public Image imageNewAlliancePost;

	public LeftSideButton lsButtonMenu;
	public Button buttonOrderPlane, buttonPlaneList, buttonRouteList, buttonAirportList;
	public Text textRouteNum, textPlaneNum;
	public Button buttonRouteClassify, buttonShowOtherRoute;
	public Image imageRouteClassify, imageShowOtherRouteEffect;
	public Sprite[] spriteRouteClassify;

	public GameObject objLeftSideGroup;

	public Button buttonNewsInstant, buttonMailInstant, buttonQuestInstant, buttonAlarmInstant, buttonPromotionInstant, buttonChangeCompany;
	public Sprite[] spriteChangeCompany;
	public RectTransform rectTrSlotRequestAdd, rectTrPlaneOrderAdd, rectTrSubButtonBg, rectTrMenuGroup, rectTrCityInfoGroup;

	/// <summary>
	/// Maps a subview's instance id to its ui_type. Value 2 hides the company info; value 1 hides
	/// both the company info and objLeftSideGroup. subViewClosed rebuilds both hide states from
	/// whatever entries remain.
	/// </summary>
	private Dictionary<int, int> subview_dic = new Dictionary<int, int>();

	/// <summary>
	/// Starts with one prefab entry, which initRightSideButton clones up to four. Entry i is bound
	/// to slot i of gl.RemainSlotRequestSecond and gl.SlotRequestAirportIdx.
	/// </summary>
	public List<SlotRequestButton> slot_request_buttons;
	/// <summary>
	/// Starts with one prefab entry, which initRightSideButton clones up to two. Entry i shows
	/// order i of gl.PlaneDeliveryTime and gl.PlaneDeliverySecond.
	/// </summary>
	public List<PlaneOrderButton> plane_order_buttons;

	public AirportBuildButton airport_build_button;

	public Button buttonWithdraw;

	// Top button Widget
	private RectTransform[] rectTrRightTop;
	/// <summary>
	/// These constants index rectTrRightTop, and updateInstantButtonPosition places the active
	/// buttons in this index order from right to left.
	/// </summary>
	public const int RIGHT_TOP_NEWS = 0;
	public const int RIGHT_TOP_MAIL = 1;
	public const int RIGHT_TOP_QUEST = 2;
	public const int RIGHT_TOP_ALARM = 3;
	public const int RIGHT_TOP_PROMOTION = 4;
	public const int RIGHT_TOP_CHANGE_COMPANY = 5;

	private GameObject other_company_airplane_painting_vc;

	/// <summary>
	/// Records which competitor-view button asked for paid access: 1 is PlaneList, 2 RouteList, 3
	/// AirportList and 4 Report. The ALLOW_COMPETITOR_DETAIL response replays that action once
	/// access is granted.
	/// </summary>
	private int selected_button_idx;

	/// <summary>
	/// menu_on tracks whether the menu group is slid in. sub_button_group_bg_on tracks whether the
	/// shared background is slid in, so Menu can decide whether the background has to move.
	/// </summary>
	private bool menu_on, sub_button_group_bg_on;
	//운송률 할증 구매 관련 설정
    private int selected_slot_idx;
    private long selected_airplane_delivery_time;

	/// <summary>
	/// These hold the credit price quoted in the confirmation text. closeMessageYes compares each
	/// price with gl.Credit before sending. The success handlers subtract the slot expand and plane
	/// order prices locally, while the slot express branch subtracts the amount the server returns.
	/// </summary>
	private int slot_expand_credit;
    private int request_slot_change_express_credit;
    private int plane_order_change_express_credit;

	/// <summary>
	/// Set by showCompanyChange; while it is true, updateInstantButton keeps the company switch
	/// button visible.
	/// </summary>
	private bool company_change_on;

	/// <summary>
	/// Builds the right-top button table, clones the widget prefabs and wires their listeners. All
	/// widgets start hidden until the update*Display methods reveal them. It must run only once,
	/// because each call clones more buttons and adds more listeners.
	/// </summary>
	private void initRightSideButton()
	{
		rectTrRightTop = new RectTransform[6];
		rectTrRightTop[RIGHT_TOP_NEWS] = buttonNewsInstant.GetComponent<RectTransform>();
		rectTrRightTop[RIGHT_TOP_MAIL] = buttonMailInstant.GetComponent<RectTransform>();
		rectTrRightTop[RIGHT_TOP_QUEST] = buttonQuestInstant.GetComponent<RectTransform>();
		rectTrRightTop[RIGHT_TOP_ALARM] = buttonAlarmInstant.GetComponent<RectTransform>();
		rectTrRightTop[RIGHT_TOP_PROMOTION] = buttonPromotionInstant.GetComponent<RectTransform>();
		rectTrRightTop[RIGHT_TOP_CHANGE_COMPANY] = buttonChangeCompany.GetComponent<RectTransform>();

		// upper right button multiply the prefab for extended action
		for (int i = 1; i < 4; i++)
		{
			// Each clone is parented under the prefab's own parent with worldPositionStays false,
			// so it keeps its local layout values. Positions are assigned later by
			// updateInstantButtonPosition.
			GameObject temp_obj = GameObject.Instantiate(slot_request_buttons[0].gameObject) as GameObject;
			temp_obj.transform.SetParent(slot_request_buttons[0].transform.parent, false);
			slot_request_buttons.Add(temp_obj.GetComponent<SlotRequestButton>());
		}
		for (int i = 0; i < slot_request_buttons.Count; i++)
		{
			// The loop variable i is shared by every iteration, so each delegate captures its own
			// copy. Without it every listener would receive the final value of i.
			int tmp = i;
			slot_request_buttons[i].buttonShowSubButton.onClick.AddListener(delegate { this.ShowSlotRequestSubButton(tmp); });
			slot_request_buttons[i].buttonExpress.onClick.AddListener(delegate { this.ChangeSlotRequestExpress(tmp); });
			slot_request_buttons[i].buttonCancel.onClick.AddListener(delegate { this.CancelSlotRequest(tmp); });
			slot_request_buttons[i].gameObject.SetActive(false);
		}
		rectTrSlotRequestAdd.gameObject.SetActive(false);

		// aircraft order button Multiply the prefab for extended action
		for (int i = 1; i < 2; i++)
		{
			GameObject temp_obj = GameObject.Instantiate(plane_order_buttons[0].gameObject) as GameObject;
			temp_obj.transform.SetParent(plane_order_buttons[0].transform.parent, false);
			plane_order_buttons.Add(temp_obj.GetComponent<PlaneOrderButton>());
		}
		for (int i = 0; i < plane_order_buttons.Count; i++)
		{
			int tmp = i;
			plane_order_buttons[i].buttonShowSubButton.onClick.AddListener(delegate { this.ShowPlaneOrderSubButton(tmp); });
			plane_order_buttons[i].buttonExpress.onClick.AddListener(delegate { this.ChangePlaneOrderExpress(tmp); });
			plane_order_buttons[i].buttonCancel.onClick.AddListener(delegate { this.CancelPlaneOrder(tmp); });
			plane_order_buttons[i].gameObject.SetActive(false);
		}
		rectTrPlaneOrderAdd.gameObject.SetActive(false);

		// Airport Construction Button
		airport_build_button.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides all six right-top buttons and then re-enables each one whose flag is set. During the
	/// tutorial it returns before repositioning, so every button stays hidden.
	/// </summary>
	public void updateInstantButton()
	{
		for (int i = 0; i < rectTrRightTop.Length; i++)
		{
			rectTrRightTop[i].gameObject.SetActive(false);
		}

		if (gl.TutorialOn)
			return;

		// News only shows when it has not already been opened this turn: News() stores the current
		// TurnNum under NEWS_TURN, which suppresses the button until TurnNum changes.
		if (PlayerPrefs.GetInt("NEWS_TURN", 0) != gl.TurnNum && gl.NewNewsCount > 0)
		{
			buttonNewsInstant.gameObject.SetActive(true);
		}
		if (gl.IsNewMail)
		{
			buttonMailInstant.gameObject.SetActive(true);
		}
		if (gl.IsNewQuestComplete)
		{
			buttonQuestInstant.gameObject.SetActive(true);
		}
		if (gl.IsNewAlarm || gl.IsNewAnnounce)
		{
			buttonAlarmInstant.gameObject.SetActive(true);
		}
		int promotion_count = calcPromotionCount();
		// Promotion only appears in the own-company view (CompanyIndex 0). Its label reads "n/2"
		// because calcPromotionCount stops counting at 2.
		if (gl.PromotionCard > 0 || promotion_count > 0)
		{
			if (gl.CompanyIndex == 0)
			{
				buttonPromotionInstant.gameObject.SetActive(true);
				buttonPromotionInstant.GetComponentInChildren<Text>().text = string.Format("{0}/2", promotion_count);
			}
		}

		if (company_change_on)
		{
			buttonChangeCompany.gameObject.SetActive(true);
		}

		updateInstantButtonPosition();
	}

	/// <summary>
	/// Stores the switch-button flag and refreshes the buttons. If the competitor view is current,
	/// it calls ChangeCompany to toggle back to index 0. Hiding the switch also clears
	/// IsCompetitorDetail, so the paid detail access has to be bought again.
	/// </summary>
	public void showCompanyChange(bool show)
	{
		company_change_on = show;
		updateInstantButton();

		if (gl.CompanyIndex == 1)
		{
			ChangeCompany();
		}

		if (show)
		{
			showMessageBox(1, 70);
		}
		else
		{
			gl.IsCompetitorDetail = false;
		}
	}

	/// <summary>
	/// Lays out the instant widgets in rows going down and to the left. Row one holds the notice
	/// buttons, 80 apart. The slot requests, plane orders and airport build follow, each row 100
	/// lower. A row only takes vertical space if something in it is active. Example: if news and
	/// quest are active, news sits at (0,0), quest at (-80,0), and the slot row starts at y -80.
	/// </summary>
	private void updateInstantButtonPosition()
	{
		bool exist_before = false;
		// upper right news / mail / quest button location set
		Vector2 pos = Vector2.zero;
		for (int i = 0; i < rectTrRightTop.Length; i++)
		{
			if (rectTrRightTop[i].gameObject.activeSelf)
			{
				rectTrRightTop[i].anchoredPosition = pos;
				pos.x -= 80.0f;
				exist_before = true;
			}
		}
		pos.x = 0;
		if (exist_before)
		{
			pos.y -= 80.0f;
		}

		// Set the position of the transport rate display button located in the upper right corner
		exist_before = false;
		for (int i = 0; i < slot_request_buttons.Count; i++)
		{
			if (slot_request_buttons[i].gameObject.activeSelf)
			{
				slot_request_buttons[i].rectTr.anchoredPosition = pos;
				// Each button takes its width plus a 20 gap, and an open sub-button group takes
				// its own width less 20 more. Example: widths of 120 with no group open put the
				// second button at x -140; a 200-wide group open on the first button pushes the
				// second to -320.
				pos.x -= 20.0f + slot_request_buttons[i].rectTr.sizeDelta.x;
				exist_before = true;
				if (slot_request_buttons[i].isShowSubButton)
				{
					pos.x -= (slot_request_buttons[i].rectTrSubButtonGroup.sizeDelta.x - 20.0f);
				}
			}
		}
		// The add button sits where the next slot button would go, 7 units lower.
		rectTrSlotRequestAdd.anchoredPosition = pos - new Vector2(0.0f, 7.0f);
		pos.x = 0;
		if (exist_before)
			pos.y -= 100.0f;

		// Set the location of the aircraft order button displayed in the upper right corner
		exist_before = false;
		for (int i = 0; i < plane_order_buttons.Count; i++)
		{
			if (plane_order_buttons[i].gameObject.activeSelf)
			{
				plane_order_buttons[i].rectTr.anchoredPosition = pos;
				pos.x -= 20.0f + plane_order_buttons[i].rectTr.sizeDelta.x;
				exist_before = true;
				if (plane_order_buttons[i].isShowSubButton)
				{
					pos.x -= (plane_order_buttons[i].rectTrSubButtonGroup.sizeDelta.x - 20.0f);
				}
			}
		}
		rectTrPlaneOrderAdd.anchoredPosition = pos - new Vector2(0.0f, 7.0f);
		pos.x = 0;
		if (exist_before)
			pos.y -= 100.0f;

		// Set the location of the airport construction button that is displayed in the upper right corner
		if (airport_build_button.gameObject.activeSelf)
		{
			airport_build_button.rectTr.anchoredPosition = pos;
		}
	}

	/// <summary>
	/// Counts first-index entries in gl.UserAirport (0–486) where any of the three second-index
	/// entries has promotion above 0. Each first index counts at most once, and counting stops at
	/// 2.
	/// </summary>
	private int calcPromotionCount()
	{
		int PromotionCount = 0;
		for (int i = 0; i < 487; i++)
		{
			if (PromotionCount >= 2)
				break;
			for (int j = 0; j < 3; j++)
			{
				if (gl.UserAirport[i, j].promotion > 0)
				{
					PromotionCount++;
					break;
				}
			}
		}
		return PromotionCount;
	}

	/// <summary>
	/// Shows slot i only while i is below request_slot_max and its remaining seconds are positive.
	/// A shown slot's sub-button group is closed before its text is rewritten.
	/// </summary>
	public void updateSlotRequestDisplay()
	{
		int display_slot_request_count = 0;
		for (int i = 0; i < 4; i++)
		{
			if (i < gl.User.request_slot_max)
			{
				if (gl.RemainSlotRequestSecond[i] > 0)
				{
					if (slot_request_buttons[i].gameObject.activeSelf && slot_request_buttons[i].isShowSubButton)
					{
						slot_request_buttons[i].showSubButton(false, true);
					}

					int express_credit;
					// The express price depends on the requested slot count. A count of 10 or less
					// uses SlotRequestExpressCredit[0], so 8 uses [0] and 12 uses [1].
					// ChangeSlotRequestExpress applies the same rule, so the quoted and displayed
					// prices match.
					if (gl.UserAirport[gl.SlotRequestAirportIdx[i, 0], gl.SlotRequestAirportIdx[i, 1]].request_slot <= 10)
						express_credit = gl.SlotRequestExpressCredit[0];
					else
						express_credit = gl.SlotRequestExpressCredit[1];

					slot_request_buttons[i].gameObject.SetActive(true);
					slot_request_buttons[i].updateText(gl.AirportInfo[gl.SlotRequestAirportIdx[i, 0], gl.SlotRequestAirportIdx[i, 1]].code,
						gl.UserAirport[gl.SlotRequestAirportIdx[i, 0], gl.SlotRequestAirportIdx[i, 1]].request_slot, express_credit);
					slot_request_buttons[i].updateRemainingTime(gl.RemainSlotRequestSecond[i]);
					display_slot_request_count++;
				}
				else
				{
					if (slot_request_buttons[i].gameObject.activeSelf)
					{
						slot_request_buttons[i].showSubButton(false, true);
					}
					slot_request_buttons[i].gameObject.SetActive(false);
				}
			}
			else
			{
				slot_request_buttons[i].gameObject.SetActive(false);
			}
		}

		bool show_express_slot_add_button = false;
		// The add button appears only when the maximum can still grow (below 4) and every allowed
		// slot is in use. Example: with a maximum of 2 and two active requests it shows; with one
		// active request it stays hidden.
		if (gl.User.request_slot_max < 4 && display_slot_request_count >= gl.User.request_slot_max)
		{
			show_express_slot_add_button = true;
		}
		rectTrSlotRequestAdd.gameObject.SetActive(show_express_slot_add_button);

		updateInstantButtonPosition();
	}

	/// <summary>
	/// Shows order i while i is within order_plane_max and within gl.PlaneDeliverySecond. The shown
	/// text summarises every plane of company 0 whose delivery_time equals that order's delivery
	/// time.
	/// </summary>
	public void updatePlaneOrderDisplay()
	{
		int display_aircraft_order_count = 0;
		for (int i = 0; i < 2; i++)
		{
			if (i < gl.User.order_plane_max)
			{
				if (i < gl.PlaneDeliverySecond.Count)
				{
					if (plane_order_buttons[i].gameObject.activeSelf && plane_order_buttons[i].isShowSubButton)
					{
						plane_order_buttons[i].showSubButton(false, true);
					}

					int plane_cnt = 0;
					int model_idx = 0;
					for (int j = 0; j < gl.PlaneNum[0]; j++)
					{
						// An order is matched to its planes by delivery time. plane_cnt counts the
						// matches and model_idx keeps the model of the last match; with no match
						// they stay 0 and 0.
						if (gl.PlaneDeliveryTime[i] == gl.Plane[0, j].delivery_time)
						{
							model_idx = gl.Plane[0, j].model;
							plane_cnt++;
						}
					}
					int plane_price = gl.PlaneInfo[model_idx].price;
					// The express price is one credit per full 100000 of total price, plus 1.
					// Example: a price of 250000 times 3 planes is 750000, which gives 7 + 1 = 8.
					// ChangePlaneOrderExpress later reads this value back from the button text.
					int express_credit = (plane_price * plane_cnt) / 100000 + 1;
					string plane_name = gl.PlaneInfo[model_idx].name;

					plane_order_buttons[i].gameObject.SetActive(true);
					plane_order_buttons[i].updateText(plane_name, plane_cnt, express_credit);
					plane_order_buttons[i].updateRemainingTime(gl.PlaneDeliverySecond[i]);
					display_aircraft_order_count++;
				}
				else
				{
					if (plane_order_buttons[i].gameObject.activeSelf)
					{
						plane_order_buttons[i].showSubButton(false, true);
					}
					plane_order_buttons[i].gameObject.SetActive(false);
				}
			}
			else
			{
				plane_order_buttons[i].gameObject.SetActive(false);
			}
		}

		bool show_plane_order_add_button = false;
		// Same rule as the slot add button: the order maximum must still be below 2 and every
		// allowed order must be in use.
		if (gl.User.order_plane_max < 2 && display_aircraft_order_count >= gl.User.order_plane_max)
		{
			show_plane_order_add_button = true;
		}
		rectTrPlaneOrderAdd.gameObject.SetActive(show_plane_order_add_button);

		updateInstantButtonPosition();
	}

	/// <summary>
	/// Shows the airport build widget while AirportBuildEndTurn is positive, with its code and the
	/// turns left (AirportBuildEndTurn − TurnNum). Example: end turn 50 at turn 46 shows 4.
	/// </summary>
	public void updateAirportBuildDisplay()
	{
		if (gl.AirportBuildEndTurn > 0)
		{
			if (airport_build_button.isShowSubButton)
			{
				airport_build_button.showSubButton(false, true);
			}

			airport_build_button.gameObject.SetActive(true);
			airport_build_button.updateText(gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].code);
			airport_build_button.updateRemainingTurn(gl.AirportBuildEndTurn - gl.TurnNum);
		}
		else
		{
			airport_build_button.gameObject.SetActive(false);
		}

		updateInstantButtonPosition();
	}

	/// <summary>
	/// Only refreshes the countdown text, and never shows or hides a widget. Visibility is set by
	/// the update*Display methods.
	/// </summary>
	public void updateRightSideTimeText()
	{
		for (int i = 0; i < gl.User.request_slot_max; i++)
		{
			if (gl.RemainSlotRequestSecond[i] > 0)
			{
				slot_request_buttons[i].updateRemainingTime(gl.RemainSlotRequestSecond[i]);
			}
		}

		for (int i = 0; i < gl.PlaneDeliverySecond.Count; i++)
		{
			plane_order_buttons[i].updateRemainingTime(gl.PlaneDeliverySecond[i]);
		}
	}
		

	/// <summary>
	/// Closes every open sub-button group and then animates the widgets back into place.
	/// </summary>
	public void closeSubSlotButton()
	{
		for (int i = 0; i < slot_request_buttons.Count; i++)
		{
			if (slot_request_buttons[i].gameObject.activeSelf && slot_request_buttons[i].isShowSubButton)
			{
				slot_request_buttons[i].showSubButton(false, true);
			}
		}

		for (int i = 0; i < plane_order_buttons.Count; i++)
		{
			if (plane_order_buttons[i].gameObject.activeSelf && plane_order_buttons[i].isShowSubButton)
			{
				plane_order_buttons[i].showSubButton(false, true);
			}
		}

		if (airport_build_button.gameObject.activeSelf && airport_build_button.isShowSubButton)
		{
			airport_build_button.showSubButton(false, true);
		}

		moveSlotButton();
	}

	/// <summary>
	/// Re-spaces the slot and order rows with the same width arithmetic as
	/// updateInstantButtonPosition, starting from the first button's current x. Only x is tweened,
	/// over 0.2 seconds. The first button of each row never moves, and the add button follows the
	/// last active button.
	/// </summary>
	private void moveSlotButton()
	{
		// Button Adjustment For Transport Rate
		Vector2 pos = slot_request_buttons[0].rectTr.anchoredPosition;
		for (int i = 0; i < slot_request_buttons.Count; i++)
		{
			if (slot_request_buttons[i].gameObject.activeSelf)
			{
				if (i > 0)
				{
					slot_request_buttons[i].rectTr.DOAnchorPosX(pos.x, 0.2f);
				}
				pos.x -= 20.0f + slot_request_buttons[i].rectTr.sizeDelta.x;
				if (slot_request_buttons[i].isShowSubButton)
				{
					pos.x -= (slot_request_buttons[i].rectTrSubButtonGroup.sizeDelta.x - 20.0f);
				}
			}
		}
		if (rectTrSlotRequestAdd.gameObject.activeSelf)
		{
			rectTrSlotRequestAdd.DOAnchorPosX(pos.x, 0.2f);
		}

		// Aircraft order button adjustment
		pos = plane_order_buttons[0].rectTr.anchoredPosition;
		for (int i = 0; i < plane_order_buttons.Count; i++)
		{
			if (plane_order_buttons[i].gameObject.activeSelf)
			{
				if (i > 0)
				{
					plane_order_buttons[i].rectTr.DOAnchorPosX(pos.x, 0.2f);
				}
				pos.x -= 20.0f + plane_order_buttons[i].rectTr.sizeDelta.x;
				if (plane_order_buttons[i].isShowSubButton)
				{
					pos.x -= plane_order_buttons[i].rectTrSubButtonGroup.sizeDelta.x - 20.0f;
				}
			}
		}
		if (rectTrPlaneOrderAdd.gameObject.activeSelf)
		{
			rectTrPlaneOrderAdd.DOAnchorPosX(pos.x, 0.2f);
		}
	}

	/// <summary>
	/// Toggles the chosen slot's sub-button group and closes every other group, so at most one
	/// group is open at a time. The row is then re-spaced.
	/// </summary>
	public void ShowSlotRequestSubButton(int selected_idx)    
	{
		for (int i = 0; i < slot_request_buttons.Count; i++)
		{
			if (slot_request_buttons[i].gameObject.activeSelf)
			{
				if (i == selected_idx)
				{
					slot_request_buttons[i].showSubButton(!slot_request_buttons[i].isShowSubButton, true);
				}
				else
				{
					if (slot_request_buttons[i].isShowSubButton)
					{
						slot_request_buttons[i].showSubButton(false, true);
					}
				}
			}
		}

		for (int i = 0; i < plane_order_buttons.Count; i++)
		{
			if (plane_order_buttons[i].gameObject.activeSelf && plane_order_buttons[i].isShowSubButton)
			{
				plane_order_buttons[i].showSubButton(false, true);
			}
		}
		if (airport_build_button.gameObject.activeSelf && airport_build_button.isShowSubButton)
		{
			airport_build_button.showSubButton(false, true);
		}

		moveSlotButton();
	}

	/// <summary>
	/// Ignores slots that are no longer running. It remembers the slot and the quoted price, then
	/// asks message 77 for confirmation.
	/// </summary>
	public void ChangeSlotRequestExpress(int selected_idx)
	{
		if (gl.RemainSlotRequestSecond[selected_idx] <= 0)
			return;
		selected_slot_idx = selected_idx;

		if (gl.UserAirport[gl.SlotRequestAirportIdx[selected_slot_idx, 0], gl.SlotRequestAirportIdx[selected_slot_idx, 1]].request_slot <= 10)
			request_slot_change_express_credit = gl.SlotRequestExpressCredit[0];
		else
			request_slot_change_express_credit = gl.SlotRequestExpressCredit[1];

		showMessageBox(3, 77, request_slot_change_express_credit.ToString(), false);
	}
	/// <summary>
	/// Remembers the slot, then asks message 172 for confirmation; the request is sent from
	/// closeMessageYes.
	/// </summary>
	public void CancelSlotRequest(int selected_idx)
	{
		if (gl.RemainSlotRequestSecond[selected_idx] <= 0)
			return;
		selected_slot_idx = selected_idx;

		showMessageBox(3, 172);
	}
	/// <summary>
	/// The expansion price is 50 when the current maximum is exactly 2, and 100 otherwise.
	/// </summary>
	public void ExpandSlotRequest()
	{
		if (gl.User.request_slot_max == 2)
			slot_expand_credit = 50;
		else
			slot_expand_credit = 100;

		showMessageBox(3, 171, slot_expand_credit.ToString(), false);
	}

	public void ShowPlaneOrderSubButton(int selected_idx)
	{
		for (int i = 0; i < plane_order_buttons.Count; i++)
		{
			if (plane_order_buttons[i].gameObject.activeSelf)
			{
				if (i == selected_idx)
				{
					plane_order_buttons[i].showSubButton(!plane_order_buttons[i].isShowSubButton, true);
				}
				else
				{
					if (plane_order_buttons[i].isShowSubButton)
					{
						plane_order_buttons[i].showSubButton(false, true);
					}
				}
			}
		}

		for (int i = 0; i < slot_request_buttons.Count; i++)
		{
			if (slot_request_buttons[i].gameObject.activeSelf && slot_request_buttons[i].isShowSubButton)
			{
				slot_request_buttons[i].showSubButton(false, true);
			}
		}
		if (airport_build_button.gameObject.activeSelf && airport_build_button.isShowSubButton)
		{
			airport_build_button.showSubButton(false, true);
		}

		moveSlotButton();
	}

	/// <summary>
	/// The order is stored by delivery time rather than by index, so the confirmation and response
	/// can find it even if the list shifts. The price is read back from the number that
	/// updatePlaneOrderDisplay wrote into the button.
	/// </summary>
	public void ChangePlaneOrderExpress(int selected_idx)
	{
		if (selected_idx >= gl.PlaneDeliveryTime.Count)
			return;
		selected_airplane_delivery_time = gl.PlaneDeliveryTime[selected_idx];
		int express_charge = 1;
		int.TryParse(plane_order_buttons[selected_idx].textExpressCredit.text, out express_charge);
		plane_order_change_express_credit = express_charge;

		showMessageBox(3, 63, plane_order_change_express_credit.ToString(), false);
	}
	/// <summary>
	/// Remembers the order's delivery time, then asks message 50 for confirmation.
	/// </summary>
	public void CancelPlaneOrder(int selected_idx)
	{
		if (selected_idx >= gl.PlaneDeliveryTime.Count)
			return;
		selected_airplane_delivery_time = gl.PlaneDeliveryTime[selected_idx];

		showMessageBox(3, 50);
	}
	/// <summary>
	/// Plane order expansion has a fixed price of 100 credits, which closeMessageYes checks against
	/// gl.Credit.
	/// </summary>
	public void ExpandPlaneOrder()
	{
		showMessageBox(3, 170);
	}

	/// <summary>
	/// Toggles the build widget's sub-button group, closes the slot and order groups, and re-spaces
	/// the rows.
	/// </summary>
	public void ShowAirportBuildSubButton()
	{
		airport_build_button.showSubButton(!airport_build_button.isShowSubButton, true);
		for (int i = 0; i < slot_request_buttons.Count; i++)
		{
			if (slot_request_buttons[i].gameObject.activeSelf && slot_request_buttons[i].isShowSubButton)
			{
				slot_request_buttons[i].showSubButton(false, true);
			}
		}
		for (int i = 0; i < plane_order_buttons.Count; i++)
		{
			if (plane_order_buttons[i].gameObject.activeSelf && plane_order_buttons[i].isShowSubButton)
			{
				plane_order_buttons[i].showSubButton(false, true);
			}
		}

		moveSlotButton();
	}
	/// <summary>
	/// Only asks for confirmation (message 164) while a build is running.
	/// </summary>
	public void CancelAirportBuild()
	{
		if (gl.AirportBuildEndTurn > 0)
		{
			showMessageBox(3, 164);
		}
	}

	/// <summary>
	/// Toggles CompanyIndex between 0 and 1 and redraws the map and controls for that view.
	/// </summary>
	public void ChangeCompany()
	{
		gl.PlaySound_NextButton();

		closeSubButtonGroup();

		if (gl.CityInfoOn)
		{
			SceneLoader.Pmgr.OnTouchRouteInfoClear(0);
		}

		// When entering view 1, RouteSum[1] is first rebuilt as a copy of RouteSumOrg. Then, for
		// each route of company index 1 with a positive schedule, its schedule is subtracted in
		// both directions for its classify. Its company count is also decremented unless cs is 1.
		if (gl.CompanyIndex == 0)
		{
			gl.CompanyIndex = 1;

			for (int i = 0; i < 487; i++)
			{
				for (int j = 0; j < 487; j++)
				{
					for (int k = 0; k < 2; k++)
					{
						gl.RouteSum[gl.CompanyIndex, i, j].company_num[k] = gl.RouteSumOrg[i, j].company_num[k];
						gl.RouteSum[gl.CompanyIndex, i, j].schedule_num[k] = gl.RouteSumOrg[i, j].schedule_num[k];
					}
				}
			}

			// 자기회사 횟수 뺌
			for (int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++)
			{
				if (gl.Route[gl.CompanyIndex, i].schedule > 0)
				{
					if (gl.Route[gl.CompanyIndex, i].cs != 1)
					{
						gl.RouteSum[gl.CompanyIndex, gl.Route[gl.CompanyIndex, i].city[0], gl.Route[gl.CompanyIndex, i].city[1]].company_num[gl.Route[gl.CompanyIndex, i].classify]--;
						gl.RouteSum[gl.CompanyIndex, gl.Route[gl.CompanyIndex, i].city[1], gl.Route[gl.CompanyIndex, i].city[0]].company_num[gl.Route[gl.CompanyIndex, i].classify]--;
					}
					gl.RouteSum[gl.CompanyIndex, gl.Route[gl.CompanyIndex, i].city[0], gl.Route[gl.CompanyIndex, i].city[1]].schedule_num[gl.Route[gl.CompanyIndex, i].classify] -= gl.Route[gl.CompanyIndex, i].schedule;
					gl.RouteSum[gl.CompanyIndex, gl.Route[gl.CompanyIndex, i].city[1], gl.Route[gl.CompanyIndex, i].city[0]].schedule_num[gl.Route[gl.CompanyIndex, i].classify] -= gl.Route[gl.CompanyIndex, i].schedule;
				}
			}

			// The painting prefab is created once when entering view 1 and destroyed when leaving
			// it.
			if (other_company_airplane_painting_vc == null)
			{
				other_company_airplane_painting_vc = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/GameMain/OtherCompanyAirplanePainting")) as GameObject;
			}
		}
		else if (gl.CompanyIndex == 1)
		{
			gl.CompanyIndex = 0;

			if (other_company_airplane_painting_vc != null)
			{
				GameObject.Destroy(other_company_airplane_painting_vc);
				other_company_airplane_painting_vc = null;
			}

		}

		// Alliance, Manage, InApp and OrderPlane stay usable only in the own-company view.
		bool selfCompany = gl.CompanyIndex == 0;

		SetGui.SetButton(buttonAlliance, selfCompany);
		SetGui.SetButton(buttonManage, selfCompany);
		SetGui.SetButton(buttonInApp, selfCompany);

		SetGui.SetButton(buttonOrderPlane, selfCompany);

		updatePromotionButton();
		updateValueText();

		// spriteChangeCompany is indexed by CompanyIndex, so it needs entries for 0 and 1.
		buttonChangeCompany.image.sprite = spriteChangeCompany[gl.CompanyIndex];

		SceneLoader.MoneyVCmgr.ChangeMoneyVCLayout();

		SceneLoader.Mmgr.UpdateAllCitySymbol();
		SceneLoader.Mmgr.ReDrawLine();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Menu() toggles the menu, so it is called only while the menu is open; calling it otherwise
	/// would open the menu.
	/// </summary>
	public void closeSubButtonGroup()
	{
		if (menu_on)
			Menu();
	}

	/// <summary>
	/// Slides a group to x 0 (shown) or −84 (hidden) over 0.14 seconds. When delay is set, showing
	/// waits 0.14 seconds. When bg_move is set, the background and the city info group move too,
	/// the city info to 415 or 335.
	/// </summary>
	private void showSubButtonGroup(RectTransform rect_tr_group, bool show, bool delay, bool bg_move)
	{
		if (show)
		{
			if (delay)
			{
				rect_tr_group.DOAnchorPosX(0, 0.14f).SetDelay(0.14f);
			}
			else
			{
				rect_tr_group.DOAnchorPosX(0, 0.14f);
			}
		}
		else
		{
			rect_tr_group.DOAnchorPosX(-84.0f, 0.14f);
		}

		if (bg_move)
		{
			if (show)
			{
				sub_button_group_bg_on = true;
				rectTrSubButtonBg.DOAnchorPosX(0.0f, 0.14f);
				rectTrCityInfoGroup.DOAnchorPosX(415.0f, 0.14f);
			}
			else
			{
				sub_button_group_bg_on = false;
				rectTrSubButtonBg.DOAnchorPosX(-84.0f, 0.14f);
				rectTrCityInfoGroup.DOAnchorPosX(335.0f, 0.14f);
			}
		}
	}

	/// <summary>
	/// Shows the alliance new-post mark from gl.IsNewAlliancePost.
	/// </summary>
	public void updateNewMark()
	{
		imageNewAlliancePost.enabled = gl.IsNewAlliancePost;
	}

	/// <summary>
	/// Before turn 120 the alliance screen is blocked and message 135 is shown instead.
	/// </summary>
	public void Alliance()
	{
		gl.PlaySound_OpeningPage();
		closeSubButtonGroup();
		if (gl.TurnNum < 120)
		{
			showMessageBox(2, 135);
		}
		else
		{
			GameObject.Instantiate(Resources.Load<GameObject>("SubView/Alliance/AllianceVC"));
		}
	}

	public void Manage()
	{
		closeSubButtonGroup();
		GameObject.Instantiate(Resources.Load<GameObject>("SubView/Investment/CompanyManagementVC"));
	}

	public void InApp()
	{
		gl.PlaySound_OpeningPage();
		closeSubButtonGroup();

		LoadInAppVC();
	}

	/// <summary>
	/// In the competitor view without paid detail access, it remembers button 4 and asks message
	/// 78, quoting OtherCompanyViewCredit, instead of opening the report.
	/// </summary>
	public void Report()
	{
		closeSubButtonGroup();
		if (gl.CompanyIndex == 1 && !gl.IsCompetitorDetail)
		{
			selected_button_idx = 4;
			showMessageBox(3, 78, gl.OtherCompanyViewCredit.ToString(), false);
		}
		else
		{
			gl.PlaySound_OpeningPage();
			GameObject.Instantiate(Resources.Load<GameObject>("SubView/Report/ReportVC"));
		}
	}

	public void Rank()
	{
		gl.PlaySound_OpeningPage();
		closeSubButtonGroup();
		GameObject.Instantiate(Resources.Load<GameObject>("SubView/RankVC"));
	}

	/// <summary>
	/// Toggles the menu group. The background only moves when its state differs from the new menu
	/// state. Example: opening with the background off gives bg_move true and delay false; opening
	/// with it already on gives delay true, so the group waits for the background.
	/// </summary>
	public void Menu()
	{
		menu_on = !menu_on;
		bool delay = menu_on && sub_button_group_bg_on;
		bool bg_move = (menu_on && !sub_button_group_bg_on) || (!menu_on && sub_button_group_bg_on);
		showSubButtonGroup(rectTrMenuGroup, menu_on, delay, bg_move);
		if (menu_on)
		{
			gl.PlaySound_OptionMenu();
			lsButtonMenu.select();
		}
		else
		{
			lsButtonMenu.deselect();
		}
	}

	public void Option()
	{
		gl.PlaySound_OpeningPage();
		closeSubButtonGroup();
		GameObject.Instantiate(Resources.Load<GameObject>("SubView/Option/OptionVC"));
	}

	public void UserInfomation()
	{
		gl.PlaySound_OpeningPage();
		closeSubButtonGroup();
		GameObject.Instantiate(Resources.Load<GameObject>("SubView/Option/UserInfomationVC"));
	}

	public void NotificationSetting()
	{
		closeSubButtonGroup();
		gl.PlaySound_OpeningPage();
		GameObject.Instantiate(Resources.Load<GameObject>("SubView/Option/NotificationVC"));
	}

	/// <summary>
	/// Clears the new-mail flag before updateInstantButton, so the mail button disappears at once.
	/// </summary>
	public void Mail()
	{
		gl.PlaySound_OpeningPage();
		closeSubButtonGroup();
		gl.IsNewMail = false;
		updateInstantButton();
		GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("SubView/Message/MessageVC")) as GameObject;
		// worldPositionStays false makes the message view keep its local layout under the scene
		// root.
		obj.transform.SetParent(SceneLoader.GameMainScene.transform, false);
	}

	public void News()
	{
		gl.PlaySound_OpeningPage();
		closeSubButtonGroup();
		// Storing the current turn hides the news button until TurnNum changes.
		PlayerPrefs.SetInt("NEWS_TURN", gl.TurnNum);
		updateInstantButton();
		GameObject.Instantiate(Resources.Load<GameObject>("SubView/NewsVC"));
	}

	public void Alarm()
	{
		gl.PlaySound_OpeningPage();
		closeSubButtonGroup();
		GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("SubView/Alarm/AlarmVC")) as GameObject;
		// The one-argument SetParent keeps the alarm view's world position, unlike the mail view
		// above.
		obj.transform.SetParent(SceneLoader.GameMainScene.transform);
	}

	public void Quest()
	{
		gl.PlaySound_OpeningPage();
		closeSubButtonGroup();
		GameObject.Instantiate(Resources.Load<GameObject>("SubView/QuestVC"));
	}

	public void Promotion()
	{
		gl.PlaySound_OpeningPage();
		closeSubButtonGroup();
		GameObject.Instantiate(Resources.Load<GameObject>("SubView/CurrentPromotionVC"));
	}

	public void Exit()
	{
		closeSubButtonGroup();
		showMessageBox(3, 180);
	}

	public void OrderPlane()
	{
		closeSubButtonGroup();
		gl.IsBuyPlaneFromSeatOrUpgrade = false;
		GameObject.Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/OrderPlaneVC"));

		// During the tutorial, opening the order screen at step 6 advances the tutorial.
		if (gl.TutorialOn && gl.TutorialIdx == 6)
		{
			SceneLoader.tutorialMgr.Next();
		}
	}

	public void PlaneList()
	{
		closeSubButtonGroup();
		if (gl.CompanyIndex == 1 && !gl.IsCompetitorDetail)
		{
			selected_button_idx = 1;
			showMessageBox(3, 78, gl.OtherCompanyViewCredit.ToString(), false);
		}
		else
		{
			gl.PlaySound_OpeningPage();
			GameObject.Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneListVC"));
		}
	}

	public void RouteList()
	{
		closeSubButtonGroup();
		if (gl.CompanyIndex == 1 && !gl.IsCompetitorDetail)
		{
			selected_button_idx = 2;
			showMessageBox(3, 78, gl.OtherCompanyViewCredit.ToString(), false);
		}
		else
		{
			gl.PlaySound_OpeningPage();
			gl.IsRouteListFromAirport = false;
			GameObject.Instantiate(Resources.Load<GameObject>("SubView/RouteList/RouteListVC"));
		}
	}

	public void AirportList()
	{
		closeSubButtonGroup();
		if (gl.CompanyIndex == 1 && !gl.IsCompetitorDetail)
		{
			selected_button_idx = 3;
			showMessageBox(3, 78, gl.OtherCompanyViewCredit.ToString(), false);
		}
		else
		{
			gl.PlaySound_OpeningPage();
			gl.IsMapView = false;
			GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportListManager")) as GameObject;
			obj.transform.SetParent(SceneLoader.GameMainScene.transform);
		}
	}

	/// <summary>
	/// Flips and saves the other-route display, then refreshes line visibility. The sound and menu
	/// close happen even when the map is zooming, but the toggle is skipped.
	/// </summary>
	public void ShowOtherRoute()
	{
		gl.PlaySound_NextButton();
		closeSubButtonGroup();
		if (gl.IsZooming)
			return;
		gl.ShowOtherRoute = !gl.ShowOtherRoute;
		imageShowOtherRouteEffect.enabled = gl.ShowOtherRoute;
		Resources.UnloadUnusedAssets();
		SceneLoader.Mmgr.SetVisibleLine();
		int use = (gl.ShowOtherRoute)?1:0;
		PlayerPrefs.SetInt("SHOW_OTHER_ROUTE", use);
	}

	public void RouteClassify()
	{
		gl.PlaySound_NextButton();
		closeSubButtonGroup();
		if (gl.IsZooming)
			return;
		// Cycles the route display 0, 1, 2 and then back to GameConstants.Passenger.
		// spriteRouteClassify is indexed by the result, and the choice is saved under
		// SHOW_CARGO_ROUTE.
		gl.ShowCargoRoute++;
		if (gl.ShowCargoRoute >= 3)
		{
			gl.ShowCargoRoute = GameConstants.Passenger;
		}
		imageRouteClassify.sprite = spriteRouteClassify[gl.ShowCargoRoute];
		Resources.UnloadUnusedAssets();
		SceneLoader.Mmgr.ReDrawLine();
		PlayerPrefs.SetInt("SHOW_CARGO_ROUTE", gl.ShowCargoRoute);
	}

	/// <summary>
	/// Only asks for confirmation (message 22); the request is sent from closeMessageYes.
	/// </summary>
	public void WithdrawFromChannel()
    {
		showMessageBox(3, 22);
    }

	/// <summary>
	/// Stores this in g.game_main_vc and chooses the button state: all disabled in the tutorial,
	/// reduced at the end of the game, Rank off at turn 0. It then builds the instant buttons and
	/// fills every display.
	/// </summary>
	private void Start()
	{
		g.game_main_vc = this;

		buttonWithdraw.gameObject.SetActive(false);

		imageRouteClassify.sprite = spriteRouteClassify[gl.ShowCargoRoute];
		imageShowOtherRouteEffect.enabled = gl.ShowOtherRoute;

		if (gl.TutorialOn)
		{
			enableAllButton(false);
		}
		else if (gl.IsEndTurn)
		{
			disableButtonForEnding();
		}
		else if (gl.TurnNum == 0)
		{      //game start
			SetGui.SetButton(buttonRank, false);
		}

		updateButtonText();
		updateValueText();

		initRightSideButton();
		updateInstantButton();
		updatePromotionButton();
		updateNewMark();
		updateHeadLine();
	}

    /// <summary>
    /// Loads the mainbutton table for gl.Language and relabels the left-side buttons and the
    /// withdraw button.
    /// </summary>
    public void updateButtonText()
    {
		var lang = new Lang("language", string.Format("mainbutton_{0}", gl.Language));
		buttonOrderPlane.GetComponentInChildren<Text>().text = lang.getString("buy_plane");
		buttonPlaneList.GetComponentInChildren<Text>().text = lang.getString("inventory");
		buttonRouteList.GetComponentInChildren<Text>().text = lang.getString("route");
		buttonAirportList.GetComponentInChildren<Text>().text = lang.getString("airport");
		buttonWithdraw.GetComponentInChildren<Text>().text = lang.getString("withdraw");
	}

	/// <summary>
	/// Counts the routes of the current view whose cs is not 1 and the planes whose order_status is
	/// 0. Each count's badge is then resized to the text's preferred width plus 22, keeping the
	/// route badge's height. Example: a preferred width of 30 gives a badge 52 wide.
	/// </summary>
	public void updateValueText()
	{
		int num = 0;
		for (int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++)
		{
			if (gl.Route[gl.CompanyIndex, i].cs != 1)
			{
				num++;
			}
		}
		textRouteNum.text = num.ToString();

		int plane_num = 0;
		for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++)
		{
			if (gl.Plane[gl.CompanyIndex, i].order_status == 0)
			{
				plane_num++;
			}
		}
		textPlaneNum.text = plane_num.ToString();

		float height = textRouteNum.transform.parent.GetComponent<RectTransform>().sizeDelta.y;
		textRouteNum.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(textRouteNum.preferredWidth + 22.0f, height);
		textPlaneNum.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(textPlaneNum.preferredWidth + 22.0f, height);
	}

	/// <summary>
	/// Hides the promotion button in the competitor view, or when there is no promotion card and no
	/// promotion is counted. Otherwise it shows "n/2", then re-lays out the instant buttons.
	/// </summary>
	public void updatePromotionButton()
	{
		int num = calcPromotionCount();
		if ((gl.PromotionCard <= 0 && num <= 0) || gl.CompanyIndex == 1)
			buttonPromotionInstant.gameObject.SetActive(false);
		else
		{
			buttonPromotionInstant.gameObject.SetActive(true);
			buttonPromotionInstant.GetComponentInChildren<Text>().text = string.Format("{0}/2", num);
		}

		updateInstantButtonPosition();
	}

	/// <summary>
	/// Always hides the headline and clears its text.
	/// </summary>
	private void updateHeadLine()
	{
		textHeadline.transform.parent.gameObject.SetActive(false);
		textHeadline.text = string.Empty;
	}

	/// <summary>
	/// Enables or disables every main control at once. On turn 0 Rank stays disabled even when
	/// enable is true.
	/// </summary>
	public void enableAllButton(bool enable)
	{
		SetGui.SetButton(buttonAlliance, enable);
		SetGui.SetButton(buttonManage, enable);
		SetGui.SetButton(buttonInApp, enable);
		SetGui.SetButton(buttonReport, enable);
		SetGui.SetButton(buttonRank, enable);
		SetGui.SetButton(buttonExit, enable);

		SetGui.SetButton(buttonOrderPlane, enable);
		SetGui.SetButton(buttonPlaneList, enable);
		SetGui.SetButton(buttonRouteList, enable);
		SetGui.SetButton(buttonAirportList, enable);

		SetGui.SetButton(buttonRouteClassify, enable);
		SetGui.SetButton(buttonShowOtherRoute, enable);

		if(enable)
		{
			lsButtonMenu.enable();
		} else
		{
			lsButtonMenu.disable();
		}

		if (gl.TurnNum == 0)
		{      //game start
			SetGui.SetButton(buttonRank, false);
		}
	}

	/// <summary>
	/// The withdraw button appears only when IsPreGame is 0, IsEndTurn is set and IsEnding is not.
	/// </summary>
	public void disableButtonForEnding()
	{
		SetGui.SetButton(buttonManage, false);
		SetGui.SetButton(buttonAlliance, false);
		SetGui.SetButton(buttonOrderPlane, false);

		if ((gl.IsPreGame == 0) && (gl.IsEndTurn) && (!gl.IsEnding))
		{
			buttonWithdraw.gameObject.SetActive(true);
		}
		else
		{
			buttonWithdraw.gameObject.SetActive(false);
		}
	}

	public void startSlideUICoroutine(int direction)
	{
	}

	/// <summary>
	/// Creates a subview and records its instance id with ui_type, so the HUD hides as needed until
	/// subViewClosed is called with that id.
	/// </summary>
	public GameObject loadSubView(string path, int ui_type)
	{
		GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>(path));
		this.addSubViewId(obj.GetInstanceID(), ui_type);
		return obj;
	}

	public void addSubViewId(int instance_id, int ui_type)
	{
		// Dictionary.Add throws on a duplicate key, so each instance id can be registered only
		// once. ui_type values other than 1 and 2 are recorded without hiding anything.
		subview_dic.Add(instance_id, ui_type);

		if(ui_type == 2)
		{
			SceneLoader.MoneyVCmgr.showCompanyInfo(false);
		}
		else if(ui_type == 1)
		{
			SceneLoader.MoneyVCmgr.showCompanyInfo(false);
			objLeftSideGroup.SetActive(false);
		}
	}

	/// <summary>
	/// Removes the id, ignoring unknown ones, then rescans the remaining subviews. The company info
	/// and left group reappear only when no remaining view needs them hidden.
	/// </summary>
	public void subViewClosed(int instance_id)
	{
		if(subview_dic.ContainsKey(instance_id))
		{
			subview_dic.Remove(instance_id);
		}

		bool company_info_hide = false;
		bool left_side_button_hide = false;
		foreach(KeyValuePair<int, int> subview in subview_dic)
		{
			if(subview.Value == 2)
			{
				company_info_hide = true;
			}
			if(subview.Value == 1)
			{
				company_info_hide = true;
				left_side_button_hide = true;
			}
		}

		if(!company_info_hide)
		{
			SceneLoader.MoneyVCmgr.showCompanyInfo(true);
		}
		if(!left_side_button_hide)
		{
			objLeftSideGroup.SetActive(true);
		}
	}

	/// <summary>
	/// Sends the company name at index 1 with the user's id and password, joined by "` ". The reply
	/// is parsed in the GET_OTHER_COMPANY_DATA branch.
	/// </summary>
	public void requestOtherCompanyData()
	{
		string param = string.Concat(gl.CompanyName[1], "` ",
			gl.UserID, "` ",
            gl.Passwd);

		RequestToServer("info/get_other_company_data.php", param, (int)REQUEST.GET_OTHER_COMPANY_DATA, 1);
	}

	/// <summary>
	/// Turns a confirmed message into a server request. Every paid action first compares its price
	/// with gl.Credit and shows message 58 when credit is short; confirming message 58 opens the
	/// in-app store.
	/// </summary>
	protected override void closeMessageYes(int message_index)
	{
		base.closeMessageYes(message_index);

		if (message_index == 22)
		{
			string param_str = "sample_user42" + "` " +
			gl.UserID + "` " +
			gl.Passwd;
			RequestToServer("change_user_info/remove_userinfo_in_channel.php", param_str, (int)REQUEST.WITHDRAW_CHANNEL, 1);
		}
		else if (message_index == 58)
		{
			LoadInAppVC();
		}
		else if (message_index == 77)
		{
			if (gl.Credit < request_slot_change_express_credit)
			{
				showDelayMessageBox(3, 58, null, false);
			}
			else
			{
				string param_str = gl.SlotRequestAirportIdx[selected_slot_idx, 0] + "` " +
					gl.SlotRequestAirportIdx[selected_slot_idx, 1] + "` " +
					gl.UserID + "` " +
					gl.Passwd;

				RequestToServer("airport/request_slot_change_express.php", param_str, (int)REQUEST.REQUEST_SLOT_URGENT, 1);
			}
		}
		else if (message_index == 172)
		{
			string param_str = Global.GetRequestID () + "` " +
				gl.SlotRequestAirportIdx[selected_slot_idx, 0] + "` " +
				gl.SlotRequestAirportIdx[selected_slot_idx, 1] + "` " +
				gl.UserID + "` " +
				gl.Passwd;

			RequestToServer ("airport/request_cancel_slot.php", param_str, (int)REQUEST.CANCEL_SLOT_REQUEST, 1);
        }
        else if (message_index == 171)
        {
            if (gl.Credit < slot_expand_credit)
            {
                showDelayMessageBox(3, 58, null, false);
            }
            else
            {
                string param_str = Global.GetRequestID() + "` " +
                    gl.UserID + "` " +
                    gl.Passwd;

                RequestToServer("airport/expand_slot_request.php", param_str, (int)REQUEST.EXPAND_SLOT_REQUEST, 1);
            }
        }
        else if (message_index == 50)
        {
            // Sends the cancel only if the stored delivery time still matches an order in the
            // list; otherwise no request is made.
            for (int i = 0; i < gl.PlaneDeliveryTime.Count; i++)
            {
                if (selected_airplane_delivery_time == gl.PlaneDeliveryTime[i])
                {
                    string param_str = gl.PlaneDeliveryTime[i] + "` " +
                        gl.UserID + "` " +
                        gl.Passwd;
                    RequestToServer("plane/cancel_plane_order.php", param_str, (int)REQUEST.CANCEL_PLANE_ORDER, 1);
                    break;
                }
            }
        }
        else if (message_index == 63)
        {
            if (gl.Credit < plane_order_change_express_credit)
            {
                showDelayMessageBox(3, 58, null, false);
            }
            else
            {
                string param_str = Global.GetRequestID().ToString() + "` " +
                    selected_airplane_delivery_time.ToString() + "` " +
                    gl.UserID + "` " +
                    gl.Passwd;

                RequestToServer("plane/order_change_express.php", param_str, (int)REQUEST.ORDER_PLANE_URGENT, 1);
            }
        }
        else if (message_index == 170)
        {
            if (gl.Credit < 100)
            {
                showDelayMessageBox(3, 58, null, false);
            }
            else
            {
                string param_str = Global.GetRequestID().ToString() + "` " +
                    gl.UserID + "` " +
                    gl.Passwd;

                RequestToServer("plane/expand_order_slot.php", param_str, (int)REQUEST.EXPAND_PLANE_ORDER, 1);
            }
        }
		else if (message_index == 164)
		{
			string param_str = gl.UserID + "` " +
				gl.Passwd;
			
			RequestToServer("airport/cancel_airport_build.php", param_str, (int)REQUEST.CANCEL_AIRPORT_BUILD, 1);
		}
		else if (message_index == 180)
		{
			g.game_mgr.logOut(GameManager.LOGOUT_TYPE.EXIT_BUTTON);
		}
		else if (message_index == 181)
		{
			NotificationManager.goToSettingActivity();
		}
		else if (message_index == 78)
		{
			if (gl.Credit < gl.OtherCompanyViewCredit)
			{
				showDelayMessageBox(3, 58, null, false);
			}
			else
			{
				string param_str = gl.UserID + "` " +
									gl.Passwd;

				RequestToServer("info/allow_competitor_detail.php", param_str, (int)REQUEST.ALLOW_COMPETITOR_DETAIL, 1);
			}
		}
	}

    /// <summary>
    /// Messages 23 and 117 are the withdrawal results shown with the flag true, and closing either
    /// one logs the user out.
    /// </summary>
    protected override void ChangeViewByMessageClose(int message_index)
    {
        base.ChangeViewByMessageClose(message_index);
        if (message_index == 23 || message_index == 117)
        {
            g.game_mgr.logOut(GameManager.LOGOUT_TYPE.REMOVE_USREINFO);
        }
    }

    /// <summary>
    /// Each reply is "` "-separated. Most branches check the last token for the success word and
    /// read values from the front. Any other reply is passed to showNetworkErrorMessage.
    /// </summary>
    protected override void ResponseFromServer(string content, int request_idx)
    {
        if (request_idx == (int)REQUEST.REQUEST_SLOT_URGENT)
        {
            string[] split_content = System.Text.RegularExpressions.Regex.Split(content, "` ");
            if (split_content[split_content.Length - 1].Equals("request_slot_change_express_ok"))
            {
                // The server returns the credit actually charged, which replaces the locally
                // quoted price. Setting the remaining seconds to 1 leaves the slot one second from
                // completion.
                int express_credit = int.Parse(split_content[0]);
                gl.Credit -= express_credit;
                gl.SlotRequestTime[selected_slot_idx] = DateFunc.getTimeSince(gl.CurrentTime, 1);
                gl.RemainSlotRequestSecond[selected_slot_idx] = 1;

                updateSlotRequestDisplay();
                UpdateMoneyView();
            }
            else
            {
                showNetworkErrorMessage(content);
            }
        }
        else if (request_idx == (int)REQUEST.CANCEL_SLOT_REQUEST)
        {
            if (content.Equals("request_cancel_ok"))
            {
                showMessageBox(1, 27);
                gl.SlotRequestTime[selected_slot_idx] = 0;
                gl.RemainSlotRequestSecond[selected_slot_idx] = 0;
                // Cancelling returns the requested slots to the airport's used count before the
                // request is zeroed. Example: used 40 with 6 requested becomes 34.
                gl.AirportInfo[gl.SlotRequestAirportIdx[selected_slot_idx, 0], gl.SlotRequestAirportIdx[selected_slot_idx, 1]].used_slot -= gl.UserAirport[gl.SlotRequestAirportIdx[selected_slot_idx, 0], gl.SlotRequestAirportIdx[selected_slot_idx, 1]].request_slot;
                gl.UserAirport[gl.SlotRequestAirportIdx[selected_slot_idx, 0], gl.SlotRequestAirportIdx[selected_slot_idx, 1]].request_slot = 0;

                updateSlotRequestDisplay();
                // 공항 표시 변경
                SceneLoader.Cmgr.SetCityLabel();
            }
            else
            {
                showNetworkErrorMessage(content);
            }
        }
        else if (request_idx == (int)REQUEST.EXPAND_SLOT_REQUEST)
        {
            if (content.Equals("expand_slot_request_ok"))
            {
                gl.User.request_slot_max++;
                gl.Credit -= slot_expand_credit;
                UpdateMoneyView();

                updateSlotRequestDisplay();
            }
            else
            {
                showNetworkErrorMessage(content);
            }
        }
        else if (request_idx == (int)REQUEST.CANCEL_PLANE_ORDER)
        {
            string[] split_content = System.Text.RegularExpressions.Regex.Split(content, "` ");
            if (split_content[split_content.Length - 1].Equals("cancel_plane_order_ok"))
            {
                // The cash and credit totals come from the server and replace the local values
                // instead of being adjusted.
                gl.CompanyCash = long.Parse(split_content[0]);
                gl.Credit = int.Parse(split_content[1]);

                for (int i = 0; i < gl.PlaneDeliveryTime.Count; i++)
                {
                    if (selected_airplane_delivery_time == gl.PlaneDeliveryTime[i])
                    {
                        // Example: planes with delivery times [A,B,A,C], cancelling A. Index 0
                        // matches and the shift gives [B,A,C,C]. Index 1 then matches and gives
                        // [B,C,C,C]. The count of 2 leaves [B,C].
                        int delete_cnt = 0;
                        // Every plane in the cancelled order is removed by shifting later entries
                        // down one slot; the entry moved into the current slot is checked next.
                        for (int plane_idx = 0; plane_idx < gl.PlaneNum[0] - delete_cnt; plane_idx++)
                        {
                            if (gl.Plane[0, plane_idx].delivery_time == gl.PlaneDeliveryTime[i])
                            {
                                delete_cnt++;
                                for (int j = plane_idx; j < gl.PlaneNum[0] - 1; j++)
                                {
                                    gl.CopyPlaneData(j, j + 1);
                                }
                                plane_idx--;
                            }
                        }
                        gl.PlaneNum[0] -= delete_cnt;
                        gl.PlaneDeliveryTime.RemoveAt(i);
                        gl.PlaneDeliverySecond.RemoveAt(i);
                        break;
                    }
                }
                // Called after planes are removed so the plane array's indexes match the new
                // order.
                gl.ResetPlaneArrayIndex(0);
                showDelayMessageBox(1, 157);
                UpdateMoneyView();

                updatePlaneOrderDisplay();
                updateValueText();

            }
            else
            {
                showNetworkErrorMessage(content);
            }
        }
        else if (request_idx == (int)REQUEST.ORDER_PLANE_URGENT)
        {
            if (content.Equals("order_change_express_ok"))
            {
                gl.Credit -= plane_order_change_express_credit;
                for (int i = 0; i < gl.PlaneDeliveryTime.Count; i++)
                {
                    if (selected_airplane_delivery_time == gl.PlaneDeliveryTime[i])
                    {
                        // The order and each of its planes get the same new delivery time, so they
                        // stay linked by value for updatePlaneOrderDisplay and later cancels.
                        gl.PlaneDeliveryTime[i] = DateFunc.getTimeSince(gl.CurrentTime, 1);
                        gl.PlaneDeliverySecond[i] = 1;
                        for (int j = 0; j < gl.PlaneNum[0]; j++)
                        {
                            if (gl.Plane[0, j].delivery_time == selected_airplane_delivery_time)
                            {
                                gl.Plane[0, j].delivery_time = gl.PlaneDeliveryTime[i];
                            }
                        }
                        break;
                    }
                }
                UpdateMoneyView();
            }
            else
            {
                showNetworkErrorMessage(content);
            }
        }
        else if (request_idx == (int)REQUEST.EXPAND_PLANE_ORDER)
        {
            if (content.Equals("expand_order_slot_ok"))
            {
                gl.User.order_plane_max++;
                gl.Credit -= 100;
                UpdateMoneyView();

                updatePlaneOrderDisplay();
            }
            else
            {
                showNetworkErrorMessage(content);
            }
        }
        else if (request_idx == (int)REQUEST.CANCEL_AIRPORT_BUILD)
        {
            // idx is a cursor through the reply tokens: cash, then credit, then the optional
            // airport fields.
            int idx = 0;
            string[] split_content = System.Text.RegularExpressions.Regex.Split(content, "` ");
            if (split_content[split_content.Length - 1].Equals("cancel_airport_build_ok"))
            {
				gl.CompanyCash = long.Parse (split_content[idx++]);
                gl.Credit = int.Parse(split_content[idx++]);
                gl.AirportBuildEndTurn = 0;

                if (gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].level == -2)
                {                   // Is used in the new being built.
                    gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].own = 0;
                    gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].owner = "National";
                    gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].name = split_content[idx++];
                    gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].code = split_content[idx++];

					// For airport index 0 the reply also carries level and background image, and
					// the city's exist flag is cleared; other airports get level −3 with no extra
					// tokens.
					if(gl.AirportBuildAirportIdx == 0)
					{
						gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].level = int.Parse(split_content[idx++]);
						gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].background_img = int.Parse(split_content[idx++]);
						gl.City[gl.AirportBuildCityIdx].exist = 0;
					}
					else
					{
						gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].level = -3;
					}
                }
                gl.AirportBuildCityIdx = 0;
                gl.AirportBuildAirportIdx = 0;
                showDelayMessageBox(1, 165);
                UpdateMoneyView();

                // 공항 건설 비활성화 공항 Widget  
                updateAirportBuildDisplay();
            }
            else
            {
                showNetworkErrorMessage(content);
            }
        }
        else if (request_idx == (int)REQUEST.WITHDRAW_CHANNEL)
        {
            if (content.Equals("remove_ok"))
            {
                // SAVE_CH is set to −1 and saved at once. The message shown depends on IsEndTurn,
                // and ChangeViewByMessageClose logs out when it closes.
                PlayerPrefs.SetInt("SAVE_CH", -1);
                PlayerPrefs.Save();
                if (gl.IsEndTurn)
                {
                    showDelayMessageBox(1, 117, null, true);
                }
                else
                {
                    showDelayMessageBox(1, 23, null, true);
                }
            }
            else
            {
                showNetworkErrorMessage(content, true);
            }
        }
        else if (request_idx == (int)REQUEST.GET_OTHER_COMPANY_DATA)
        {
            // The tokens are read strictly in order through idx, so the field order here must
            // match the reply exactly. The header is 18 tokens: 6 company values, 8 colours and 4
            // statistics. Each route takes 77 tokens and each plane 21.
            int idx = 0;
            string[] split_data = System.Text.RegularExpressions.Regex.Split(content, "` ");

            if (split_data[split_data.Length - 1].Equals("get_other_company_data_ok"))
            {
                gl.UserIDNum[1] = int.Parse(split_data[idx++]);
                gl.CompanyValue[1] = long.Parse(split_data[idx++]);
                gl.OtherUser.level = int.Parse(split_data[idx++]);
                gl.OtherUser.rank = int.Parse(split_data[idx++]);
                gl.CompanyLogoIndex[1] = int.Parse(split_data[idx++]);
                gl.MainCity[1] = int.Parse(split_data[idx++]);

                for (int i = 0; i < 8; i++)
                {
                    int color_value = int.Parse(split_data[idx++]);
                    // Each colour is a packed integer with one component per byte, lowest byte
                    // first. Example: 1715004 splits into 60, 43 and 26.
                    gl.CompanyPlaneColor[1, i, 0] = color_value % 256;
                    gl.CompanyPlaneColor[1, i, 1] = color_value / 256 % 256;
                    gl.CompanyPlaneColor[1, i, 2] = color_value / 65536 % 256;
                }

                gl.ServiceLevel[1] = float.Parse(split_data[idx++], System.Globalization.CultureInfo.InvariantCulture);
                gl.OtherUser.route_num = int.Parse(split_data[idx++]);
                gl.OtherUser.passenger_num = int.Parse(split_data[idx++]);
                gl.OtherUser.cargo_ton = int.Parse(split_data[idx++]);

                // All 4000 route slots are cleared first, so entries left over from an earlier,
                // longer competitor list do not survive past the new RouteNum.
                for (int i = 0; i < 4000; i++)
                {
                    gl.Route[1, i].idx = 0;
                }

                gl.RouteNum[1] = int.Parse(split_data[idx++]);
                for (int i = 0; i < gl.RouteNum[1]; i++)
                {
                    gl.Route[1, i].idx = int.Parse(split_data[idx++]);
                    gl.Route[1, i].classify = int.Parse(split_data[idx++]);
                    gl.Route[1, i].cs = int.Parse(split_data[idx++]);
                    gl.Route[1, i].stop_over = int.Parse(split_data[idx++]);

                    for (int j = 0; j < 2; j++)
                    {
                        gl.Route[1, i].city[j] = int.Parse(split_data[idx++]);
                        gl.Route[1, i].airport[j] = int.Parse(split_data[idx++]);
                    }

                    for (int j = 0; j < 5; j++)
                    {
                        gl.Route[1, i].plane_idx[j] = int.Parse(split_data[idx++]);
                    }

                    for (int j = 0; j < 3; j++)
                    {
                        gl.Route[1, i].fare[j] = int.Parse(split_data[idx++]);
                    }

                    gl.Route[1, i].schedule = int.Parse(split_data[idx++]);
                    gl.Route[1, i].cabin_service_set = int.Parse(split_data[idx++]);

                    for (int j = 0; j < 3; j++)
                    {
                        gl.RoutePre[1, i].fare[j] = int.Parse(split_data[idx++]);
                    }
                    gl.RoutePre[1, i].schedule = int.Parse(split_data[idx++]);
                    gl.RoutePre[1, i].cabin_service_set = int.Parse(split_data[idx++]);

                    gl.Route[1, i].satisfaction = int.Parse(split_data[idx++]);
                    gl.Route[1, i].fare_income = int.Parse(split_data[idx++]);
                    gl.Route[1, i].additional_income = int.Parse(split_data[idx++]);
                    gl.Route[1, i].personal_exp = int.Parse(split_data[idx++]);
                    gl.Route[1, i].depreciation_exp = int.Parse(split_data[idx++]);
                    gl.Route[1, i].flight_exp = int.Parse(split_data[idx++]);
                    gl.Route[1, i].slot_exp = int.Parse(split_data[idx++]);
                    gl.Route[1, i].fuel_exp = int.Parse(split_data[idx++]);
                    gl.Route[1, i].maintenance_exp = int.Parse(split_data[idx++]);

                    for (int j = 0; j < 3; j++)
                    {
                        gl.Route[1, i].occupancy_class[j] = int.Parse(split_data[idx++]);
                    }

                    for (int j = 0; j < 3; j++)
                    {
                        gl.RoutePre[1, i].occupancy_class[j] = int.Parse(split_data[idx++]);
                    }
                    for (int j = 0; j < 13; j++)
                    {
                        gl.Route[1, i].occupancy[j] = int.Parse(split_data[idx++]);
                    }

                    for (int j = 0; j < 13; j++)
                    {
                        gl.Route[1, i].passenger[j] = int.Parse(split_data[idx++]);
                    }

                    for (int j = 0; j < 13; j++)
                    {
                        gl.Route[1, i].profit[j] = int.Parse(split_data[idx++]);
                    }
                }

                // All 6000 plane slots are reset to idx 0 and route_idx −1 before filling, for the
                // same reason.
                for (int i = 0; i < 6000; i++)
                {
                    gl.Plane[1, i].idx = 0;
                    gl.Plane[1, i].route_idx = -1;
                }

                gl.PlaneNum[1] = int.Parse(split_data[idx++]);
                for (int i = 0; i < gl.PlaneNum[1]; i++)
                {
                    gl.Plane[1, i].idx = int.Parse(split_data[idx++]);
                    gl.Plane[1, i].model = int.Parse(split_data[idx++]);
                    gl.Plane[1, i].order_status = int.Parse(split_data[idx++]);
                    gl.Plane[1, i].value = int.Parse(split_data[idx++]);
                    gl.Plane[1, i].lifetime_left = int.Parse(split_data[idx++]);
                    gl.Plane[1, i].satisfaction = int.Parse(split_data[idx++]);
                    gl.Plane[1, i].engine = int.Parse(split_data[idx++]);
                    gl.Plane[1, i].coating = int.Parse(split_data[idx++]);
                    gl.Plane[1, i].speed = float.Parse(split_data[idx++], System.Globalization.CultureInfo.InvariantCulture);
                    gl.Plane[1, i].flight_range = int.Parse(split_data[idx++]);
                    gl.Plane[1, i].fuel_efficiency = float.Parse(split_data[idx++], System.Globalization.CultureInfo.InvariantCulture);

                    for (int j = 0; j < 3; j++)
                    {
                        gl.Plane[1, i].seat_num[j] = int.Parse(split_data[idx++]);
                    }

                    for (int j = 0; j < 3; j++)
                    {
                        gl.Plane[1, i].seat_pitch[j] = int.Parse(split_data[idx++]);
                    }

                    for (int j = 0; j < 3; j++)
                    {
                        gl.Plane[1, i].seat_classify[j] = int.Parse(split_data[idx++]);
                    }

                    gl.Plane[1, i].route_idx = int.Parse(split_data[idx++]);
                }

                for (int i = 0; i < 487; i++)
                {
                    gl.OtherUserPromotion[i] = 0;
                }
                // Promotions arrive as a count followed by (airport index, value) pairs. Only the
                // listed indexes become non-zero.
                int promotion_count = int.Parse(split_data[idx++]);
                for (int i = 0; i < promotion_count; i++)
                {
                    int airport_index = int.Parse(split_data[idx++]);
                    gl.OtherUserPromotion[airport_index] = int.Parse(split_data[idx++]);
                }

                for (int i = 0; i < 487; i++)
                {
                    gl.UserCity[1, i].branch = 0;
                    gl.UserCity[1, i].name_value = 0;
                }
                // User cities arrive as a count followed by (index, branch, name_value) triples
                // over the zeroed table.
                int user_city_count = int.Parse(split_data[idx++]);
                for (int i = 0; i < user_city_count; i++)
                {
                    int index = int.Parse(split_data[idx++]);
                    gl.UserCity[1, index].branch = int.Parse(split_data[idx++]);
                    gl.UserCity[1, index].name_value = float.Parse(split_data[idx++], System.Globalization.CultureInfo.InvariantCulture);
                }

                // History arrives as a count followed by (index, value, value) triples. This table
                // is not cleared first.
                int user_history_count = int.Parse(split_data[idx++]);
                for (int i = 0; i < user_history_count; i++)
                {
                    int index = int.Parse(split_data[idx++]);
                    gl.UserHistory[1, index, 0] = int.Parse(split_data[idx++]);
                    gl.UserHistory[1, index, 1] = int.Parse(split_data[idx++]);
                }

                gl.ResetPlaneArrayIndex(1);
                gl.ResetRouteArrayIndex(1);

                // With the data loaded, the switch button is shown and message 70 is raised,
                // toggling back to index 0 first if the competitor view is already current.
                showCompanyChange(true);
            }
            else
            {
                showNetworkErrorMessage(content);
            }
        }
		else if(request_idx == (int)REQUEST.ALLOW_COMPETITOR_DETAIL)
		{
			string[] split_content = System.Text.RegularExpressions.Regex.Split(content, "` ");
			if(split_content[split_content.Length - 1].Equals("allow_competitor_detail_ok"))
			{
				// The charged credit comes from the server. Setting IsCompetitorDetail lets the
				// replayed action open directly instead of asking again.
				int used_credit = int.Parse(split_content[0]);
				gl.Credit -= used_credit;
				UpdateMoneyView();

				gl.IsCompetitorDetail = true;

				if (selected_button_idx == 1)
					PlaneList();
				else if (selected_button_idx == 2)
					RouteList();
				else if (selected_button_idx == 3)
					AirportList();
				else if (selected_button_idx == 4)
					Report();
			}
			else
			{
				showNetworkErrorMessage(content);
			}
		}
    }
}
