/// <summary>
/// ゲーム経済のマスターデータ。
/// </summary>
public class MST_GameEconomy : SingletonScriptableObject<MST_GameEconomy>
{
	/// <summary>
	/// This is a public field, so Unity serializes it and its value comes from the Resources asset,
	/// not from code.
	/// </summary>
	public float BUILDING_EARN_GOLD_BASE_TIME;
}
