/// <summary>
/// 建物のアニメーションのステート名
/// </summary>
public enum BuildingAnimationState
{
	Construct,
	Crush,
	Complete,
	Blink
}
