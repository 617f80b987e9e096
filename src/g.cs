/// <summary>
/// Static registry of the live screens and managers. Each screen stores itself here when it
/// opens and clears its entry when it closes; gl is the same Global as SceneLoader.gl.
/// </summary>
public static class g {
    public static Global gl;
    public static GameManager game_mgr;
    public static GameMainVC game_main_vc;
    public static MnA mna_vc;
    public static MnABiddingVC mna_bidding_vc;
    public static MakeRoute make_route_vc;
    public static RouteList route_list_vc;
    public static RouteListByAirport route_list_by_airport;
    public static RouteManagement route_management_vc;
    public static Rank rank_vc;
    public static ReportVC report_vc;
    public static AlarmVC alarm_vc;
    public static SelectPlanes select_planes_vc;
    public static CompanyManagementVC company_management_vc;
    public static CityInvestmentListVC city_investment_list_vc;
    public static InvestmentVC investment_vc;
    public static PlaneDetail plane_detail_vc;
    public static PlaneListDetail plane_list_detail_vc;
    public static AirportListManager airport_list_manager_vc;
    public static AirportUIManager airport_ui_manager;
    public static CameraControl airport_camera_control;
    public static EndingVC ending_vc;
    public static Sun sun;
    public static MapManager2D map_mgr_2d;
    public static AllianceVC alliance_vc;
    public static OrderPlaneVC order_plane_vc;
    public static SelectServiceVC select_service_vc;
}
