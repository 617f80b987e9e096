/*
 * Runs the city promotion screen. initData counts the player's passenger routes touching the
 * selected city's three airports and prices four promotions from that count. updateView shows the
 * hotel, limousine and travel-agency options only if the selected airport has that facility.
 * Choosing an option the player can afford asks for confirmation with message 186; a yes sends the
 * request to the server. A successful reply marks the promotion on all three airports, spends a
 * card and the cost, refreshes any open views, and shows message 26, whose closing also closes the
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Etc.Classes.Lang;

public class Promotion : NetworkObject {

	public Text textTitle;
	public Text textPromotionNum;
	public Text textCity;
	public Text textRouteNum;
	public Text textBasicPromotionText;
	public Text textHotelPromotionText;
	public Text textLimousinePromotionText;
	public Text textTravelAgentPromotionText;
	public Image imageNationalFlag;
	public Button buttonBasicPromotion;
	public Button buttonHotelPromotion;
	public Button buttonLimousinePromotion;
	public Button buttonTravelAgentPromotion;

	private enum REQUEST : int
	{
		PROMOTE_CITY		=	0
	}

	/// <summary>
	/// Ranges from 1 to 4, for basic, hotel, limousine and travel agency; it is also
	/// promotion_cost's index plus 1.
	/// </summary>
	private int selected_promotion;
	private int passenger_route_num;
	private int[] promotion_cost = new int[4];

	void Start ()
	{
		initData ();
		updateView ();
	}

	void initData()
	{
		passenger_route_num = 0; 
		// Sums the routes of player 0 with classify 0 over airports 0, 1 and 2 of the selected
		// city.
		for(int _airport = 0; _airport < 3; _airport++)
		{
			passenger_route_num += getRouteNuminAirport(0, gl.SelectedCityforAirport, _airport, 0);
		}
		// Each cost is 3000 plus a per-route rate. For example, 4 routes give 5000, 6200, 5200 and
		// 5400.
		promotion_cost[0] = 3000 + passenger_route_num * 500;		
		promotion_cost[1] = 3000 + passenger_route_num * 800;		
		promotion_cost[2] = 3000 + passenger_route_num * 550;		
		promotion_cost[3] = 3000 + passenger_route_num * 600;		
	}

	private void updateText()
	{
		Lang lang_mgr = new Lang ("language", "promotion_" + gl.Language);
			
		textTitle.text = lang_mgr.getString ("promotion");
		textCity.text = gl.City[gl.SelectedCityforAirport].name;
		textPromotionNum.text = gl.PromotionCard.ToString ();
        textRouteNum.text = string.Format("{0} {1}", passenger_route_num, lang_mgr.getString("route"));
        textBasicPromotionText.text = lang_mgr.getString("basic");
        textHotelPromotionText.text = lang_mgr.getString("hotel");
        textLimousinePromotionText.text = lang_mgr.getString("limousine");
        textTravelAgentPromotionText.text = lang_mgr.getString("travel_agent");
    }

    private void updateView () {

		updateText ();

		imageNationalFlag.sprite = gl.createNationalFlagSprite (gl.SelectedCityforAirport);

		buttonBasicPromotion.GetComponentInChildren<Text> ().text = Currency.currencyDollorK (promotion_cost [0]);
		// Facility checks use only the selected airport, even though the promotion applies to all
		// three.
		if (gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].hotel > 0) {
			buttonHotelPromotion.gameObject.SetActive(true);
			buttonHotelPromotion.GetComponentInChildren<Text> ().text = Currency.currencyDollorK (promotion_cost [1]);
		} else {
			buttonHotelPromotion.gameObject.SetActive (false);
		}

		if (gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].limousine > 0) {
			buttonLimousinePromotion.gameObject.SetActive(true);
			buttonLimousinePromotion.GetComponentInChildren<Text> ().text = Currency.currencyDollorK (promotion_cost [2]);
		} else {
			buttonLimousinePromotion.gameObject.SetActive (false);
		}

		if (gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].travel_agency > 0) {
			buttonTravelAgentPromotion.gameObject.SetActive(true);
			buttonTravelAgentPromotion.GetComponentInChildren<Text> ().text = Currency.currencyDollorK (promotion_cost [3]);
		} else {
			buttonTravelAgentPromotion.gameObject.SetActive (false);
		}
	}
	
	public void OnBasicPromotion()
	{
		// With enough cash the confirmation question 186 is shown; otherwise error 44 is shown.
		if (gl.CompanyCash >= promotion_cost [0]) {
			selected_promotion = 1;
			showMessageBox (3, 186);
		} else {
			showMessageBox (2, 44);
		}
	}

	public void OnHotelPromotion()
	{
		if (gl.CompanyCash >= promotion_cost [1]) {
			selected_promotion = 2;
			showMessageBox (3, 186);
		} else {
			showMessageBox (2, 44);
		}
	}

	public void OnLimousinePromotion()
	{
		if (gl.CompanyCash >= promotion_cost [2]) {
			selected_promotion = 3;
			showMessageBox (3, 186);
		} else {
			showMessageBox (2, 44);
		}
	}

	public void OnTravelAgentPromotion()
	{
		if (gl.CompanyCash >= promotion_cost [3]) {
			selected_promotion = 4;
			showMessageBox (3, 186);
		} else {
			showMessageBox (2, 44);
		}
	}
	
	public void Close()
	{
		gl.PlaySound_ClosingPage ();
		gl.IsAirportSubView = false;

		// The parent is destroyed, removing the whole promotion UI.
		GameObject airport_ui_promotion = this.transform.parent.gameObject;
		Destroy (airport_ui_promotion);
	}

	private void requestCityPromotion()
	{
		// Fields are joined with a backtick and a space: city, promotion type, user ID and
		// password.
		string data = string.Format ("{0}` {1}` {2}` {3}", gl.SelectedCityforAirport, selected_promotion, gl.UserID, gl.Passwd);
		RequestToServer ("airport/promote_city.php", data, (int)REQUEST.PROMOTE_CITY);
	}

	protected override void closeMessageYes(int message_index)
	{		
		base.closeMessageYes (message_index);
		
		// Only a yes on confirmation 186 sends the request.
		if(message_index == 186){
			requestCityPromotion ();
		}
	}	

	protected override void ChangeViewByMessageClose(int message_index)
	{
		base.ChangeViewByMessageClose (message_index);
		//팝업창의 확인 눌렀을때 강제종료에 대한 예외처리...
		if (message_index == 26) {
			Close ();
		}
	}

	protected override void ResponseFromServer (string content, int request_idx)
	{
		if (request_idx == (int)REQUEST.PROMOTE_CITY) {
			if (content.Equals ("promote_city_ok")) {
				// Every airport of the city gets the same promotion type and starting turn.
				for (int i = 0; i < 3; i++) {
					gl.UserAirport [gl.SelectedCityforAirport, i].promotion = selected_promotion;
					gl.UserAirport [gl.SelectedCityforAirport, i].promotion_start_turn = gl.TurnNum;
				}

				gl.PromotionCard --;
				// selected_promotion is 1-based, so the cost index is one less.
				gl.CompanyCash -= promotion_cost [selected_promotion - 1];
				gl.PromotionCityNum++;

                // Each open view that shows promotion or money state is refreshed.
                if (SceneLoader.gl.IsAirportView)   
                {
                    SceneLoader.AirportScene._AirportUIManager._CityInfoManager.updateView();
                }

				if(g.route_management_vc != null) 
				{                
					g.route_management_vc.updateView ();
				}

				g.game_main_vc.updatePromotionButton ();

                if (gl.CityInfoOn && gl.SelectedCity >= 0)
                {
                    SceneLoader.Pmgr.UpdateCityInfo(gl.SelectedCity);
                }

                UpdateMoneyView();
                showMessageBox (1, 26, null, true);		//광고 행사를 시작했습니다!
			} else {
				showNetworkErrorMessage (content);
			}
		}
	}

	/* 도시의 공항에서 출발하는 노선수 체크 */
    private int getRouteNuminAirport(int _player, int _city, int _airport, int _classify)
    {
		// Counts routes of the given classify that have either endpoint at this city and airport.
		int cnt = 0;

		for(int i=0; i < gl.RouteNum[_player]; i++)
		{
			if(gl.Route[_player, i].classify == _classify){
				if((gl.Route[_player, i].city[0] == _city && gl.Route[_player, i].airport[0] == _airport) || (gl.Route[_player, i].city[1] == _city && gl.Route[_player, i].airport[1] == _airport)){
					cnt++;
				}
			}
		}

        return cnt;
    }
}
