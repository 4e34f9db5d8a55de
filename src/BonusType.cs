/// <summary>
/// ボーナスボックスの報酬
/// </summary>
public enum BonusType
{
	LittleGold,
	ConstructSpeedUp,
	GoldPopup,
	AutoTap,
	FeverTime
}
