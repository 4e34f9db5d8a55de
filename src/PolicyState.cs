/// <summary>
/// 開発方針の解放条件
/// </summary>
public enum PolicyState
{
	Resident,
	TapCount,
	Diamond,
	PrestigeCount
}
