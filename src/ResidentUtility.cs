using UnityEngine;

/// <summary>
/// 住民メニューの項目のユーティリティ。
/// </summary>
public static class ResidentUtility
{
	public static void CreateResidentMenuItem(int _residentId, Transform _parent)
	{
	}
}
