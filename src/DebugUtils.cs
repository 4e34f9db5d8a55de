/// <summary>
/// デバッグ用の設定。0なら無効。
/// </summary>
public static class DebugUtils
{
	/// <summary>
	/// デバッグ用のマップの色。
	/// </summary>
	public static int GetDebugMapColor()
	{
		// Always 0, which the class summary marks as off.
		return 0;
	}

	/// <summary>
	/// デバッグ用の道のタイプ。
	/// </summary>
	public static int GetDebugMapRoadType()
	{
		return 0;
	}
}
