/// <summary>
/// 建物の状態
/// </summary>
public enum BuildingState
{
	Building,
	BuildingComplete
}
