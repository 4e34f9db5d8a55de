using UnityEngine;

/// <summary>
/// 時間のユーティリティ。
/// </summary>
public static class DateTimeUtils
{
	/// <summary>
	/// フレームの経過時間をステップ分加える。
	/// </summary>
	public static float CountUpSecond(float _current, int _step)
	{
		return _current + Time.deltaTime * _step;
	}
}
