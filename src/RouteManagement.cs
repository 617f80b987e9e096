/*
 * Runs the detail screen for one route: it picks which route to show from a filtered list, fills
 * every label, arrow and button from the shared game data in gl, and sends route edits to the
 * server. Start registers the screen in g and calls viewDidLoad, which limits controls by viewing
 * company and by the screen that opened this one. It then calls updateAll, which rebuilds the
 * filtered route list, loads localized labels, redraws the view and, for company 0, recounts the
 * planes that could be assigned. Button handlers open other screens, step through the list, or ask
 * for confirmation in message boxes. Confirmed actions go out through RequestToServer with a
 * REQUEST code, and ResponseFromServer applies the matching change to gl before redrawing.
 */
using UnityEngine;
using UnityEngine.UI;

public class RouteManagement : NetworkObject
{
	#region Enum, Const
	/// <summary>
	/// Request codes passed to RequestToServer and matched again in ResponseFromServer, so each
	/// reply is handled by the branch for the request that caused it; the values only need to be
	/// distinct.
	/// </summary>
	private enum REQUEST
	{
		CLOSE_ROUTE = 0,
		DISCONNECT_CODE_SHARE, 
		SWAP_CITIES, 
		CHANGE_FAVORITE, 
		CHANGE_AIRPORT,
	}


	/// <summary>
	/// Screen that opened this one. viewDidLoad hides the list arrows for any value other than
	/// None, and Back and ChangeViewByMessageClose choose where to return from it.
	/// </summary>
	public enum FromViewType
	{
		None = 0,
		GameMain,
		PlaneDetail,
		Mail
	}

	/// <summary>
	/// Static so that the opener can set it before this screen is created. Back, Close and the
	/// route-closed handler reset it to None; otherwise the next opening would keep the old mode.
	/// </summary>
	public static FromViewType FromView = FromViewType.None;

	/// <summary>
	/// Capacity of the route cache: getRouteByType writes one entry per matching route, so the
	/// current company's route count must stay at or below this.
	/// </summary>
	private const int Max_Route_Number = 4000;
	#endregion

	#region Variables
	public Text textTitle;
	public Text textStartCity, textStartAirport;
	public Button buttonStartAirport;
	public Image imageStartAirport;
	public Text textEndCity, textEndAirport;
	public Button buttonEndAirport;
	public Image imageEndAirport;
	public Image imageStopOver;
	public Image imageCodeShare;
	public Image imagePromo0, imagePromo1;
	public Text textDistance, textFlightTime;
	public Button buttonSwap;
	public Button buttonBack, buttonLeft, buttonRight;

	public Image imageNewRoute;
	public Text textNewRouteText;
	public Text textPlaneAssignmentText;
	public Text textRouteOperationText;
	public Text textProfitStateText;
	public Text textProfitText, textProfit;
	public Image imageProfitVariation;
	public Text textProfitVariation;
	public Text textPassengerText, textPassenger;
	public Image imagePassengerVariation;
	public Text textPassengerVariation;
	public Text textSatisfactionText, textSatisfaction;

	public Text textOccupancyText, textOccupancy;
	public Image imageOccupancyVariation;
	public Text textOccupancyVariation;

	public Image imageEcoState, imageBusState, imageFirstState;
	/// <summary>
	/// Indexed by seat class 0 to 2, the same order as fare, occupancy_class and the economy,
	/// business and first rows used in updateView.
	/// </summary>
	public Text[] textClassPer;
	public Text[] textClassPerVarication;
	public Image[] imageClassPerVarication;
	public Sprite spriteArrowUp, spriteArrowDown;
	public Sprite spriteStopOver1, spriteStopOver2, spriteCargo;

	public Button buttonSetAirplanes;
	public Text textAirplaneSquad;

	public Button buttonSetSchedules;
	public Text textSchedulesText, textSchedules;
	public Image imageSchedulesVariation;
	public Text textSchedulesVariation;
	public Text textFareText;
	public Image imageEcoCost;
	public Text textEcoCost, textEcoRate;
	public Image imageEcoCostVariation;
	public Text textEcoCostVariation;
	public Image imageBusCost;
	public Text textBusCost, textBusRate;
	public Image imageBusCostVariation;
	public Text textBusCostVariation;
	public Image imageFirstCost;
	public Text textFirstCost, textFirstRate;
	public Image imageFirstCostVariation;
	public Text textFirstCostVariation;

	public Button buttonSetService;
	public GameObject _RouteService;
	public Text textServiceText, textServiceSatisfaction;

	public Button	 buttonCompetitors;
	public Text textCompetitorsText, textCompetitors;

	public Button buttonFavorite;
	public Button buttonCloseRoute;

    public GameObject FrameRouteMarking;

	/// <summary>
	/// One toggle per route end: index 0 is the start city and index 1 is the end city, matching
	/// city[i] and airport[i] of the route.
	/// </summary>
	public Button[] buttonChangeAirport = new Button[2];
	public RectTransform[] rectTrChangeAirportBg = new RectTransform[2];
	/// <summary>
	/// Option buttons in pairs, at i*2 and i*2+1 for end i. A city has up to three airports and the
	/// current one is never offered, so two buttons per end are enough.
	/// </summary>
	public Button[] buttonChangeAirportIndex = new Button[4];
	/// <summary>
	/// Index 0 is shown for an unmarked route and index 1 for a marked one, which updateView then
	/// tints by marking number.
	/// </summary>
	public Sprite[] spriteFavorite = new Sprite[2];

	/// <summary>
	/// One label per plane slot; a route has five slots, and empty slots get an empty string.
	/// </summary>
	public Text[] textAirplanes = new Text[5];

	// Change Airport의 활성화 여부
	bool[] change_airport_active = new bool[2];

	float range;
	/// <summary>
	/// Number of filled plane slots on the selected route. planeCheck sets it and updateView shows
	/// it as the squad size.
	/// </summary>
	int plane_num;

	/// <summary>
	/// Indexes into gl.Route of the routes that pass the current filter, in ascending route order.
	/// Only the first total_item_num entries are valid after getRouteByType.
	/// </summary>
	int[] route = new int[Max_Route_Number];
	#endregion


	int changed_schedule;

	#region unity function
	/// <summary>
	/// viewDidLoad runs before updateAll, so entry-point restrictions are applied first. updateView
	/// sets several of the same buttons again afterwards, and its settings are the ones that
	/// remain.
	/// </summary>
	void Start()
	{
		g.route_management_vc = this;
		FrameRouteMarking.SetActive (false);
		for (int i = 0; i < 2; i++) {
			change_airport_active [i] = false;
		}

        viewDidLoad();
        updateAll();
	}
	#endregion


	#region View Control
	/// <summary>
	/// Applies limits that depend only on who is viewing and where the screen came from, not on the
	/// selected route.
	/// </summary>
	void viewDidLoad()
	{
		// Any company index other than 0 gets read-only controls: the edit buttons are disabled,
		// the close button is hidden and the airport buttons are greyed out and made
		// non-interactive.
		if( gl.CompanyIndex != 0 )
		{
			SetGui.SetButtonDisable( buttonSetAirplanes );
			SetGui.SetButtonDisable( buttonSetSchedules );
			SetGui.SetButtonDisable( buttonSetService );
			SetGui.SetButtonDisable( buttonCompetitors );
			buttonCloseRoute.gameObject.SetActive(false);
			
			buttonStartAirport.interactable = false;
			buttonEndAirport.interactable = false;
			imageStartAirport.color = Color.gray;
			imageEndAirport.color = Color.gray;
		}


		// Left and Right step through gl.ItemOrder, which updateView uses only when FromView is
		// None, so the arrows are hidden for every other entry point. Mail entry also hides
		// navigation, airport and edit controls.
		if (FromView != FromViewType.None)
		{
			buttonLeft.gameObject.SetActive(false);
			buttonRight.gameObject.SetActive(false);

			if (FromView == FromViewType.Mail) 
			{
				buttonBack.gameObject.SetActive(false);
				buttonStartAirport.gameObject.SetActive(false);
				buttonEndAirport.gameObject.SetActive(false);
				imageStartAirport.gameObject.SetActive(false);
				imageEndAirport.gameObject.SetActive(false);
				SetGui.SetButtonDisable(buttonSwap);

				buttonSetAirplanes.gameObject.SetActive(false);
				buttonSetSchedules.gameObject.SetActive(false);
				buttonSetService.gameObject.SetActive(false);
				buttonCloseRoute.gameObject.SetActive(false);
			}
		}


	}

