using UnityEngine;

/// <summary>
/// The world map as PlanetManager and the screens drive it: the globe (MapManager3D) or the flat
/// map (MapManager2D). Reached through SceneLoader.Mmgr.
/// </summary>
public interface IMapManager
{
	void Setup(PlanetManager _pmgr);
	void InitCity();
	void ChangeEarthSetting(int option0);
	void ChangeCityLabelSize(int size);
	Vector3 GetCityPosition(int idx);
	void SetCityTouchMark(int idx, bool visible, int city_idx);
	void ChangeCitySymbol(int idx, int type);
	void ChangeSelectedCitySymbolColor(int current_selected_symbol, int selected_symbol);
	void RestoreColor(int idx);
	void UpdateAllCitySymbol();
	void StartleCitySymbolAnimation(int idx);
	void SetVisibleLine();
	void ReDrawLine();
	void ShowTempRouteLine(bool visible);
	void ShowStopOverTempRouteLine(bool visible);
	void ShowCityRoute(int idx);
	void ClearCityRoute();
}
