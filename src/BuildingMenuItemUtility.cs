using System;
using UnityEngine;

/// <summary>
/// 建物リストの項目のユーティリティ。
/// </summary>
public static class BuildingMenuItemUtility
{
	/// <summary>
	/// 項目の種類。(この順に並ぶ)
	/// </summary>
	public enum BuildingItemType
	{
		Unlocked,
		Locked
	}

	public static void CreateBuildingMenuItem(Tuple<Building, BuildingItemType> _item, Transform _parent, bool _isLocked, bool _isPickup, Action<int> _addReservedBuildingCallback)
	{
	}

	public static void UpdateBuildingMenuItem(Tuple<Building, BuildingItemType> _item, Transform _menuItem, bool _isLocked, bool _isPickup, Action<int> _addReservedBuildingCallback)
	{
	}

	public static void AddToReserveTransformList(int _buildingId, Transform _parent)
	{
	}

	public static string GetBuildingIconImageResourcePath(int _buildingId)
	{
		return null;
	}
}