	/// <summary>
	/// Check the available planes.
	/// </summary>
	int available_planes;
	/// <summary>
	/// Set when any plane already assigned to the route has the model GameConstants.Concorde_Idx.
	/// </summary>
	bool selected_concorde;
	/// <summary>
	/// Holds up to 500 candidate indexes into gl.Plane[0, ...]; the second scan stops when 500 are
	/// collected.
	/// </summary>
	int[] available_plane_list = new int[500];
	/// <summary>
	/// Counts and lists the planes that SetAirplanes may offer, reading company 0 data only. It
	/// also prepares gl.SelectedPlanes, gl.SelectedPlaneNum, gl.IsCargo and gl.CityForRoute for an
	/// existing route. For a route being opened it gives the new record an idx and selects it.
	/// SetAirplanes opens plane selection only when available_planes is above zero.
	/// </summary>
	void checkAvailablePlanes()
	{
		available_planes = 0;

		selected_concorde = false;
		
		// 신규 개설 루트의 경우에는, 속해 있던 남는 비행기로 할 수 있는 경우도 있으니, 검토해볼 것.
		if( !gl.IsNewRoute )
		{
			// 이미 개설된 노선
			gl.SelectedPlaneNum = 0;
			
			// A slot value above zero is a plane id, converted to an array position with
			// getPlaneArrayIndex. An empty slot is stored as -1 so that SelectedPlanes keeps five
			// positions.
			for( int i = 0; i < 5; i++ )
			{
				if( gl.Route[0, gl.SelectedRoute].plane_idx[i] > 0 )
				{
					gl.SelectedPlanes[i] = gl.getPlaneArrayIndex(gl.Route[0, gl.SelectedRoute].plane_idx[i]);
					if( gl.Plane[0, gl.SelectedPlanes[i]].model == GameConstants.Concorde_Idx ) selected_concorde = true;
					gl.SelectedPlaneNum++;
				}
				else
				{
					gl.SelectedPlanes[i] = -1;
				}
			}
			
			// classify is 0 for passenger and 1 for cargo, the same convention used for plane_type
			// below.
			gl.IsCargo = gl.Route[0, gl.SelectedRoute].classify;
			
			// A stop-over trip is stored as two consecutive records: stop_over 1 marks the first
			// leg, whose next record is the second leg, and stop_over 2 marks the second leg,
			// whose previous record is the first. For legs A-B at index 5 and B-C at 6, viewing
			// either record gives CityForRoute A, B, C. A direct route gets -1 as the third city.
			if( gl.Route[0, gl.SelectedRoute].stop_over == 0 )
			{
				gl.CityForRoute[0] = gl.Route[0,gl.SelectedRoute].city[0];
				gl.CityForRoute[1] = gl.Route[0,gl.SelectedRoute].city[1];
				gl.CityForRoute[2] = -1;
			}
			else if( gl.Route[0, gl.SelectedRoute].stop_over == 1 )
			{
				gl.CityForRoute[0] = gl.Route[0,gl.SelectedRoute].city[0];
				gl.CityForRoute[1] = gl.Route[0,gl.SelectedRoute].city[1];
				gl.CityForRoute[2] = gl.Route[0,gl.SelectedRoute+1].city[1];
			}
			else
			{
				gl.CityForRoute[0] = gl.Route[0,gl.SelectedRoute-1].city[0];
				gl.CityForRoute[1] = gl.Route[0,gl.SelectedRoute].city[0];
				gl.CityForRoute[2] = gl.Route[0,gl.SelectedRoute].city[1];
			}
		}
		else// 신규 개설 루트인 경우
		{
			// The route being opened uses the first unused record, RouteNum[0]. It gets a fresh
			// idx (1 when there are no routes) and becomes SelectedRoute, so the plane scans below
			// compare planes against that idx.
			if( gl.RouteNum[0] == 0 )
			{
				gl.Route[0, gl.RouteNum[0]].idx = 1;
			}
			else
			{
				// 생성된 마지막 항로의 인덱스에 1을 더한다.
				gl.Route[0, gl.RouteNum[0]].idx = gl.Route[0, gl.RouteNum[0]-1].idx + 1;
			}
			
			gl.SelectedRoute = gl.RouteNum[0];
		}
		
		
		// 기존에 속한 비행기 검토
		for( int i = 0; i < gl.PlaneNum[0]; i++ )
		{
			// First pass: planes already linked to this route's idx are available if their type
			// matches the route. The pass stops at five, the number of plane slots a route has.
			if( gl.Plane[0, i].route_idx == gl.Route[0,gl.SelectedRoute].idx )
			{
				// A model with at least one seat class is a passenger plane (type 0); a model with
				// none is cargo (type 1).
				if( gl.PlaneInfo[gl.Plane[0, i].model].classnum > 0 )// 승객기 
				{
					plane_type = 0;
				}
				else// 화물기 
				{
					plane_type = 1;
				}
				
				if( plane_type == gl.IsCargo )
				{
					available_plane_list[available_planes] = i;
					available_planes++;
					if( available_planes == 5 ) break;
				}
			}
		}

		Debug.Log( "Used plane : " + available_planes );
		
		// 검토되지 않은 보유 비행기 목록
		int distance = gl.GetDistance(gl.CityForRoute[0], gl.CityForRoute[1] );
		// The range requirement is the longer leg. For a trip A-B-C with legs of 3000 and 4500,
		// distance becomes 4500, so only planes that reach 4500 qualify. A direct route uses only
		// the A-B distance.
		if( gl.CityForRoute[2] > -1 && distance < gl.GetDistance(gl.CityForRoute[1], gl.CityForRoute[2]) ) 
		{
			distance = gl.GetDistance(gl.CityForRoute[1], gl.CityForRoute[2] );
		}
		
		for( int i = 0; i < gl.PlaneNum[0]; i++ )
		{
			// Second pass adds free planes: range at least the required distance, no route link
			// (route_idx -1), order_status 0 and some lifetime left.
			if( gl.Plane[0, i].flight_range >= distance && gl.Plane[0, i].route_idx == -1 
			   && gl.Plane[0, i].order_status == 0 && gl.Plane[0, i].lifetime_left > 0 )
			{
				
				// Stop-over trips also require the model's catalogue range from PlaneInfo, not the
				// plane's own flight_range, to reach GameConstants.StopOverPlaneFlightRange; other
				// planes are skipped.
				if( gl.CityForRoute[2] > -1 && gl.PlaneInfo[gl.Plane[0, i].model].flight_range < GameConstants.StopOverPlaneFlightRange ) continue;
				
				if( gl.PlaneInfo[gl.Plane[0, i].model].classnum > 0 )// 승객기 
				{
					plane_type = 0;
				}
				else// 화물기 
				{
					plane_type = 1;
				}
				
				if( plane_type == gl.IsCargo )
				{
					available_plane_list[available_planes] = i;
					available_planes++;
					// Stops at 500 entries, the length of available_plane_list, so the writes stay
					// inside the array.
					if( available_planes == 500 ) break;
				}
			}
		}
		
	}
	

	/// <summary>
	/// The order matters. The filtered list must be rebuilt first because updateView reads route
	/// and total_item_num to resolve SelectedRoute. checkAvailablePlanes runs last, for company 0
	/// only, because it builds on that selection.
	/// </summary>
	void updateAll()
	{
		getRouteByType();

		updateText();
		updateView();



		if( gl.CompanyIndex == 0 ) checkAvailablePlanes();
	}

