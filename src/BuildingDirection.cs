/// <summary>
/// 建物の周りの方向
/// </summary>
public enum BuildingDirection
{
	Up,
	Right,
	Down,
	Left
}
