/// <summary>
/// Company index of the player in the per-company arrays (Plane, Route, UserCity ...).
/// </summary>
public enum COMPANY { USER = 0 }

/// <summary>
/// Language index, as kept in Global.Language and used in the language file's element names.
/// </summary>
public enum LANG { ENGLISH, KOREAN, SPANISH, GERMAN, CHINESE_T, JAPANESE, CHINESE_S, RUSSIAN }

/// <summary>
/// Airport index within a city; the hub is the first.
/// </summary>
public enum AIRPORT { HUB = 0 }

/// <summary>
/// Number of meals a route's distance calls for.
/// </summary>
public enum GOODS { LEVEL1 = 1, LEVEL2, LEVEL3 }

/// <summary>
/// Bounds of a satisfaction percentage.
/// </summary>
public enum SATISFACTION { MIN = 0, MAX = 100 }

/// <summary>
/// Plane list sort key; REMAIN sorts by remaining lifetime.
/// </summary>
public enum PLANE_SORT_BY { REMAIN = 4 }

/// <summary>
/// A model's classnum; cargo models have no passenger classes.
/// </summary>
public enum PLANE_CLASS_USE { CARGO = 0 }
