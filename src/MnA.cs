/*
 * Lists companies up for M&A auction. On Start it loads the bidding language table and requests
 * the list, then parses the backtick-separated reply into mna_company, sorts it by bid_end_turn
 * and passes the count to the scroll view. Row buttons record the chosen index before opening the
 * bidding view or requesting that company's details. Confirming message 182 sends a takeover
 * request for the selected company. On success the company value is deducted from cash, and
 * closing message 26 destroys the parent view.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.UI;

using Etc.Classes.Lang;

/**
 * 메뉴에서 보이는 M&A 뷰
 */
public class MnA : NetworkObject
{
	private enum REQUEST
	{
		GET_MNA_LIST,		// M&A목록 갱신
		TAKEOVER_COMPANY  // 회사 인수
	}

	/** 구조체 */
	public class mna_company_unit
	{
		public int company_idx;
		public String company_name;
		public int logo_idx;
		public int passenger_plane_num;
		public int cargo_plane_num;
		public int passenger_route_num;
		public int cargo_route_num;
		public int passenger_num;
		public int cargo_ton;
		public int profit;
		public long company_value;
		public int bidder;
		public long min_bid_price;
		public int bid_end_turn;
	}

	public List<mna_company_unit> mna_company = new List<mna_company_unit>();

	/** 텍스트 */
	public Text textAirplaneText;
	public Text textRouteText;
	public Text textPassengerText;
	public Text textCargoText;
	public Text textProfitText;

	/** 스크롤뷰 */
	public ScrollViewController scrollView;

	/** 전체 항목 */
	private int total_item_num;

	/** 언어 텍스트 객체 */
	[HideInInspector]public Lang lang;

	/** 선택한 회사 아이템 인덱스 */
	[HideInInspector] public int selected_company_idx;

	private void Start()
	{
		g.mna_vc = this;

		updateText();

		requestMnAlist();
	}

	private void updateText()
	{
		if (gl == null)
			return;

		lang = new Lang("language", "mna_bidding_" + gl.Language.ToString());
	}

	/** 인수 버튼 눌렀을 때 */
	public void OnBidCompany(int unit_idx)
	{
		gl.PlaySound_ClickButton();

		// The index refers to mna_company after GetOrder has sorted it. closeMessageYes and the
		// takeover reply read it later.
		selected_company_idx = unit_idx;
		Instantiate(Resources.Load("SubView/Investment/MnABiddingVC") as GameObject);
	}

	/** 자세히보기 버튼 눌렀을 때 */
	public void OnViewCompany(int unit_idx)
	{
		gl.PlaySound_ClickButton();
		// Puts the name into CompanyName slot 1 and marks the other user as an M&A company before
		// the main view requests its data.
		gl.CompanyName[1] = mna_company[unit_idx].company_name;
		gl.OtherUser.is_mna_user = true;
		g.game_main_vc.requestOtherCompanyData();
	}

	// 인수경매 목록 다시 읽어옴
	private void requestMnAlist()
	{
		//전송
		string str;
		str = gl.UserID + "` " + (gl.Passwd);
		RequestToServer("mna/get_mna_list.php", str, (int)REQUEST.GET_MNA_LIST, 1);
	}

	protected override void closeMessageYes(int message_index)
	{
		base.closeMessageYes(message_index);
		if (message_index == 182)
		{
			// 인수완료 메시지
			//전송
			string str;
			// Sends a fresh request ID, the company name, the user ID and the password, separated
			// by backtick-space.
			str = Global.GetRequestID() + "` " + mna_company[selected_company_idx].company_name + "` " + (gl.UserID) + "` " + (gl.Passwd);
			RequestToServer("mna/takeover_company.php", str, (int)REQUEST.TAKEOVER_COMPANY, 1);
		}
	}

	protected override void ChangeViewByMessageClose(int message_index)
	{
		base.ChangeViewByMessageClose(message_index);
		if (message_index == 26)
		{
			Destroy(gameObject.transform.parent.gameObject);
		}
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		if (request_idx == (int)REQUEST.GET_MNA_LIST)
		{
			int idx = 0;
			// Reply layout is the count, then 14 fields per company (company_value comes before
			// profit), then the user's bid index, then company ID and bid price only when that
			// index is above 0, and finally get_mna_list_ok. With a count of 2, company fields
			// fill tokens 1 to 28 and the bid index is token 29.
			string[] token = Regex.Split(content, "` ");
			if (token[token.Length - 1].Equals("get_mna_list_ok"))
			{
				total_item_num = int.Parse(token[idx++]);

				for (int i = 0; i < total_item_num; i++)
				{
					mna_company_unit unit = new mna_company_unit();
					unit.company_idx = int.Parse(token[idx++]);
					unit.company_name = token[idx++];
					unit.logo_idx = int.Parse(token[idx++]);
					unit.passenger_plane_num = int.Parse(token[idx++]);
					unit.cargo_plane_num = int.Parse(token[idx++]);
					unit.passenger_route_num = int.Parse(token[idx++]);
					unit.cargo_route_num = int.Parse(token[idx++]);
					unit.passenger_num = int.Parse(token[idx++]);
					unit.cargo_ton = int.Parse(token[idx++]);
					unit.company_value = long.Parse(token[idx++]);
					unit.profit = int.Parse(token[idx++]);
					unit.min_bid_price = long.Parse(token[idx++]);
					unit.bid_end_turn = int.Parse(token[idx++]);
					unit.bidder = int.Parse(token[idx++]);
					mna_company.Add(unit);
				}

				gl.CompanyBid.idx = int.Parse(token[idx++]);
				if (gl.CompanyBid.idx > 0)
				{
					gl.CompanyBid.company_id = int.Parse(token[idx++]);
					gl.CompanyBid.bid_price = long.Parse(token[idx++]);
				}

				// The scroll view is given the Canvas found two parents up.
				Canvas canvas = transform.parent.parent.GetComponent<Canvas>();
				scrollView.Init(canvas, this, (int)ScrollViewController.VIEW_TYPE.MNA, total_item_num, GetOrder());
			}
			else
			{
				this.showNetworkErrorMessage(content, false);
			}
		}
		else if (request_idx == (int)REQUEST.TAKEOVER_COMPANY)
		{
			string[] token = Regex.Split(content, "` ");
			if (token[token.Length - 1].Equals("takeover_company_ok"))
			{
				// The first token becomes mna_user_idx, and cash is then reduced by the selected
				// entry's company_value.
				gl.User.mna_user_idx = int.Parse(token[0]);

				gl.CompanyCash -= mna_company[selected_company_idx].company_value;
				UpdateMoneyView();

				showDelayMessageBox(1, 26, null, true);
			}
			else
			{
				this.showNetworkErrorMessage(content, false);
			}
		}
	}

	private int[] GetOrder()
	{
		int[] leftCompanyOrder = new int[mna_company.Count];

		// Sorts in place with the largest bid_end_turn first, so 5, 9, 7 becomes 9, 7, 5.
		// List.Sort is unstable, so ties may change order.
		mna_company.Sort(delegate(mna_company_unit x, mna_company_unit y)
		{
			if (x.bid_end_turn > y.bid_end_turn)
			{
				return -1;
			}
			else if (x.bid_end_turn < y.bid_end_turn)
			{
				return 1;
			}
			return 0;
		});

		// Returns the identity order 0 to n-1, so row i maps straight to the sorted
		// mna_company[i].
		for (int i = 0; i < leftCompanyOrder.Length; i++)
		{
			leftCompanyOrder[i] = i;
		}

		return leftCompanyOrder;
	}
}
