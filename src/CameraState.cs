/// <summary>
/// カメラのズーム段階 (大きいほど引き)
/// </summary>
public enum CameraState
{
	Level_1,
	Level_2,
	Level_3,
	Level_4,
	TapLimitComplete
}
