/// <summary>
/// Collects constants shared across the game. They include plane model indexes, route list filters,
/// UI layout types, day and night, passenger or cargo, and airport facility kinds numbered 0 to 7.
/// There are also limits such as a stopover flight range of 7500, previous and new plane lives of
/// 2400, and route fare multipliers of 0.6 and 1.4. The nested classes only group related names,
/// and every value is a compile-time const.
/// </summary>
public static class GameConstants
{
	public const int B707_120 = 0;

    public const int Concorde_Idx = 106;

	public class RouteListType
	{
		public const int All = 0;
		public const int Competition = 1;
		public const int Monopoly = 2;
		public const int Codeshare = 3;
		public const int Stopover = 4;
		public const int Favorite = 5;
	}
	public class UI_Type
	{
		public const int None = 0;
		public const int Full = 1;
		public const int CoverTitle = 2;
		public const int Popup = 3;
	}
	
	public class CityTime
	{
		public const int Day = 0;
		public const int Night = 1;
	}

	public class PlaneModelIdx
	{
		public const int DASH8_100 = 112;
		public const int DASH8_200 = 113;
		public const int DASH8_300 = 114;
		public const int DASH8_400 = 115;

		public const int IL_18D = 118;
		public const int IL_114 = 127;
		public const int TU_114 = 131;
		public const int L_1049G = 149;
		public const int AN_24 = 153;
		public const int AN_70 = 154;
		public const int AN_225 = 155;
	}
	
	public const int StopOverPlaneFlightRange = 7500;
	public const int PreviousPlaneLife = 2400;
	public const int NewPlaneLife = 2400;
	public const int NewPlaneSizePer = 50;
	public const float MaxRouteFarePer = 1.4f;
	public const float MinRouteFarePer = 0.6f;
    
	public const int Passenger = 0;
	public const int Cargo = 1;

	public const int AirportSlot = 0;
	public const int AirportCounter = 1;
	public const int AirportOffice = 2;
	public const int AirportFuelTank = 3;
	public const int AirportWarehouse = 4;
	public const int AirportMaintenance = 5;
	public const int AirportLounge = 6;
	public const int AirportBranch = 7;
	public const int MaxAllianceMemberNum = 10;

	public const int PlaneServiceType = 11;
	public const int BasicCabinServicePoint = 15;

    public const int RenovationLatelyPlaneLifeTime = 1800;

    public const int OtherCompanyViewTurn = 120;

	
}
