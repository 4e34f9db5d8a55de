/// <summary>
/// カメラの移動状態
/// </summary>
public enum CameraMovingState
{
	None,
	MapCenterPosition,
	BuildingPosition,
	MapCenterToTapLimit
}
