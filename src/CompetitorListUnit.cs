/*
 * Fills one row of a route's competitor list with one competitor entry from the shared global
 * state, and passes the row's button presses back to the owning list. Init must run first. It
 * caches the global object and the owning CompetitorList, and UpdateUnit later reads that list's
 * sprites and FareType. UpdateUnit reads entry main_idx of gl.CompetitorRoute under
 * gl.MakeRouteIdx, writes text, badges and colors, and then decides which buttons stay visible.
 * The click handlers send the stored main_idx back, so each acts on the entry the row last
 * displayed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



public class CompetitorListUnit : ScrollViewUnit
{
	public	Image	imageCodeShare;

	public	Text	textCompany;
	public	Text	textPlane;
	public	Text	textSchedule;
	public	Text	textFare;
	public	Text	textSatisfaction;
	public	Text	textOccupancy;
	public	Text	textPassenger;
	public	Text	textProfit;
	public	Text	textNameValue;

	public	Image	imageAlliance;

	public	Button	buttonView;
	public	Button	buttonMail;
	public	Button	buttonCodeShare;

	public	Button	buttonPromo;
	public	Button	buttonPromoCity;
	
	/// <summary>
	/// Owning list, cast from the controller given to Init; it is null when that controller is
	/// another type.
	/// </summary>
	private	CompetitorList	competitor_list;

	private	Global	gl;

	public override void Init (MonoBehaviour _unit_controller)
	{
		base.Init (_unit_controller);
		
		gl	= SceneLoader.gl;
		
		competitor_list	= _unit_controller as CompetitorList;
	}
	
	public override void UpdateUnit (int main_idx)
	{
		// Overwritten on every call so the click handlers report the entry now shown rather than
		// an earlier one.
		this.main_idx	= main_idx;
		
		textCompany.text	= gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].company_name;
		
		// Badge priority: cs 2 or 4 shows the code-share sprite even when stop-overs exist;
		// otherwise a stop_over of 1 picks the first stop-over sprite and any larger value the
		// second; with neither, the badge is hidden.
		if ( gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].cs == 2 || gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].cs == 4 ) {
			imageCodeShare.sprite	= competitor_list.spriteCodeShare;
			imageCodeShare.gameObject.SetActive( true );
		}else	if ( gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].stop_over > 0 ) {
			if ( gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].stop_over == 1 ) {
				imageCodeShare.sprite	= competitor_list.spriteStopOver1;
			}else{ 
				imageCodeShare.sprite	= competitor_list.spriteStopOver2;
			}
			imageCodeShare.gameObject.SetActive( true );
		}else{
			imageCodeShare.gameObject.SetActive( false );
		}
		
		// model has five slots, where a negative value means empty. Slot 0 names the plane, and
		// the count covers slots 1 to 4 but is appended only when slot 1 is filled. Example: {3,
		// 5, -1, 7, -1} shows plane 3's name plus " + 2", while {3, -1, 5, -1, -1} shows the name
		// alone.
		if ( gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].model[0] >= 0 ) {
			textPlane.text	= gl.PlaneInfo[gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].model[0]].name;
			
			int num	= 0;
			for ( int i=1; i<5; i++ ) {
				if ( gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].model[i] >= 0 ) {
					num++;
				}
			}
			if ( gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].model[1] >= 0 ) {
				textPlane.text	+= " + " + num.ToString();
			}
		}else	if ( gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].cs != 2 ) {
			textPlane.text	= "No plane";
		}else{
			textPlane.text	= string.Empty;
		}
		
		textSchedule.text	= gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].schedule.ToString();
		
		// Reference fare between the route's two cities. An existing route takes them from the
		// player's selected route, and a new route from consecutive CityForRoute slots starting at
		// MakeRouteIdx.
		int basic_fare	= 0;
		if ( !gl.IsNewRoute ) {
			basic_fare	= gl.GetBasicFare( gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.IsCargo );
		}else{
			basic_fare	= gl.GetBasicFare( gl.CityForRoute[gl.MakeRouteIdx], gl.CityForRoute[gl.MakeRouteIdx+1], gl.IsCargo );
		}
		// The reference is raised only when slot 0 holds a plane index above zero equal to the
		// Concorde constant; the int cast truncates, so 400 becomes 1000 and 401 becomes 1002.
		if ( gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].model[0] > 0 ) {
			if ( gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].model[0] == GameConstants.Concorde_Idx ) {
				basic_fare	= (int)( basic_fare * 2.5f );
			}
		}
		
		int fare 		= gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].fare[0];
		int fare_2nd	= gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].fare[1];
		int fare_3rd	= gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].fare[2];
		
		// Each fare is compared with its own reference: fare[0] against basic, fare[1] against 2.5
		// times basic, fare[2] against 5 times basic. Example: basic 400 with fares 600, 1500 and
		// 1000 gives 1.50, 1.50 and 0.50.
		float fare_percent			= (float)fare / (float)basic_fare;
		float fare_2nd_percent		= fare_2nd / ( basic_fare * 2.5f );
		float fare_3rd_percent		= fare_3rd / ( basic_fare * 5.0f );
		
		// FareType 1 shows the ratios, and any other value shows the raw fares. In both modes a
		// zero prints a dash, and the second and third parts begin with a slash, giving cells like
		// "1.50/ - /0.50".
		if ( competitor_list.FareType == 1 ) {
			string fare_string		= fare_percent == 0 ? " - " : string.Format("{0:0.00}", fare_percent);
			string fare_2nd_string	= fare_2nd_percent == 0 ? "/ - " : string.Format("/{0:0.00}", fare_2nd_percent);
			string fare_3rd_string	= fare_3rd_percent == 0 ? "/ - " : string.Format("/{0:0.00}", fare_3rd_percent);
		
			textFare.text	= fare_string + fare_2nd_string + fare_3rd_string;
		}else{
			string fare_string		= fare == 0 ? " - " : string.Format("{0}", fare);
			string fare_2nd_string	= fare_2nd == 0 ? "/ - " : string.Format("/{0}", fare_2nd);
			string fare_3rd_string	= fare_3rd == 0 ? "/ - " : string.Format("/{0}", fare_3rd);
		
			textFare.text	= fare_string + fare_2nd_string + fare_3rd_string;
		}
		
		textSatisfaction.text	= gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].satisfaction.ToString() + "%";
		// Satisfaction below 30 percent is drawn in red, and anything else in gray.
		if ( gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].satisfaction < 30 ) {
			textSatisfaction.color	= ImageColor._Red;
		}else{
			textSatisfaction.color	= ImageColor._Gray;
		}

		textOccupancy.text	= gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].occupancy.ToString() + "%";
		textPassenger.text	= Currency.currency( gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].passenger );
		
			textProfit.text = "$" + Currency.currencyL(gl.CompetitorRoute [gl.MakeRouteIdx, main_idx].profit);

		
		// Both name_value entries are printed with one decimal and joined by a slash, e.g.
		// "3.5/2.0".
		textNameValue.text	= string.Format("{0:0.0}/{1:0.0}", gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].name_value[0], gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].name_value[1]);

		// Only a result above -1 is used as an index into gl.Alliance; the sprite path ends with
		// that alliance's logo_idx.
		if ( gl.getAllianceArrayIndex( gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].alliance_id ) > -1 ) {
			imageAlliance.enabled	= true;

			imageAlliance.GetComponent<Image>().sprite	= Resources.Load<Sprite>( "Sprite/Logo/logo_alliance_" + gl.Alliance[gl.getAllianceArrayIndex( gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].alliance_id )].logo_idx );
		}else{
			imageAlliance.enabled	= false;
		}

		// All three buttons are made visible again on every call, so the rules below only hide
		// them and nothing carries over from the entry the row showed before.
		buttonView.gameObject.SetActive( true );
		buttonMail.gameObject.SetActive( true );
		buttonCodeShare.gameObject.SetActive( true );
		
		// On an existing route, row 0 whose route cs is not 1 gets one of two name colors, chosen
		// by whether start_turn equals the current turn. On its start turn its stats are blanked
		// and "New" is shown. Its view, mail, code-share and promo buttons are hidden, though the
		// promotion check below can show the promo button again.
		if ( main_idx == 0 && !gl.IsNewRoute && gl.Route[0, gl.SelectedRoute].cs != 1 ) {
			if ( gl.Route[0, gl.SelectedRoute].start_turn != gl.TurnNum ) {
				textCompany.color	= new Color( 0.94902f, 0.396078f, 0.133333f );
			}else{
				textCompany.color			= new Color( 0.0f, 0.447058f, 0.211764f );
				
				textSatisfaction.text		= "New";
				textOccupancy.text			= string.Empty;
				textProfit.text				= string.Empty;
				textPassenger.text			= string.Empty;
				textNameValue.text			= string.Empty;
			}

			buttonView.gameObject.SetActive( false );
			buttonMail.gameObject.SetActive( false );
			buttonCodeShare.gameObject.SetActive( false );
			buttonPromo.gameObject.SetActive( false );
		}

		// The code-share button survives only for a new-route entry viewed with
		// IsViewCompetitorFromMakeRoute set, with cs of 0 or less, no stop-overs, and the same
		// nonzero alliance as the player; failing any one of these hides it.
		if ( gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].cs > 0 || gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].alliance_id != gl.User.alliance_id || gl.User.alliance_id == 0 || !gl.IsNewRoute || !gl.IsViewCompetitorFromMakeRoute || gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].stop_over > 0 ) {
			buttonCodeShare.gameObject.SetActive( false );
		}
		// A new route whose third CityForRoute slot is filled also hides the code-share button.
		if ( gl.IsNewRoute && gl.CityForRoute[2] > -1 ) {
			buttonCodeShare.gameObject.SetActive( false );
		}

		// Promotion is evaluated only when the code-share button ended up hidden; a visible
		// code-share button always hides the promo button.
		if ( !buttonCodeShare.gameObject.activeSelf ) {
			if ( main_idx == 0 && !gl.IsNewRoute ) {
				// On an existing route, row 0 reads promotions from the player's airports at both route ends. When only
				// one end has a promotion, that city's name is shown, and when both do, "All" is
				// shown.
				if ( gl.UserAirport[gl.Route[0, gl.SelectedRoute].city[0], 0].promotion > 0 || gl.UserAirport[gl.Route[0, gl.SelectedRoute].city[1], 0].promotion > 0 ) {
					buttonPromo.gameObject.SetActive( true );
					
					if ( gl.UserAirport[gl.Route[0, gl.SelectedRoute].city[0],0].promotion == 0 ) {
						buttonPromoCity.transform.Find("Text").GetComponent<Text>().text		= gl.City[gl.Route[0, gl.SelectedRoute].city[1]].name;
					}else	if ( gl.UserAirport[gl.Route[0, gl.SelectedRoute].city[1],0].promotion == 0 ) {
						buttonPromoCity.transform.Find("Text").GetComponent<Text>().text		= gl.City[gl.Route[0, gl.SelectedRoute].city[0]].name;
					}else{
						buttonPromoCity.transform.Find("Text").GetComponent<Text>().text		= "All";
					}
				}else{
					buttonPromo.gameObject.SetActive( false );
				}
			}else{
				// Other rows read promotion cities from the competitor entry itself. A value of 0
				// or less counts as none, and a positive value is used directly as an index into
				// gl.City.
				Debug.Log( "pro A : " + gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].promotion_city[0] + " / pro B : " + gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].promotion_city[1] );
				if ( gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].promotion_city[0] > 0 || gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].promotion_city[1] > 0 ) {
					buttonPromo.gameObject.SetActive( true );
					
					if ( gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].promotion_city[0] <= 0 ) {
						buttonPromoCity.transform.Find("Text").GetComponent<Text>().text		= gl.City[gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].promotion_city[1]].name;
					}else	if ( gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].promotion_city[1] <= 0 ) {
						buttonPromoCity.transform.Find("Text").GetComponent<Text>().text		= gl.City[gl.CompetitorRoute[gl.MakeRouteIdx, main_idx].promotion_city[0]].name;
					}else{
						buttonPromoCity.transform.Find("Text").GetComponent<Text>().text		= "All";
					}
				}else{
					buttonPromo.gameObject.SetActive( false );
				}
			}
		}else{
			Debug.Log( "Promotion non Check" );
			buttonPromo.gameObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// Passes the main_idx set by the last UpdateUnit call to the owning list.
	/// </summary>
	public void ViewOtherCompany()
	{
		competitor_list.SelectView( main_idx );
	}
	
	public void SendMail()
	{
		competitor_list.SelectMail( main_idx );
	}
	
	public void RequestCodeShare()
	{
		competitor_list.SelectCodeShare( main_idx );
	}
	
	public void Promotion()
	{
		// Toggles the promotion city label, so repeated presses open and close it.
		buttonPromoCity.gameObject.SetActive( !buttonPromoCity.gameObject.activeSelf );
	}
	
	public void ClosePromotion()
	{
		buttonPromoCity.gameObject.SetActive( false );
	}
	
}
