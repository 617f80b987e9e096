/// <summary>
/// The screen a scene change came from or should reopen, kept in Global.FromSubviewType and
/// Global.WillLoadSubivewType.
/// </summary>
public enum SubviewType
{
	None,
	AirportUI,
	Alarm,
	CompanyList,
	RouteManagement,
	AirportList,
	AirportListManager,
	Ending,
	RouteList,
	MakeRoute,
	UserAirportList,
}
