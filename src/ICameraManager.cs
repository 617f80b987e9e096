/// <summary>
/// The map camera: CameraManager on the globe, MapManager2D on the flat map. Reached through
/// SceneLoader.Cmgr.
/// </summary>
public interface ICameraManager
{
	void SetCityLabel();
	bool GetIsMoving();
	void SetIsMoving(bool is_moving);
	void MoveToCity(int city_idx, bool animate);
}
