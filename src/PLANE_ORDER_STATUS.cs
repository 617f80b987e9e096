/// <summary>
/// A plane's order_status: above 0 ordered, below 0 listed for sale; HANDLING (0) is a plane
/// handed over and in service.
/// </summary>
public enum PLANE_ORDER_STATUS { HANDLING = 0 }