	/// <summary>
	/// Counts the slots holding a plane id above zero; for slots holding 3, 0, 8, 0, 0 the count is
	/// 2.
	/// </summary>
	void planeCheck()
	{
		plane_num = 0;
		for(int i=0; i<5; i++)
		{
			if(gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i] > 0)
			{
				plane_num += 1;
			}
		}
	}

	/// <summary>
	/// Scratch value shared by both passes of checkAvailablePlanes: 0 for a passenger model, 1 for
	/// cargo.
	/// </summary>
	int plane_type;
	
	/// <summary>
	/// Sets gl.ClassCheck[i] to 1 for each seat class that some assigned plane offers, and clamps
	/// each offered fare to 60%-140% of that class's reference fare. Classes that no plane offers
	/// get fare 0. Routes with cs 2 are not clamped; their ClassCheck follows which fares are
	/// non-zero.
	/// </summary>
	void checkClassSeat()
	{
		if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs != 2) 
		{
			// Reference fares are the basic fare for economy, 2.5 times it for business and 5
			// times it for first. When the first slot's plane has the GameConstants.Concorde_Idx
			// model, the basic fare is first raised by 2.5.
			int basic_fare = gl.GetBasicFare (gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Route[gl.CompanyIndex, gl.SelectedRoute].classify);
			if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx [0] > 0 && gl.Plane [gl.CompanyIndex, gl.getPlaneArrayIndex (gl.Route [gl.CompanyIndex, gl.SelectedRoute].plane_idx [0])].model == GameConstants.Concorde_Idx) 
			{
				basic_fare = (int)(basic_fare * 2.5f);
			}

			int[] lowfare = new int[3];
			int[] highfare = new int[3];

			// With basic_fare 1000 the ranges are economy 600-1400, business 1500-3500 and first
			// 3000-7000. The casts truncate, so a basic fare of 333 gives economy 199 (from 199.8)
			// to 466 (from 466.2).
			lowfare[0] = (int)(basic_fare * 0.6f);
			highfare[0] = (int)(basic_fare * 1.4f);
			lowfare[1] = (int)(basic_fare * 2.5f * 0.6f);
			highfare[1] = (int)(basic_fare * 2.5f * 1.4f);
			lowfare[2] = (int)(basic_fare * 5.0f * 0.6f);
			highfare[2] = (int)(basic_fare * 5.0f * 1.4f);

			for (int i = 0; i < 3; i++) {
				gl.ClassCheck [i] = 0;
				// The first plane with seats in class i marks the class. If the stored fare is out
				// of range it is clamped and the scan stops; an in-range fare lets the scan
				// continue, and later planes only mark the class again.
				for (int j = 0; j < 5; j++) 
				{
					if (gl.Route [gl.CompanyIndex, gl.SelectedRoute].plane_idx [j] > 0 && gl.Plane [gl.CompanyIndex, gl.getPlaneArrayIndex (gl.Route [gl.CompanyIndex, gl.SelectedRoute].plane_idx [j])].seat_num [i] > 0) 
					{
						gl.ClassCheck [i] = 1;
						if (gl.Route [gl.CompanyIndex, gl.SelectedRoute].fare [i] < lowfare [i]) {
							gl.Route [gl.CompanyIndex, gl.SelectedRoute].fare [i] = lowfare [i];
							break;
						} else if (gl.Route [gl.CompanyIndex, gl.SelectedRoute].fare [i] > highfare [i]) {
							gl.Route [gl.CompanyIndex, gl.SelectedRoute].fare [i] = highfare [i];
							break;
						}
					}
				}
				// No assigned plane offers this class, so its fare is cleared; a route with no
				// planes ends with all three fares at 0.
				if (gl.ClassCheck [i] == 0) {
					gl.Route [gl.CompanyIndex, gl.SelectedRoute].fare [i] = 0;
				}
			}
		} 
		else 
		{
			// For cs 2 routes a class counts as offered exactly when its stored fare is non-zero.
			for (int i = 0; i < 3; i++) 
			{
				gl.ClassCheck[i] = 0;
				if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[i] != 0 ) gl.ClassCheck[i] = 1;
			}
		}
	}

	
	/// <summary>
	/// 노선의 리스트를 얻어온다. 노선 타입에 따라서 route에 캐싱이 되는 방식이다.
	/// </summary>
	/// <returns>
	/// The route by type.
	/// </returns>
	int total_item_num;
	/// <summary>
	/// Walks every route of the current company and keeps those whose classify equals gl.IsCargo
	/// and that pass the gl.RouteListType filter. When gl.IsRouteListFromAirport is set, only
	/// routes touching the airport gl.SelectedCityforAirport / gl.SelectedAirportforAirport are
	/// kept. Kept indexes go into route in order.
	/// </summary>
	void getRouteByType()
	{	
		total_item_num = 0;
		for( int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++ )
		{
			int city0 = gl.Route[gl.CompanyIndex, i].city[0];
			int city1 = gl.Route[gl.CompanyIndex, i].city[1];
			int airport0 = gl.Route[gl.CompanyIndex, i].airport[0];
			int airport1 = gl.Route[gl.CompanyIndex, i].airport[1];
			

			// company_num is the number of companies on this city pair for the current class, read
			// from RouteSum. When it is 0 and the route is one leg of a stop-over trip, the other
			// leg's count is read into company_num2.
			int company_num = 0;
			int company_num2 = 0;
			
			if( gl.Route[gl.CompanyIndex, i].classify == gl.IsCargo )// 승객|화물 여부
			{			
				company_num = gl.RouteSum[gl.CompanyIndex, city0, city1].company_num[gl.IsCargo];
				
				if( company_num == 0 )
				{
					if( gl.Route[gl.CompanyIndex, i].stop_over == 1 )
					{
						company_num2 = gl.RouteSum[gl.CompanyIndex, gl.Route[gl.CompanyIndex, i+1].city[0], gl.Route[gl.CompanyIndex, i+1].city[1]].company_num[gl.IsCargo];
					}
					else if( gl.Route[gl.CompanyIndex, i].stop_over == 2 )
					{
						company_num2 = gl.RouteSum[gl.CompanyIndex, gl.Route[gl.CompanyIndex, i-1].city[0], gl.Route[gl.CompanyIndex, i-1].city[1]].company_num[gl.IsCargo];
					}
				}

				if( !gl.IsRouteListFromAirport )
				{
					// Competition keeps pairs with more than one company, a zero count whose other
					// leg has companies, or one company with cs 0 or 3. Monopoly keeps zero counts
					// on both legs, or one company with cs 1, 2 or 4. Codeshare keeps cs 2 or 4,
					// Stopover keeps stop_over above 0, and Favorite keeps any marking above 0.
					// For example, company_num 1 with cs 4 passes Monopoly and Codeshare but not
					// Competition.
					if( gl.RouteListType == GameConstants.RouteListType.All 
					   || (gl.RouteListType == GameConstants.RouteListType.Competition && (company_num > 1 || (company_num == 0 && company_num2 > 0 ) ) ) || (gl.RouteListType == GameConstants.RouteListType.Competition && company_num == 1 && (gl.Route[gl.CompanyIndex, i].cs == 0 || gl.Route[gl.CompanyIndex, i].cs == 3) )
					   || (gl.RouteListType == GameConstants.RouteListType.Monopoly && company_num == 0 && company_num2 == 0) || (gl.RouteListType == GameConstants.RouteListType.Monopoly && company_num == 1 && (gl.Route[gl.CompanyIndex, i].cs == 1 || gl.Route[gl.CompanyIndex, i].cs == 2 || gl.Route[gl.CompanyIndex, i].cs == 4) )
					   || (gl.RouteListType == GameConstants.RouteListType.Codeshare && (gl.Route[gl.CompanyIndex, i].cs == 2 || gl.Route[gl.CompanyIndex, i].cs == 4) )
					   || (gl.RouteListType == GameConstants.RouteListType.Stopover && gl.Route[gl.CompanyIndex, i].stop_over > 0) || (gl.RouteListType == GameConstants.RouteListType.Favorite && gl.Route[gl.CompanyIndex, i].favorite > 0 ) ) 
					{
						route[total_item_num] = i;
						total_item_num++;
					}
				}
				else
				{
					// Airport mode keeps a route when its start city and airport, or its end city
					// and airport, equal the selected pair. It then applies the same type filter
					// as list mode.
					if( ( city0 == gl.SelectedCityforAirport && airport0 == gl.SelectedAirportforAirport) || city1 == gl.SelectedCityforAirport && airport1 == gl.SelectedAirportforAirport )
					{
						if( gl.RouteListType == GameConstants.RouteListType.All 
					   		|| (gl.RouteListType == GameConstants.RouteListType.Competition && (company_num > 1 || (company_num == 0 && company_num2 > 0 ) ) ) || (gl.RouteListType == GameConstants.RouteListType.Competition && company_num == 1 && (gl.Route[gl.CompanyIndex, i].cs == 0 || gl.Route[gl.CompanyIndex, i].cs == 3) )
					   		|| (gl.RouteListType == GameConstants.RouteListType.Monopoly && company_num == 0 && company_num2 == 0) || (gl.RouteListType == GameConstants.RouteListType.Monopoly && company_num == 1 && (gl.Route[gl.CompanyIndex, i].cs == 1 || gl.Route[gl.CompanyIndex, i].cs == 2 || gl.Route[gl.CompanyIndex, i].cs == 4) )
					   		|| (gl.RouteListType == GameConstants.RouteListType.Codeshare && (gl.Route[gl.CompanyIndex, i].cs == 2 || gl.Route[gl.CompanyIndex, i].cs == 4) )
					   		|| (gl.RouteListType == GameConstants.RouteListType.Stopover && gl.Route[gl.CompanyIndex, i].stop_over > 0) || (gl.RouteListType == GameConstants.RouteListType.Favorite && gl.Route[gl.CompanyIndex, i].favorite > 0 ) ) 
						{
							route[total_item_num] = i;
							total_item_num++;
						}
					}
				}
			}
		}
		
		// Both airport pickers are collapsed on every rebuild, so stepping to another route never
		// shows the previous route's airport options.
		for( int i = 0; i < 2; i++ )
		{
			change_airport_active[i] = false;
		}
	}


	/// <summary>
	/// Redraws everything for gl.SelectedRoute of gl.CompanyIndex. In list mode it first resolves
	/// which route to show. It then counts planes and normalises fares through checkClassSeat
	/// before any fare or rate is drawn.
	/// </summary>
	public void updateView()
	{
		if (FromView == FromViewType.None) 
		{
			// gl.ItemOrder[i] is the display position of the i-th filtered route, and the route at
			// position ItemOrderIndex is selected. If no position matches, SelectedRoute keeps its
			// previous value.
			for (int i = 0; i < total_item_num; i++) 
			{
				if (gl.ItemOrder [i] == gl.ItemOrderIndex) 
				{
					gl.SelectedRoute = route [i];
					break;
				}
			}
		}
		
		planeCheck();
		
		checkClassSeat();
		
		// Trend figures appear only for a route that did not start this turn and is not cs 1.
		// Other routes show the new-route badge and hide the figures.
		if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].start_turn != gl.TurnNum && gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs != 1 )
		{
			// 현재 개설된 노선.
			imageNewRoute.gameObject.SetActive( false );
			
			// 지난 해의 수익과 성과와 증감검색
			textProfitText.gameObject.SetActive(true);
			textProfit.gameObject.SetActive(true);
			textProfitVariation.gameObject.SetActive(true);
			
			textPassengerText.gameObject.SetActive(true);
			textPassenger.gameObject.SetActive(true);
			textPassengerVariation.gameObject.SetActive(true);
			
			textOccupancyText.gameObject.SetActive(true);
			textOccupancy.gameObject.SetActive(true);
			textOccupancyVariation.gameObject.SetActive(true);
			
			textSatisfactionText.gameObject.SetActive(true);
			textSatisfaction.gameObject.SetActive(true);

			if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].classify == 0 )
			{
				if( gl.Language == 0 ) textPassengerText.text = "Passenger";
				else if( gl.Language == 1 ) textPassengerText.text = "승객";
				else if( gl.Language == 2 ) textPassengerText.text = "Pasajero";
				else if( gl.Language == 3 ) textPassengerText.text = "Passagier";
				else if( gl.Language == 4 ) textPassengerText.text = "乘客";
				else if( gl.Language == 5 ) textPassengerText.text = "乗客";
				else if( gl.Language == 6 ) textPassengerText.text = "乘客";
				else if( gl.Language == 7 ) textPassengerText.text = "Пассажиры";

				imageEcoState.gameObject.SetActive(true);
				imageBusState.gameObject.SetActive(true);
				imageFirstState.gameObject.SetActive(true);
			}
			else
			{
				if( gl.Language == 0 ) textPassengerText.text = "Cargo";
				else if( gl.Language == 1 ) textPassengerText.text = "화물";
				else if( gl.Language == 2 ) textPassengerText.text = "Carga";
				else if( gl.Language == 3 ) textPassengerText.text = "Fracht";
				else if( gl.Language == 4 ) textPassengerText.text = "貨物";
				else if( gl.Language == 5 ) textPassengerText.text = "貨物";
				else if( gl.Language == 6 ) textPassengerText.text = "货物";
				else if( gl.Language == 7 ) textPassengerText.text = "Грузы";

				imageEcoState.gameObject.SetActive(false);
				imageBusState.gameObject.SetActive(false);
				imageFirstState.gameObject.SetActive(false);
			}
			
			// 수치 계산
			int turn_num;
			// Index 0 of profit, passenger and occupancy holds the current value. turn_num picks
			// the older value to compare with: 1 entry back, or 12 when
			// SceneLoader.gl.IncrementRoutes is non-zero.
			if( SceneLoader.gl.IncrementRoutes == 0 )
			{
				turn_num = 1;
			}
			else
			{
				turn_num = 12;
			}
			// The change is always shown as a positive number, with the arrow and colour giving
			// the direction. Profit 500 now and 800 at turn_num gives a red down arrow and a text
			// built from 300 plus K. Equal values hide the arrow image.
			if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].profit[0]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].profit[turn_num] > 0 )
			{
				imageProfitVariation.sprite = spriteArrowUp;
				imageProfitVariation.gameObject.SetActive(true);
				textProfitVariation.text = Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].profit[0]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].profit[turn_num] ) + "K";
				textProfitVariation.color = gl.Green;
			}
			else if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].profit[0]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].profit[turn_num] < 0 )
			{
				imageProfitVariation.sprite = spriteArrowDown;
				imageProfitVariation.gameObject.SetActive(true);
				textProfitVariation.text = Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].profit[turn_num]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].profit[0] ) + "K";
				textProfitVariation.color = gl.Red;
			}
			else
			{
				imageProfitVariation.gameObject.SetActive(false);
			}
			
			if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].passenger[0]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].passenger[turn_num] > 0 )
			{
				imagePassengerVariation.sprite = spriteArrowUp;
				imagePassengerVariation.gameObject.SetActive(true);
				textPassengerVariation.text = Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].passenger[0]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].passenger[turn_num] );
				textPassengerVariation.color = gl.Green;
			}
			else if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].passenger[0]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].passenger[turn_num] < 0 )
			{
				imagePassengerVariation.sprite = spriteArrowDown;
				imagePassengerVariation.gameObject.SetActive(true);
				textPassengerVariation.text = Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].passenger[turn_num]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].passenger[0] );
				textPassengerVariation.color = gl.Red;
			}
			else
			{
				imagePassengerVariation.gameObject.SetActive(false);
			}
			
			if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].occupancy[0]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].occupancy[turn_num] > 0 )
			{
				imageOccupancyVariation.sprite = spriteArrowUp;
				imageOccupancyVariation.gameObject.SetActive(true);
				textOccupancyVariation.text = Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].occupancy[0]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].occupancy[turn_num] ) + "%";
				textOccupancyVariation.color = gl.Green;
			}
			else if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].occupancy[0]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].occupancy[turn_num] < 0 )
			{
				imageOccupancyVariation.sprite = spriteArrowDown;
				imageOccupancyVariation.gameObject.SetActive(true);
				textOccupancyVariation.text = Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].occupancy[turn_num]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].occupancy[0] ) + "%";
				textOccupancyVariation.color = gl.Red;
			}
			else
			{
				imageOccupancyVariation.gameObject.SetActive(false);
			}
		}
		else
		{
			// 신규 개설 루트  승인되지 않은 취항하지 않은 루트
			imageNewRoute.gameObject.SetActive( true );
			// A cs 1 route shows the waiting-approval text; any other route in this branch started
			// this turn and shows the newly-opened text.
			if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs == 1 )
			{
				if( gl.Language == 0 ) textNewRouteText.text = "Waiting Approval";
				else if( gl.Language == 1 ) textNewRouteText.text = "승인 대기중";
				else if( gl.Language == 2 ) textNewRouteText.text = "Aprobacióe espera";
				else if( gl.Language == 3 ) textNewRouteText.text = "Wartet Genehmigung";
				else if( gl.Language == 4 ) textNewRouteText.text = "等待批准";
				else if( gl.Language == 5 ) textNewRouteText.text = "承認を待っている";
				else if( gl.Language == 6 ) textNewRouteText.text = "等待批准";
				else if( gl.Language == 7 ) textNewRouteText.text = "В ожидании одобрения";
			}
			else
			{
				if( gl.Language == 0 ) textNewRouteText.text = "Newly Opened Route";
				else if( gl.Language == 1 ) textNewRouteText.text = "신규 개설 항로";
				else if( gl.Language == 2 ) textNewRouteText.text = "Abrir nuevas rutas";
				else if( gl.Language == 3 ) textNewRouteText.text = "Neue offene Flugroute";
				else if( gl.Language == 4 ) textNewRouteText.text = "打開新航線";
				else if( gl.Language == 5 ) textNewRouteText.text = "新ルートオープン";
				else if( gl.Language == 6 ) textNewRouteText.text = "打开新航线";
				else if( gl.Language == 7 ) textNewRouteText.text = "Недавно открытые маршруты";
			}

			
			// 데이터 캐싱 없음
			// 지난 해의 수익과 성과와 증감검색
			textProfitText.gameObject.SetActive(false);
			textProfit.gameObject.SetActive(false);
			imageProfitVariation.gameObject.SetActive(false);
			textProfitVariation.gameObject.SetActive(false);
			
			textPassengerText.gameObject.SetActive(false);
			textPassenger.gameObject.SetActive(false);
			imagePassengerVariation.gameObject.SetActive(false);
			textPassengerVariation.gameObject.SetActive(false);
			
			textOccupancyText.gameObject.SetActive(false);
			textOccupancy.gameObject.SetActive(false);
			imageOccupancyVariation.gameObject.SetActive(false);
			textOccupancyVariation.gameObject.SetActive(false);
			
			textSatisfaction.gameObject.SetActive(false);
			textSatisfactionText.gameObject.SetActive(false);


			imageEcoState.gameObject.SetActive(false);
			imageBusState.gameObject.SetActive(false);
			imageFirstState.gameObject.SetActive(false);
		}
		
		// Passenger routes show three fare rows and the service panel. Cargo routes reuse the
		// economy row with the cargo sprite for a single fare, and hide the other two rows and the
		// service panel.
		if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].classify == 0 )
		{
			if( gl.Language == 0 ) textFareText.text = "Class Fare";
			else if( gl.Language == 1 ) textFareText.text = "좌석 요금";
			else if( gl.Language == 2 ) textFareText.text = "Costo/clase";
			else if( gl.Language == 3 ) textFareText.text = "Klassentarif";
			else if( gl.Language == 4 ) textFareText.text = "等級票價";
			else if( gl.Language == 5 ) textFareText.text = "運賃";
			else if( gl.Language == 6 ) textFareText.text = "等级票价";
			else if( gl.Language == 7 ) textFareText.text = "Класс билета";

			imageEcoCost.gameObject.SetActive(true);
			imageBusCost.gameObject.SetActive(true);
			imageFirstCost.gameObject.SetActive(true);

			_RouteService.SetActive(true);
		}
		else
		{
			if( gl.Language == 0 ) textFareText.text = "Freight Fare";
			else if( gl.Language == 1 ) textFareText.text = "화물 요금";
			else if( gl.Language == 2 ) textFareText.text = "Costo/carga";
			else if( gl.Language == 3 ) textFareText.text = "Frachttarif";
			else if( gl.Language == 4 ) textFareText.text = "貨運票價";
			else if( gl.Language == 5 ) textFareText.text = "貨物料金";
			else if( gl.Language == 6 ) textFareText.text = "货运票价";
			else if( gl.Language == 7 ) textFareText.text = "Класс груза";

			imageEcoCost.sprite = spriteCargo;
			imageBusCost.gameObject.SetActive(false);
			imageFirstCost.gameObject.SetActive(false);

			_RouteService.SetActive(false);
		}
		
		// 항로의 출발지 도착지 정보
		string[] air = new string[3]{"¹", "²", "³"};

		// The airport index 0-2 selects a superscript mark from air that is appended to the city
		// name. A city where the company has a branch is drawn in cyan.
		textStartCity.text = gl.City[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0]].name + air[gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[0]];
		if (gl.UserCity [gl.CompanyIndex, gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [0]].branch > 0) {
			textStartCity.color = Color.cyan;
		} else {
			textStartCity.color = Color.white;
		}
		textStartAirport.text = gl.AirportInfo[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[0]].name;

		textEndCity.text = gl.City[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1]].name + air[gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[1]];
		if (gl.UserCity [gl.CompanyIndex, gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [1]].branch > 0) {
			textEndCity.color = Color.cyan;
		} else {
			textEndCity.color = Color.white;
		}
		textEndAirport.text = gl.AirportInfo[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[1]].name;

		// Promotion badges test UserAirport at airport index 0 of each city of the route.
		if (gl.UserAirport [gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [0], 0].promotion > 0) {
			imagePromo0.gameObject.SetActive (true);
		} else {
			imagePromo0.gameObject.SetActive (false);
		}

		if (gl.UserAirport [gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [1], 0].promotion > 0) {
			imagePromo1.gameObject.SetActive (true);
		} else {
			imagePromo1.gameObject.SetActive (false);
		}

		// Stop-over legs show a badge with a different sprite for each leg, and Swap is disabled
		// for them. For direct routes Swap is enabled only when company 0 is being viewed.
		if (gl.Route [0, gl.SelectedRoute].stop_over > 0) 
		{
			imageStopOver.gameObject.SetActive (true);
			SetGui.SetButtonDisable (buttonSwap);
			if (gl.Route [0, gl.SelectedRoute].stop_over == 1) 
			{
				imageStopOver.sprite = spriteStopOver1;
			}
			else 
			{
				imageStopOver.sprite = spriteStopOver2;
			}
		} 
		else 
		{
			imageStopOver.gameObject.SetActive (false);
			if( gl.CompanyIndex != 0 )
			{
				SetGui.SetButtonDisable(buttonSwap);
			}
			else
			{
				SetGui.SetButtonEnable(buttonSwap);
			}
		}
		
		// DistanceUnits 0 shows kilometres; any other value converts to miles with
		// Kilometers2Miles.
		if( gl.DistanceUnits == 0 )
		{
			textDistance.text = string.Format("{0}km", Currency.currency(gl.GetDistance(gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1])));
		}
		else
		{
			textDistance.text = string.Format("{0}mi", Currency.currency(gl.Kilometers2Miles(gl.GetDistance(gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1]))));
		}
		// Flight time uses the speed of the first slot's plane and is in minutes, so 135 shows as
		// EST 2:15. With slot 0 empty the text is not updated.
		if (gl.Route [gl.CompanyIndex, gl.SelectedRoute].plane_idx [0] > 0) {
			int flight_time = gl.GetFlightTime (gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [0], gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [1], 
				gl.Plane [gl.CompanyIndex, gl.getPlaneArrayIndex (gl.Route [gl.CompanyIndex, gl.SelectedRoute].plane_idx [0])].speed);
			textFlightTime.text = string.Format ("EST {0}:{1:00}", flight_time / 60, flight_time % 60);
		}

		textProfit.text = "$" + Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].profit[0]) + "K";
		textOccupancy.text = gl.Route[gl.CompanyIndex, gl.SelectedRoute].occupancy[0].ToString() + "%";	
		// 좌석 수
		if (gl.Route [gl.CompanyIndex, gl.SelectedRoute].classify == 1) 
		{
			textPassenger.text = Currency.currency(gl.Route [gl.CompanyIndex, gl.SelectedRoute].passenger [0]) + "t";
		} 
		else 
		{
			textPassenger.text = Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].passenger[0]);
		}

		textSatisfaction.text = gl.Route[gl.CompanyIndex, gl.SelectedRoute].satisfaction.ToString() + "%";
		// Satisfaction below 30 is drawn red; 30 and above is white.
		if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].satisfaction < 30 ) textSatisfaction.color = gl.Red;
		else textSatisfaction.color = Color.white;

		// 클래스별 탑승률
		for(int i=0; i<3; i++ )
		{	
			textClassPer[i].text = gl.Route[gl.CompanyIndex, gl.SelectedRoute].occupancy_class[i].ToString() + "%";

			// Each class's change compares against RoutePre, the earlier snapshot of the same
			// route index. Occupancy 70 now and 64 before shows 6 with a green up arrow.
			int variation = gl.Route[gl.CompanyIndex, gl.SelectedRoute].occupancy_class[i] - gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].occupancy_class[i];
			
			textClassPerVarication[i].text = string.Format("{0}", Mathf.Abs(variation));
			if( variation > 0 ) 
			{
				imageClassPerVarication[i].gameObject.SetActive(true);
				imageClassPerVarication[i].sprite = spriteArrowUp;
				textClassPerVarication[i].color = gl.Green;
			}
			else if( variation < 0 )
			{
				imageClassPerVarication[i].gameObject.SetActive(true);
				imageClassPerVarication[i].sprite = spriteArrowDown;
				textClassPerVarication[i].color = gl.Red;
			}
			else 
			{
				imageClassPerVarication[i].gameObject.SetActive(false);
			}

		}

		// PLANE SQUAD (AIRPLANE_NUM)
		textAirplaneSquad.text = plane_num.ToString();

		for(int i=0; i<5; i++)
		{
			if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i] > 0) 
			{
				textAirplanes [i].text = gl.PlaneInfo [gl.Plane [gl.CompanyIndex, gl.getPlaneArrayIndex (gl.Route [gl.CompanyIndex, gl.SelectedRoute].plane_idx [i])].model].name;	
			} 
			else 
			{
				textAirplanes [i].text = string.Empty;
			}	
		}	

		// 항공편수
		textSchedules.text = gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule.ToString();
		
		// maxSchedule adds the schedule limit of each plane slot. Direct routes use GetMaxSchedule
		// with both cities; stop-over legs use GetMaxScheduleStopOver with the three trip cities
		// in the same order as checkAvailablePlanes.
		int maxSchedule = 0;
		if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 0 )
		{
			for(int i=0; i<5; i++)
			{
				if(gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i] >= 0)
				{
					maxSchedule += gl.GetMaxSchedule(gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0]
					                                 , gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1]
					                                 , gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i])].speed);
				}
			}		
		}
		else if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 1 )
		{
			for(int i=0; i<5; i++)
			{
				if(gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i] >= 0)
				{
					maxSchedule += gl.GetMaxScheduleStopOver(gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0]
					                                         , gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1]
					                                         , gl.Route[gl.CompanyIndex, gl.SelectedRoute+1].city[1]
					                                         , gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i])].speed);
				}
			}
		}
		else
		{
			for(int i=0; i<5; i++)
			{
				if(gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i] >= 0)
				{
					maxSchedule += gl.GetMaxScheduleStopOver(gl.Route[gl.CompanyIndex, gl.SelectedRoute-1].city[0]
					                                         , gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0]
					                                         , gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1]
					                                         , gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i])].speed);
				}
			}
		}
		
		// 최대 스케줄보다 많은 경우 처리
		if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule >= maxSchedule && gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule > 0 )
		{
			// Green when the route's schedule count has reached the computed maximum and is above
			// zero; white otherwise.
			textSchedules.color = new Color(0f, 230f/255f, 50f/255f);
		}
		else
		{
			textSchedules.color = new Color(1f, 1f, 1f);
		}

		// RoutePre minus current: a positive result means schedules dropped and is shown in red
		// with a down arrow. For example, 14 before and 10 now shows 4.
		if( gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].schedule - gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule > 0 )
		{
			imageSchedulesVariation.gameObject.SetActive(true);
			imageSchedulesVariation.sprite = spriteArrowDown;
			textSchedulesVariation.color = gl.Red;
			textSchedulesVariation.text = (gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].schedule - gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule).ToString();
		}
		else if( gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].schedule - gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule < 0 )
		{
			imageSchedulesVariation.gameObject.SetActive(true);
			imageSchedulesVariation.sprite = spriteArrowUp;
			textSchedulesVariation.color = gl.Green;
			textSchedulesVariation.text = (gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule - gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].schedule).ToString();
		}
		else
		{
			imageSchedulesVariation.gameObject.SetActive(false);
		}
		
		// Rates compare each fare with its reference fare as computed in checkClassSeat. An
		// economy fare of 1200 on a basic fare of 1000 shows (1.20), and a business fare of 3000
		// on a reference of 2500 also shows (1.20).
		int basicFare = gl.GetBasicFare(gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Route[gl.CompanyIndex, gl.SelectedRoute].classify);
		if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[0] > 0 && gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[0]) ].model == GameConstants.Concorde_Idx ) basicFare = (int)(basicFare*2.5f);
		float ecofarerate = (float)gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[0]/(float)basicFare;
		float bizfarerate = (float)gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[1]/(basicFare*2.5f);
		float firstfarerate = (float)gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[2]/(float)(basicFare*5);
		
		if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].classify == 0 )
		{
			// 좌석운임
			textEcoCost.text = "$" + Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[0]);
			textBusCost.text = "$" + Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[1]);
			textFirstCost.text = "$" + Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[2]);
			
			// 배율
			textEcoRate.text = "(" + string.Format("{0:0.00}", ecofarerate) + ")";
			textBusRate.text = "(" + string.Format("{0:0.00}", bizfarerate) + ")";
			textFirstRate.text = "(" + string.Format("{0:0.00}", firstfarerate) + ")";
		}
		else
		{
			// 화물운임
			textEcoCost.text = "$" + Currency.currency(gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[0])+"/t";

			// 배율
			textEcoRate.text = "(" + string.Format("{0:0.00}", ecofarerate) + ")";
		}

		// Fare change arrows appear only for routes that did not start this turn. Rows for classes
		// no plane offers (ClassCheck 0) are hidden together with their state icons.
		if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].start_turn != gl.TurnNum )
		{
			if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].classify == 0 )
			{
				// 한 턴 전의 구간별 운임
				imageEcoCost.enabled = true;
				if( gl.ClassCheck[0] == 0 )
				{
					imageEcoState.gameObject.SetActive(false);
					imageEcoCost.gameObject.SetActive(false);
				}
				else
				{
					imageEcoState.gameObject.SetActive(true);
					imageEcoCost.gameObject.SetActive(true);

					if( gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[0]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[0] > 0 )
					{
						imageEcoCostVariation.gameObject.SetActive(true);
						imageEcoCostVariation.sprite = spriteArrowDown;
						textEcoCostVariation.color = gl.Red;
						textEcoCostVariation.text = (gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[0]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[0]).ToString();
					}
					else if( gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[0]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[0] < 0 )
					{
						imageEcoCostVariation.gameObject.SetActive(true);
						imageEcoCostVariation.sprite = spriteArrowUp;
						textEcoCostVariation.color = gl.Green;
						textEcoCostVariation.text = (gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[0]-gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[0]).ToString();
					}
					else
					{
						imageEcoCostVariation.gameObject.SetActive(false);
					}
				}

				if( gl.ClassCheck[1] == 0 )
				{
					imageBusState.gameObject.SetActive(false);
					imageBusCost.gameObject.SetActive(false);
				}
				else
				{
					imageBusState.gameObject.SetActive(true);
					imageBusCost.gameObject.SetActive(true);					

					if( gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[1]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[1] > 0 )
					{
						imageBusCostVariation.gameObject.SetActive(true);
						imageBusCostVariation.sprite = spriteArrowDown;
						textBusCostVariation.color = gl.Red;
						textBusCostVariation.text = (gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[1]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[1]).ToString();
					}
					else if( gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[1]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[1] < 0 )
					{
						imageBusCostVariation.gameObject.SetActive(true);
						imageBusCostVariation.sprite = spriteArrowUp;
						textBusCostVariation.color = gl.Green;
						textBusCostVariation.text = (gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[1]-gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[1]).ToString();
					}
					else
					{
						imageBusCostVariation.gameObject.SetActive(false);
					}
				}

				if( gl.ClassCheck[2] == 0 )
				{
					imageFirstState.gameObject.SetActive(false);
					imageFirstCost.gameObject.SetActive(false);
				}
				else
				{
					imageFirstState.gameObject.SetActive(true);
					imageFirstCost.gameObject.SetActive(true);

					if( gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[2]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[2] > 0 )
					{
						imageFirstCostVariation.gameObject.SetActive(true);
						imageFirstCostVariation.sprite = spriteArrowDown;
						textFirstCostVariation.color = gl.Red;
						textFirstCostVariation.text = (gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[2]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[2]).ToString();
					}
					else if( gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[2]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[2] < 0 )
					{
						imageFirstCostVariation.gameObject.SetActive(true);
						imageFirstCostVariation.sprite = spriteArrowUp;
						textFirstCostVariation.color = gl.Green;
						textFirstCostVariation.text = (gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[2]-gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[2]).ToString();
					}
					else
					{
						imageFirstCostVariation.gameObject.SetActive(false);
					}

				}
			}
			else
			{
				// Cargo routes hide the economy row's image component but keep its change arrow,
				// compared the same way as passenger fares.
				imageEcoCost.enabled = false;

				if( gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[0]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[0] > 0 )
				{
					imageEcoCostVariation.gameObject.SetActive(true);
					imageEcoCostVariation.sprite = spriteArrowDown;
					textEcoCostVariation.color = gl.Red;
					textEcoCostVariation.text = (gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[0]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[0]).ToString();
				}
				else if( gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[0]-gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[0] < 0 )
				{
					imageEcoCostVariation.gameObject.SetActive(true);
					imageEcoCostVariation.sprite = spriteArrowUp;
					textEcoCostVariation.color = gl.Green;
					textEcoCostVariation.text = (gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[0]-gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[0]).ToString();
				}
				else
				{
					imageEcoCostVariation.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			// A route started this turn shows no change arrows at all, only the fare rows of
			// classes that are offered.
			imageSchedulesVariation.gameObject.SetActive(false);
			imageEcoState.gameObject.SetActive(false);
			imageEcoCostVariation.gameObject.SetActive(false);
			
			imageBusState.gameObject.SetActive(false);
			imageBusCostVariation.gameObject.SetActive(false);

			imageFirstState.gameObject.SetActive(false);
			imageFirstCostVariation.gameObject.SetActive(false);

			if( gl.ClassCheck[0] == 0 )
			{
				imageEcoCost.gameObject.SetActive(false);
			}
			else
			{
				imageEcoCost.gameObject.SetActive(true);
			}
			if( gl.ClassCheck[1] == 0 )
			{
				imageBusCost.gameObject.SetActive(false);
			}
			else
			{
				imageBusCost.gameObject.SetActive(true);
			}
			if( gl.ClassCheck[2] == 0 )
			{
				imageFirstCost.gameObject.SetActive(false);
			}
			else
			{
				imageFirstCost.gameObject.SetActive(true);
			}
		}
		
		textServiceSatisfaction.text = gl.Route[gl.CompanyIndex, gl.SelectedRoute].service_satisfaction + "%";
		
		// 비행기나 스케 비행기가 없는 경우에는 스케줄 변경을 불가능.
		if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[0] < 1 || gl.CompanyIndex == 1 ) 
		{
			SetGui.SetButtonDisable( buttonSetSchedules );
		}
		else
		{
			SetGui.SetButtonEnable( buttonSetSchedules );
		}



		// Builds airport-change options for each route end i. Each other airport j of that city
		// that the company can use, and whose free slots cover the route's schedule, fills the
		// next option button. The button's tag is set to i and its name to j so that
		// SelectChangeAirport can read them back.
		for(int i=0; i<2; i++ )
		{
			int num = 0;
			int city = gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [i];
			rectTrChangeAirportBg [i].gameObject.SetActive (false);
			buttonChangeAirportIndex [i * 2 + 0].gameObject.SetActive (false);
			buttonChangeAirportIndex [i * 2 + 1].gameObject.SetActive (false);

			// An airport is skipped when it is the current one, when the route is cs 1 or 2, when
			// company 1 is shown, when the company has no office there, or when it lacks a counter
			// for a passenger route or a warehouse for a cargo route.
			for (int j = 0; j < 3; j++) {
				if(gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[i] == j )
				{
					continue;
				}
				else if (gl.Route [gl.CompanyIndex, gl.SelectedRoute].cs == 1 || gl.Route [gl.CompanyIndex, gl.SelectedRoute].cs == 2 || gl.CompanyIndex == 1) 
				{
					continue;
				}
				else if (gl.UserAirport [city, j].office <= 0) 
				{
					continue;
				}
				else if (gl.Route [gl.CompanyIndex, gl.SelectedRoute].classify == 0 && gl.UserAirport [city, j].counter <= 0) 
				{
					continue;
				}
				else if (gl.Route [gl.CompanyIndex, gl.SelectedRoute].classify == 1 && gl.UserAirport [city, j].warehouse <= 0) 
				{
					continue;
				}
				else
				{
					// Free slots are owned minus used. At the stop city of a two-leg trip (end 1
					// of the first leg, end 0 of the second) both legs move, so one more
					// schedule's worth is subtracted. With owned 40, used 20 and schedule 12 that
					// leaves 8, too few for 12, so no option is made.
					int available_slot = gl.UserAirport [city, j].owned_slot - gl.UserAirport [city, j].used_slot;
					if ((gl.Route [gl.CompanyIndex, gl.SelectedRoute].stop_over == 1 && i == 1) || (gl.Route [gl.CompanyIndex, gl.SelectedRoute].stop_over == 2 && i == 0)) 
					{
						available_slot -= gl.Route [gl.CompanyIndex, gl.SelectedRoute].schedule;
					}

					GameObject go = buttonChangeAirportIndex [i * 2 + num].gameObject;

					// A route with schedule 0 never gets options. The buttons are shown only while
					// the picker for this end is toggled open, but their tag and name are set
					// either way.
					if (gl.Route [gl.CompanyIndex, gl.SelectedRoute].schedule > 0 && available_slot >= gl.Route [gl.CompanyIndex, gl.SelectedRoute].schedule) 
					{
						if (change_airport_active [i]) 
						{
							go.SetActive (true);
							rectTrChangeAirportBg [i].gameObject.SetActive (true);
						}

						go.tag = i.ToString ();
						go.name = j.ToString ();
						num++;
					}
				}
			}

			// With one option the second button is hidden and the background is resized to height
			// 79.5; two options use 127.5. With no options the end's toggle button is disabled.
			if (num > 0) {
				SetGui.SetButtonEnable (buttonChangeAirport [i]);
				if (num == 1) {
					buttonChangeAirportIndex [i * 2 + num].gameObject.SetActive (false);
					rectTrChangeAirportBg [i].sizeDelta = new Vector2(rectTrChangeAirportBg[i].sizeDelta.x, 79.5f);
				} else {
					rectTrChangeAirportBg [i].sizeDelta = new Vector2(rectTrChangeAirportBg[i].sizeDelta.x, 127.5f);
				}

			} else {
				SetGui.SetButtonDisable (buttonChangeAirport [i]);
			}
		}

		// 변경할 항로를 편성할 노선자원이 없는 경우의 처리
		if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs == 1 || gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs == 2 || gl.CompanyIndex == 1 )
		{
			// Routes with cs 1 or 2, and any route viewed as company 1, get every edit button
			// disabled and the flight time hidden.
			SetGui.SetButtonDisable( buttonSetAirplanes );
			SetGui.SetButtonDisable( buttonSetSchedules );
			SetGui.SetButtonDisable( buttonSetService );
			textFlightTime.gameObject.SetActive(false);
		}
		else if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 2 )
		{
			// The second leg of a stop-over trip keeps the plane button disabled, while schedules
			// and service stay enabled.
			if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 2 )
			{
				SetGui.SetButtonDisable( buttonSetAirplanes );
			}
			else
			{
				SetGui.SetButtonEnable( buttonSetAirplanes );
			}
			SetGui.SetButtonEnable( buttonSetSchedules );
			SetGui.SetButtonEnable( buttonSetService );
			textFlightTime.gameObject.SetActive(true);
		}
		else 
		{
			SetGui.SetButtonEnable( buttonSetAirplanes );
			SetGui.SetButtonEnable( buttonSetSchedules );
			SetGui.SetButtonEnable( buttonSetService );
			textFlightTime.gameObject.SetActive(true);
		}

		// The code-share badge is shown for cs 2 and cs 4 routes.
		if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs == 2 || gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs == 4 )
		{
			imageCodeShare.gameObject.SetActive(true);
		}
		else
		{
			imageCodeShare.gameObject.SetActive(false);
		}
		


		// ccCheck starts as the number of companies on the city pair for the route's class. A cs 2
		// or 4 route with schedules subtracts one, so 3 becomes 2. Company 0 gets the competitors
		// button when ccCheck is above zero or cs is neither 0 nor 3.
		int ccCheck = gl.RouteSum [gl.CompanyIndex, gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [0], gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [1]].company_num [gl.Route [gl.CompanyIndex, gl.SelectedRoute].classify];
		if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs == 4 || gl.Route[ gl.CompanyIndex, gl.SelectedRoute].cs == 2 ) 
		{
			if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule > 0 )
			{
				ccCheck -= 1;
			}
		}

		// 경쟁사 보기 
		if( gl.CompanyIndex == 0 && ( ccCheck > 0 || ( gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs != 0 && gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs != 3 ) ) ) 
		{
			SetGui.SetButtonEnable(buttonCompetitors);
		}
		else
		{
			SetGui.SetButtonDisable(buttonCompetitors);
		}
		
		// Zero or fewer shows the localized None. Otherwise the text is the count, the company
		// word (plural in language 0 above one), the pair's total schedule_num for the route's
		// class and the schedule word.
		if(ccCheck <= 0)
		{
			if( gl.Language == 0 ) textCompetitors.text = "None";
			else if( gl.Language == 1 ) textCompetitors.text = "없음";
			else if( gl.Language == 2 ) textCompetitors.text = "Ninguno";
			else if( gl.Language == 3 ) textCompetitors.text = "Keine";
			else if( gl.Language == 4 ) textCompetitors.text = "無";
			else if( gl.Language == 5 ) textCompetitors.text = "なし";
			else if( gl.Language == 6 ) textCompetitors.text = "无";
			else if( gl.Language == 7 ) textCompetitors.text = "ни какой";
		}

		else if( ccCheck > 0 )
		{
			string company_number = string.Empty;
			string schedule_level = string.Empty;
			
			if( gl.Language == 0 )
			{
				if( ccCheck > 1 )
				{
					company_number = "Companies";
				}
				else
				{
					company_number = "Company";
				}
				schedule_level = " schedules";
			}
			else if( gl.Language == 1 )
			{
				company_number = "개 회사";
				schedule_level = "스케줄";
			}
			else if( gl.Language == 2 )
			{
				company_number = "Compañí";
				schedule_level = " horarios";
			}
			else if( gl.Language == 3 )
			{
				company_number = "Firma";
				schedule_level = "Zeitplan";
			}
			else if( gl.Language == 4 )
			{
				company_number = "公司";
				schedule_level = " 班期";
			}
			else if( gl.Language == 5 )
			{
				company_number = "会社";
				schedule_level = " スケジュール";
			}
			else if( gl.Language == 6 )
			{
				company_number = "公司";
				schedule_level = " 班期";
			}
			else if( gl.Language == 7 )
			{
				company_number = "Компания";
				schedule_level = "Рейсы";
			}

			textCompetitors.text = ccCheck.ToString () + " " + company_number.ToString ()+ ", " 
				+ gl.RouteSum [gl.CompanyIndex, gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [0], gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [1]].schedule_num
					[gl.Route [gl.CompanyIndex, gl.SelectedRoute].classify].ToString () + " " + schedule_level.ToString ();
		}

		if( gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs == 4 )// 우리가 사용하는 코드쉐어일 경우에 "코드쉐어 해제"로 표시한다.
		{
			// The button label is a child object named Text, looked up by name each time the view
			// is redrawn.
			if( gl.Language == 0 ) buttonCloseRoute.transform.Find( "Text" ).GetComponent<Text>().text = "Cancel Code-Share";
			else if( gl.Language == 1 ) buttonCloseRoute.transform.Find( "Text" ).GetComponent<Text>().text = "공동운항 해제";
			else if( gl.Language == 2 ) buttonCloseRoute.transform.Find( "Text" ).GetComponent<Text>().text = "Cancelar cógo compartido";
			else if( gl.Language == 3 ) buttonCloseRoute.transform.Find( "Text" ).GetComponent<Text>().text = "Code-Share küigen";
			else if( gl.Language == 4 ) buttonCloseRoute.transform.Find( "Text" ).GetComponent<Text>().text = "取消代碼共享";
			else if( gl.Language == 5 ) buttonCloseRoute.transform.Find( "Text" ).GetComponent<Text>().text = "コードシェアー解除";
			else if( gl.Language == 6 ) buttonCloseRoute.transform.Find( "Text" ).GetComponent<Text>().text = "C取消代码共享";
			else if( gl.Language == 7 ) buttonCloseRoute.transform.Find( "Text" ).GetComponent<Text>().text = "Закрыть Код-шер";
		}
		else
		{
			if( gl.Language == 0 ) buttonCloseRoute.transform.Find( "Text" ).GetComponent<Text>().text = "Close Route";
			else if( gl.Language == 1 ) buttonCloseRoute.transform.Find( "Text" ).GetComponent<Text>().text = "항로 닫기";
			else if( gl.Language == 2 ) buttonCloseRoute.transform.Find( "Text" ).GetComponent<Text>().text = "Cerrar ruta";
			else if( gl.Language == 3 ) buttonCloseRoute.transform.Find( "Text" ).GetComponent<Text>().text = "Route schliessen";
			else if( gl.Language == 4 ) buttonCloseRoute.transform.Find( "Text" ).GetComponent<Text>().text = "關閉航線";
			else if( gl.Language == 5 ) buttonCloseRoute.transform.Find( "Text" ).GetComponent<Text>().text = "路線閉鎖";
			else if( gl.Language == 6 ) buttonCloseRoute.transform.Find( "Text" ).GetComponent<Text>().text = "关闭航线";
			else if( gl.Language == 7 ) buttonCloseRoute.transform.Find( "Text" ).GetComponent<Text>().text = "Закрыть";
		}
			
		// Close is hidden for other companies, for second legs and when the screen was opened from
		// Mail. Closing from a first leg removes both legs in ResponseFromServer.
		if( gl.CompanyIndex != 0 || gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 2 || FromView == FromViewType.Mail )
		{
			buttonCloseRoute.gameObject.SetActive(false);
		}
		else
		{
			buttonCloseRoute.gameObject.SetActive(true);
		}

		// 경쟁사가 아니면 즐겨찾기로 처리
		if( gl.CompanyIndex == 0 )
		{
			buttonFavorite.gameObject.SetActive( true );
			// Marking numbers pick a tint: 1 yellow, 2 red, 3 blue, 4 green and 5 magenta. Any
			// other positive value is white, and an unmarked route uses the plain sprite in white.
			Image imgTab = buttonFavorite.GetComponent<Image>(); 

			int favorite = gl.Route[gl.CompanyIndex, gl.SelectedRoute].favorite;
			if( favorite > 0 )
			{
				imgTab.sprite = spriteFavorite[1];
				
				if( favorite == 1 )
					imgTab.color = new Color(240/255f, 240/255f, 0/255f);
				else if( favorite == 2 )
					imgTab.color = new Color(240/255f, 60/255f, 60/255f);
				else if( favorite == 3 )
					imgTab.color = new Color(60/255f, 60/255f, 240/255f);
				else if( favorite == 4 )
					imgTab.color = new Color(60/255f, 240/255f, 60/255f);
				else if( favorite == 5 )
					imgTab.color = new Color(240/255f, 60/255f, 240/255f);
				else
					imgTab.color = Color.white;
			}
			else
			{
				imgTab.sprite = spriteFavorite[0];
				imgTab.color = Color.white;
			}
		}
		else
		{
			buttonFavorite.gameObject.SetActive( false );
		}
	}
	#endregion	

	
	#region Localized Text
	/// <summary>
	/// Loads this screen's strings from a resource set whose name ends with the language number,
	/// for example routemanagement_1 for language 1. It returns without changes when gl is null.
	/// </summary>
	public void updateText()
	{
		if (gl == null)
			return;

		Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang("language", "routemanagement_" + gl.Language);

		textTitle.text = lang.getString ("title");

		textSchedulesText.text = lang.getString ("schedules");
		// updateView rewrites this text for new and pending routes, and because it runs after this
		// method in updateAll, its per-language text is the one shown for them.
		textNewRouteText.text = lang.getString ("newroute");      
		textPlaneAssignmentText.text = lang.getString ("plane_assignment");
		textRouteOperationText.text = lang.getString ("route_operation");
		textProfitStateText.text = lang.getString ("route_trend");     	
		textProfitText.text = lang.getString ("netprofit");
		textSatisfactionText.text = lang.getString ("satisfaction");     
		textOccupancyText.text = lang.getString ("occupancy");
		textServiceText.text = lang.getString ("service");
		textCompetitorsText.text = lang.getString ("competitors");

		// Places the competitors value 20 units to the right of the label's preferred width, so
		// the value follows the length of the localized label.
		textCompetitors.GetComponent<RectTransform>().anchoredPosition = new Vector2( textCompetitorsText.preferredWidth+20, textCompetitors.GetComponent<RectTransform>().anchoredPosition.y);
	}
	#endregion

	
	#region Button Control
	/// <summary>
	/// Asks the server to swap the route's two ends. The parameters are the company 0 route idx,
	/// the user id and the password, joined by a backtick and a space. Local data changes only when
	/// swap_cities_ok comes back.
	/// </summary>
	public void Swap()
	{
		gl.PlaySound_ClickButton();

		string param = gl.Route [0, gl.SelectedRoute].idx
			+ "` " + gl.UserID 
			+ "` " + gl.Passwd;

		RequestToServer ("route/swap_cities.php", param, (int)REQUEST.SWAP_CITIES, 1);
	}
	/// <summary>
	/// Steps back one display position and wraps from 0 to OrderMaxNum - 1; with OrderMaxNum 5,
	/// position 0 goes to 4. updateAll then resolves the route at the new position.
	/// </summary>
	public void Left()
	{
		gl.PlaySound_NextButton();
		
		gl.ItemOrderIndex -= 1;
		if(gl.ItemOrderIndex == -1)
		{
			gl.ItemOrderIndex = gl.OrderMaxNum - 1;
		}
		updateAll();
	}
	/// <summary>
	/// Steps forward one display position and wraps from OrderMaxNum - 1 back to 0, then redraws
	/// through updateAll.
	/// </summary>
	public void Right()
	{
		gl.PlaySound_NextButton();
		
		gl.ItemOrderIndex += 1;
		if(gl.ItemOrderIndex == gl.OrderMaxNum)
		{
			gl.ItemOrderIndex = 0;
		}
		updateAll();
	}

	/// <summary>
	/// Stores the start city and airport as the airport-scene selection. It then loads that scene
	/// with the airport's background image and SubviewType.RouteManagement.
	/// </summary>
	public void SelectStartAirport()
	{	
		gl.PlaySound_ClickButton();
		gl.SelectedCityforAirport = gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0];
		gl.SelectedAirportforAirport = gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[0];
		gl.IsAirportView = true;
        SceneLoader.LoadAirportScene(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].background_img, SubviewType.RouteManagement);
	}
	
	/// <summary>
	/// Same as SelectStartAirport but for the route's end city and airport.
	/// </summary>
	public void SelectEndAirport()
	{   
		gl.PlaySound_ClickButton();
		gl.SelectedCityforAirport = gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1];
		gl.SelectedAirportforAirport = gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[1];
		gl.IsAirportView = true;
		SceneLoader.LoadAirportScene(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].background_img, SubviewType.RouteManagement);
	}
	
	/// <summary>
	/// Sender 0 or 1 toggles the picker for that route end and redraws. Any other sender comes from
	/// an option button whose tag and name were set in updateView. The chosen city and airport are
	/// held until message 212 is confirmed in closeMessageYes.
	/// </summary>
	public void SelectChangeAirport(int sender)
	{
		gl.PlaySound_ClickButton();
		if (sender < 2) 
		{
			if (change_airport_active [sender]) {
				change_airport_active [sender] = false;
			} else {
				change_airport_active [sender] = true;
			}
			updateView ();
			return;
		} 

		// The clicked option button is taken from the event system. Its tag gives the route end (0
		// or 1), which is mapped to the city, and its name gives the target airport index. A null
		// selection does nothing.
		GameObject button = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
		if (button != null) {
			change_airport_city = gl.Route [gl.CompanyIndex, gl.SelectedRoute].city[int.Parse(button.tag)];
			change_airport_idx = int.Parse (button.name);
			showMessageBox (3, 212);
		}
	}

	int change_airport_city;
	int change_airport_idx;
	/// <summary>
	/// Opens the trend view on top without closing this screen.
	/// </summary>
	public void RouteTrend()
	{
		gl.PlaySound_OpeningPage();
		Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/RouteTrendVC"));
	}


	/// <summary>
	/// Uses available_planes from the last checkAvailablePlanes run. With none it shows message
	/// 205; otherwise it opens plane selection for an existing route (IsNewRoute false) and
	/// destroys this screen.
	/// </summary>
	public void SetAirplanes()
	{
		gl.PlaySound_OpeningPage();

		if( available_planes == 0  )
		{
			showMessageBox(2, 205);
		}
		else
		{
			gl.IsNewRoute = false;
			GameObject resource = Resources.Load<GameObject>("SubView/MakeRoute/SelectPlanesVC");
			Instantiate(resource);
			resource = null;
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Opens the service screen for an existing route (IsNewRoute false) and destroys this screen.
	/// </summary>
	public void SetService()
	{
		gl.PlaySound_OpeningPage();
		gl.IsNewRoute = false;
		GameObject resource = Resources.Load<GameObject>("SubView/MakeRoute/SelectServiceVC");
		Instantiate(resource);
		resource = null;
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Opens the schedule and fare screen for an existing route (IsNewRoute false) and destroys
	/// this screen.
	/// </summary>
	public void SetSchedules()
	{
		gl.PlaySound_OpeningPage();
		gl.IsNewRoute = false;
		GameObject resource = Resources.Load<GameObject>("SubView/MakeRoute/ScheduleFareVC");
		Instantiate(resource);
		resource = null;
		Destroy(gameObject);
	}
	
	public void OnProfitDetail()
	{
		Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/RouteProfitDetailVC"));
	}
	
	/// <summary>
	/// Clears the make-route flags and opens the competitor list in place of this screen.
	/// </summary>
	public void ViewCompetitor()
	{
		gl.PlaySound_OpeningPage();
		gl.IsViewCompetitorFromMakeRoute = false;
		gl.MakeRouteIdx = 0;
		GameObject resource = Resources.Load<GameObject>("SubView/CompetitorList/CompetitorListVC");
		Instantiate(resource);
		resource = null;
		Destroy(gameObject);       
	}

	/// <summary>
	/// Marking value sent to the server; it is written to the route only when change_favorite_ok
	/// arrives.
	/// </summary>
	int set_favorite;
	/// <summary>
	/// A marked route is unmarked at once by requesting marking 0. An unmarked route only toggles
	/// the colour frame, and the marking itself is sent by OnSetFavoriteMarking.
	/// </summary>
	public void TabFavorite()
	{
		gl.PlaySound_ClickButton();
		set_favorite = gl.Route [0, gl.SelectedRoute].favorite;
		if (set_favorite > 0) 
		{
			set_favorite = 0;
            string param = string.Format("{0}` {1}` {2}` {3}",
                gl.Route[0, gl.SelectedRoute].idx,
                set_favorite,
                gl.UserID,
                gl.Passwd);

			RequestToServer ("route/change_favorite.php", param, (int)REQUEST.CHANGE_FAVORITE, 1);
		} 
		else 
		{ 
			if (FrameRouteMarking.activeSelf) {
				FrameRouteMarking.SetActive (false);
			} else {
				FrameRouteMarking.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Sends the chosen marking number together with the route idx, in the same parameter order as
	/// TabFavorite's request.
	/// </summary>
	public void OnSetFavoriteMarking(int btn_idx)
	{
		set_favorite = btn_idx;
        string param = string.Format("{0}` {1}` {2}` {3}",
            gl.Route[gl.CompanyIndex, gl.SelectedRoute].idx,
            set_favorite,
            gl.UserID,
            gl.Passwd);
        RequestToServer ("route/change_favorite.php", param, (int)REQUEST.CHANGE_FAVORITE, 1);
	}

	/// <summary>
	/// Asks for confirmation first: message 129 for a cs 4 route and message 34 otherwise.
	/// closeMessageYes sends the matching request.
	/// </summary>
	public void CloseRoute()
	{
		gl.PlaySound_ClickButton();

		if (gl.Route [0, gl.SelectedRoute].cs == 4)
		{
			showMessageBox (3, 129);
		}
		else
		{
			showMessageBox (3, 34);
		}
	}
	
	/// <summary>
	/// Returns to the opener. PlaneDetail is re-created, Mail and GameMain need nothing, and list
	/// mode shows the kept route list again at its saved scroll position. FromView is reset before
	/// this screen is destroyed.
	/// </summary>
	public void Back()
	{
		gl.PlaySound_BackButton();

		if (FromView == FromViewType.PlaneDetail) 
		{
			Instantiate (Resources.Load<GameObject> ("SubView/PlaneList/PlaneDetailVC"));
		} 
		else if (FromView == FromViewType.Mail || FromView == FromViewType.GameMain) 
		{
			// nothing
		} 
		else
		{
			if( g.route_list_vc != null )
			{
				g.route_list_vc.gameObject.SetActive(true);
				g.route_list_vc.GetComponent<RouteList>().RestoreScrollViewPosition();
			}
		}

		FromView = FromViewType.None;
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Leaves the whole flow: the route list kept in g, if any, is destroyed and its reference
	/// cleared along with this screen.
	/// </summary>
	public void Close()
	{
		gl.PlaySound_ClosingPage();
		gl.IsPlaneDetailFromSelectPlanes = false;

		FromView = FromViewType.None;
		if( g.route_list_vc != null )
		{
			Destroy(g.route_list_vc.gameObject);
			g.route_list_vc = null;
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// HelpNum must be set before the help view is created; 4 selects this screen's topic.
	/// </summary>
	public void Help()
	{
		gl.HelpNum = 4; 
		gl.PlaySound_HelpButton();
		GameObject resource = Resources.Load<GameObject>( "SubView/HelpVC" );
		Instantiate(resource);
	}
	#endregion	

	#region Network Control
	/// <summary>
	/// Message 35 is shown after a route is closed. When it closes, this screen goes away in the
	/// same way Back would, except that the route list is only re-activated, with no scroll
	/// restore.
	/// </summary>
	protected override void ChangeViewByMessageClose(int message_index)
	{
		base.ChangeViewByMessageClose(message_index);
		
		if( message_index == 35 )// 항로 해지 완료.
		{
			if (FromView == FromViewType.PlaneDetail) 
			{
				Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC"));
				Destroy(gameObject);
			} 
			else if (FromView == FromViewType.GameMain) 
			{
				Destroy(gameObject);
			}
			else if (FromView == FromViewType.Mail) 
			{
				Destroy(gameObject);
			}			
			else
			{
				if( g.route_list_vc != null )
				{
					g.route_list_vc.gameObject.SetActive(true);
				}
				Destroy(gameObject);
			}

			FromView = FromViewType.None;
		}
	}

	/// <summary>
	/// Message 34 closes the route. Message 129 cancels the code-share through the same
	/// close_route.php endpoint but with a different REQUEST code, so the reply is handled
	/// differently. Message 212 moves one route end to the chosen airport. Both close requests
	/// start with a fresh request id.
	/// </summary>
	protected override void closeMessageYes(int message_index)
	{
		base.closeMessageYes(message_index);
		
		if(message_index == 34)
		{
			// 항로 해지(신규 항로 개설이라면 개설이 취소된다)
			string param = Global.GetRequestID () + "` " + gl.Route [0, gl.SelectedRoute].idx
				+ "` " + gl.UserID 
				+ "` " + gl.Passwd;
			RequestToServer("route/close_route.php", param, (int)REQUEST.CLOSE_ROUTE, 1);
		}
		else if( message_index == 129 ) 
		{
			// 코드쉐어 해제  - 우리가 사용하는 항로의 경우에만 코드쉐어 해제.
			string param = Global.GetRequestID () + "` " + gl.Route [0, gl.SelectedRoute].idx
				+ "` " + gl.UserID 
				+ "` " + gl.Passwd;
			RequestToServer("route/close_route.php", param, (int)REQUEST.DISCONNECT_CODE_SHARE, 1);
		}
		else if (message_index == 212) {
			string param = string.Format ("{0}` {1}` {2}` {3}` {4}", gl.Route [0, gl.SelectedRoute].idx, change_airport_city, change_airport_idx
				, gl.UserID
				, gl.Passwd);

			RequestToServer ("route/change_airport.php", param, (int)REQUEST.CHANGE_AIRPORT, 1);
		}
	}

	
	/// <summary>
	/// Each request has one success token: close_route_ok, swap_cities_ok, change_favorite_ok or
	/// change_airport_ok. Any other content goes to showNetworkErrorMessage and no local data
	/// changes.
	/// </summary>
	protected override void ResponseFromServer(string content, int request_idx)
	{
		if( request_idx == (int)REQUEST.CLOSE_ROUTE )
		{
			if( content.Equals("close_route_ok") )
			{
				int r_cnt = 0;
				int[] r_idx = new int[2];

				// A stop-over trip is removed as a pair, with the first leg at SelectedRoute for
				// stop_over 1 and at SelectedRoute - 1 for stop_over 2. Viewing the second leg at
				// index 7 removes records 6 and 7.
				if( gl.Route[0, gl.SelectedRoute].stop_over > 0 )
				{
					r_cnt = 2;
					if( gl.Route[0, gl.SelectedRoute].stop_over == 1 )
					{
						r_idx[0] = gl.SelectedRoute;
						r_idx[1] = gl.SelectedRoute+1;
					}
					else
					{
						r_idx[0] = gl.SelectedRoute-1;
						r_idx[1] = gl.SelectedRoute;
					}
				}
				else
				{
					r_cnt = 1;
					r_idx[0] = gl.SelectedRoute;
				}

				int isCargo = gl.Route[0, r_idx[0]].classify;

				// AlarmText 수정
				for( int i=gl.AlarmNum-1; i >=0 ; i-- )
				{
					// Alarms with msg_index 17 that refer to the first leg's idx are removed. The
					// loop runs backwards so that RemoveAt does not skip the entry that moves into
					// the freed position.
					if( gl.Alarm[i].msg_index == 17 && gl.Alarm[i].arg[0] == gl.Route[0,r_idx[0]].idx )
					{	
						gl.Alarm.RemoveAt(i);
						gl.AlarmNum -= 1;
					}
				}

				//비행기 데이터 수정
				for( int i=0; i<5; i++ )
				{
					// Planes in the first leg's slots are unlinked (route_idx -1), so
					// checkAvailablePlanes can offer them to other routes again.
					if(gl.Route[0, r_idx[0]].plane_idx[i] > 0 )
					{
						gl.Plane[0, gl.getPlaneArrayIndex(gl.Route[0, r_idx[0]].plane_idx[i])].route_idx = -1;
					}
				}

				for( int i=0; i < r_cnt; i++ )
				{
					// 슬롯 반환
					if( gl.Route[0, r_idx[i]].cs != 2 ) 
					{
						// Slot usage at both ends of each leg is given back, except for cs 2
						// routes. Company counts for both directions in RouteSumOrg drop unless cs
						// is 1, and schedule counts drop only when cs is not 2.
						gl.UserAirport [gl.Route [0, r_idx [i]].city [0], gl.Route [0, r_idx [i]].airport [0]].used_slot -= gl.Route [0, r_idx [i]].schedule;
						gl.UserAirport [gl.Route [0, r_idx [i]].city [1], gl.Route [0, r_idx [i]].airport [1]].used_slot -= gl.Route [0, r_idx [i]].schedule;
					}

					// < ----------------항로 현황  ------------------->
					if(gl.Route[0, r_idx[i]].cs != 1 ) 
					{
						gl.RouteSumOrg[gl.Route[0, r_idx[i]].city[0],gl.Route[0, r_idx[i]].city[1]].company_num[gl.IsCargo]--;
						gl.RouteSumOrg[gl.Route[0, r_idx[i]].city[1],gl.Route[0, r_idx[i]].city[0]].company_num[gl.IsCargo]--;
						if( gl.Route[0, r_idx[i]].cs != 2 )
						{
							gl.RouteSumOrg[gl.Route[0, r_idx[i]].city[0],gl.Route[0, r_idx[i]].city[1]].schedule_num[gl.IsCargo] -= gl.Route[0, r_idx[i]].schedule;
							gl.RouteSumOrg[gl.Route[0, r_idx[i]].city[1],gl.Route[0, r_idx[i]].city[0]].schedule_num[gl.IsCargo] -= gl.Route[0, r_idx[i]].schedule;
						}
					}
					
					gl.Route[0, r_idx[i]].cs = 0;		// code-share 
				}
				
				// Later records shift down by r_cnt over the removed ones. With 10 routes and
				// records 6 and 7 removed, 8 and 9 move to 6 and 7, and RouteNum becomes 8.
				for( int i=r_idx[0]; i < gl.RouteNum[0]-r_cnt; i++ )
				{
					gl.CopyRouteData(i, i+r_cnt);
					gl.CopyRoutePreData(i, i+r_cnt);
				}
				
				gl.RouteNum[0] -= r_cnt;
				gl.ResetRouteArrayIndex(0);  
				
				if( g.route_list_vc != null )
				{
					g.route_list_vc.ReInit();
				}

				// Map lines are redrawn only when the map is showing the same class as the removed
				// route.
				if (gl.ShowCargoRoute == isCargo) 
				{
					SceneLoader.Mmgr.ReDrawLine ();
				}

				SceneLoader.Cmgr.SetCityLabel();
				g.game_main_vc.updateValueText();
				// The delayed message 35 leads to ChangeViewByMessageClose, which leaves this
				// screen after the close.
				showDelayMessageBox(1, 35, null, true);
			}
			else
			{
				showNetworkErrorMessage(content, false);
			}
		}
		else if( request_idx == (int)REQUEST.DISCONNECT_CODE_SHARE )
		{
			if( content.Equals("close_route_ok") )
			{
				// Cancelling a code-share clears the route's link fields and lowers the company
				// count for both directions in RouteSum and RouteSumOrg. The route record stays,
				// and the view redraws in place.
				gl.Route[0, gl.SelectedRoute].cs = 0;
				gl.Route[0, gl.SelectedRoute].cs_route_idx = 0;
				gl.Route[0, gl.SelectedRoute].cs_user_idx = 0;
				
				// < ----------------항로 현황  ------------------->
				gl.RouteSum[0, gl.Route[0, gl.SelectedRoute].city[0], gl.Route[0, gl.SelectedRoute].city[1]].company_num[gl.IsCargo]--;
				gl.RouteSum[0, gl.Route[0, gl.SelectedRoute].city[1], gl.Route[0, gl.SelectedRoute].city[0]].company_num[gl.IsCargo]--;
				gl.RouteSumOrg[gl.Route[0, gl.SelectedRoute].city[0], gl.Route[0, gl.SelectedRoute].city[1]].company_num[gl.IsCargo]--;
				gl.RouteSumOrg[gl.Route[0, gl.SelectedRoute].city[1], gl.Route[0, gl.SelectedRoute].city[0]].company_num[gl.IsCargo]--;
				
				showDelayMessageBox(1, 141, null, false);
				updateView();
				SceneLoader.Cmgr.SetCityLabel();
				g.game_main_vc.updateValueText();
			}
			else
			{
				showNetworkErrorMessage(content, false);
			}
		}
		else if (request_idx == (int)REQUEST.SWAP_CITIES) 
		{
			if( content.Equals("swap_cities_ok") )
			{                
				// Only the local ends are exchanged, cities and airports together; updateAll then
				// rebuilds the list and the whole view.
				int temp = gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [0];
				gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [0] = gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [1];
				gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [1] = temp;

				temp = gl.Route [gl.CompanyIndex, gl.SelectedRoute].airport [0];
				gl.Route [gl.CompanyIndex, gl.SelectedRoute].airport [0] = gl.Route [gl.CompanyIndex, gl.SelectedRoute].airport [1];
				gl.Route [gl.CompanyIndex, gl.SelectedRoute].airport [1] = temp;

				updateAll ();
			} 
			else 
			{
				showNetworkErrorMessage (content, false);
			}
		}
		else if (request_idx == (int)REQUEST.CHANGE_FAVORITE) 
		{
			if( content.Equals("change_favorite_ok") )
			{
				// The confirmed marking is stored; a non-zero marking also closes the colour
				// frame.
				gl.Route [gl.CompanyIndex, gl.SelectedRoute].favorite = set_favorite;
				
				if (set_favorite > 0) 
				{
					FrameRouteMarking.SetActive (false);
				}

				updateAll();
			}
			else
			{
				showNetworkErrorMessage(content, false);
			}
		}
		else if( request_idx == (int)REQUEST.CHANGE_AIRPORT )
		{
			if( content.Equals("change_airport_ok") )
			{
				// Finds the route end that has the moved city. At the stop city of a two-leg trip
				// the other leg's matching end moves too, and twice the schedule moves between the
				// two airports' used_slot. With schedule 12, a plain end moves 12 slots and the
				// stop city moves 24.
				for( int i = 0; i < 2; i++ )
				{
					if( change_airport_city == gl.Route[0, gl.SelectedRoute].city[i] )
					{
						int old_airport_idx = gl.Route [0, gl.SelectedRoute].airport [i];
						gl.Route [0, gl.SelectedRoute].airport [i] = change_airport_idx;

                        int available_slot = gl.Route[0, gl.SelectedRoute].schedule;
						if ((gl.Route [0, gl.SelectedRoute].stop_over == 1 && i == 1) || (gl.Route [0, gl.SelectedRoute].stop_over == 2 && i == 0)) 
						{
                            available_slot *= 2;
							if (gl.Route [0, gl.SelectedRoute].stop_over == 1) 
							{
								gl.Route [0, gl.SelectedRoute + 1].airport[0] = change_airport_idx;
							}
							else if (gl.Route [0, gl.SelectedRoute].stop_over == 2) 
							{
								gl.Route [0, gl.SelectedRoute - 1].airport[1] = change_airport_idx;
							}
						}

						gl.UserAirport [change_airport_city, old_airport_idx].used_slot -= available_slot;
						gl.UserAirport [change_airport_city, change_airport_idx].used_slot += available_slot;
						break;
					}
				}

				updateAll();
			}
			else
			{
				showNetworkErrorMessage(content, false);
			}
		}
	}
	#endregion
}
