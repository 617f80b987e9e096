/*
 * Holds fixed camera placements for seven airport facilities in three nested classes that use the
 * same facility names: a position, a rotation and a zoom offset. A caller takes the same name from
 * each class to frame one facility.
 */
using UnityEngine;

public static class AirportCameraSet 
{
	public const int ShowCount = 3;
	
	public class CamPosition
	{
		/// <summary>
		/// These are static fields, not readonly, so any assignment changes the value for every
		/// later reader.
		/// </summary>
		public static Vector3 Branch = new Vector3(2, 0, 142);
		public static Vector3 Hotel = new Vector3(70, 0, 130);
		public static Vector3 Limousine = new Vector3(41, 0, 137);
		public static Vector3 Travel = new Vector3(65, 0, 150);
		public static Vector3 Warehouse = new Vector3(-25, 0, 167);
        public static Vector3 Maintenance = new Vector3(-25, 0, 191);
		/// <summary>
		/// FuelTank is the only position at negative Z; the others lie between Z 130 and 191.
		/// </summary>
		public static Vector3 FuelTank = new Vector3(-28, 0, -105);
	}
	
	public class CamRotation
	{
		public static Vector3 Branch = new Vector3(0, 50, 0);
		public static Vector3 Hotel = new Vector3(0, 120, 0);
		public static Vector3 Limousine = new Vector3(0, 210, 0);
		public static Vector3 Travel = new Vector3(0, 120, 0);
		public static Vector3 Warehouse = new Vector3(0, 120, 0);
        public static Vector3 Maintenance = new Vector3(0, 120, 0);
		public static Vector3 FuelTank = new Vector3(0, -15, 0);
	}
	
	public class CamZoom
	{
		/// <summary>
		/// Each zoom offset is on Z alone, ranging from -30 for Branch and Hotel to -15 for
		/// Limousine.
		/// </summary>
		public static Vector3 Branch = new Vector3(0, 0, -30);
		public static Vector3 Hotel = new Vector3(0, 0, -30);
		public static Vector3 Limousine = new Vector3(0, 0, -15);
		public static Vector3 Travel = new Vector3(0, 0, -20);
		public static Vector3 Warehouse = new Vector3(0, 0, -25);
		public static Vector3 Maintenance = new Vector3(0, 0, -25);
		public static Vector3 FuelTank = new Vector3(0, 0, -23);
	}
}
