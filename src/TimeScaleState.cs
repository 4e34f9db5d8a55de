/// <summary>
/// 時間の進行
/// </summary>
public enum TimeScaleState
{
	Start,
	Stop
}
