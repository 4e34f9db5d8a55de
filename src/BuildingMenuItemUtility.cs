/*
 * Builds building list items from one prefab and refills existing items for another building. The
 * handler component depends on whether the building id is a key of the model's unlockBuildingIds:
 * it is BuildingMenuItemAlreadyBuildHandler, which derives from BuildingMenuItemYetBuildHandler,
 * or else the base handler itself. Bind then names the item and passes the building, lock state,
 * pickup flag and reserve callback to that handler, and it shows the Detail panel only for the
 * derived handler. Reserve icons use a second prefab and the same per-id icon sprite path.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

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

	private const string MenuItemPrefabPath = "Menu/Building/BuildingMenuItem";
	private const string ReserveIconPrefabPath = "Menu/Building/NextBuildingIcon";
	/// <summary>
	/// The building id is appended, e.g. id 12 gives "Menu/Building/Icon/BuildingIcon_12".
	/// </summary>
	private const string IconImagePath = "Menu/Building/Icon/BuildingIcon_";

	/// <summary>
	/// 項目(プレハブは一つ)を作る。建てたことのある建物はAlreadyBuild(建設数つき)、ほかはYetBuild
	/// </summary>
	public static void CreateBuildingMenuItem(Tuple<Building, BuildingItemType> _item, Transform _parent, bool _isLocked, bool _isPickup, Action<int> _addReservedBuildingCallback)
	{
		GameObject _menuItem = (GameObject)Object.Instantiate(Resources.Load(MenuItemPrefabPath));
		_menuItem.transform.SetParent(_parent, false);
		Bind(AddHandler(_menuItem, IsAlreadyBuild(_item.Item1.buildingId)), _item, _isLocked, _isPickup, _addReservedBuildingCallback);
	}

	/// <summary>
	/// 既存の項目を別の建物に使う(建てたかどうかで項目の種類を替える)
	/// </summary>
	public static void UpdateBuildingMenuItem(Tuple<Building, BuildingItemType> _item, Transform _menuItem, bool _isLocked, bool _isPickup, Action<int> _addReservedBuildingCallback)
	{
		// GetComponent of the base type also finds the derived handler, so either kind is
		// returned.
		BuildingMenuItemYetBuildHandler _handler = _menuItem.GetComponent<BuildingMenuItemYetBuildHandler>();
		bool _isAlreadyBuild = IsAlreadyBuild(_item.Item1.buildingId);
		// The handler is swapped only when its kind differs from the building's built state;
		// otherwise the existing handler is reused.
		if (_handler is BuildingMenuItemAlreadyBuildHandler != _isAlreadyBuild)
		{
			Object.Destroy(_handler);
			_handler = AddHandler(_menuItem.gameObject, _isAlreadyBuild);
		}
		Bind(_handler, _item, _isLocked, _isPickup, _addReservedBuildingCallback);
	}

	/// <summary>
	/// 予約リストに建物のアイコンを加える
	/// </summary>
	public static void AddToReserveTransformList(int _buildingId, Transform _parent)
	{
		GameObject _icon = (GameObject)Object.Instantiate(Resources.Load(ReserveIconPrefabPath));
		_icon.transform.SetParent(_parent, false);
		_icon.GetComponent<Image>().sprite = Resources.Load<Sprite>(GetBuildingIconImageResourcePath(_buildingId));
	}

	public static string GetBuildingIconImageResourcePath(int _buildingId)
	{
		return IconImagePath + _buildingId;
	}

	/// <summary>
	/// Only the presence of the key counts; the dictionary's value is not checked.
	/// </summary>
	private static bool IsAlreadyBuild(int _buildingId)
	{
		return GamePlayContext.Instance.model.unlockBuildingIds.ContainsKey(_buildingId);
	}

	private static BuildingMenuItemYetBuildHandler AddHandler(GameObject _menuItem, bool _isAlreadyBuild)
	{
		return _isAlreadyBuild ? _menuItem.AddComponent<BuildingMenuItemAlreadyBuildHandler>() : _menuItem.AddComponent<BuildingMenuItemYetBuildHandler>();
	}

	private static void Bind(BuildingMenuItemYetBuildHandler _handler, Tuple<Building, BuildingItemType> _item, bool _isLocked, bool _isPickup, Action<int> _addReservedBuildingCallback)
	{
		// 項目は建物で名付ける(Building_{id})
		_handler.name = "Building_" + _item.Item1.buildingId;
		_handler.SetBindings(_item, _addReservedBuildingCallback);
		_handler.SetLocked(_isLocked);
		_handler.SetPickupVisible(_isPickup);
		// 建設数(Detail)は建てたことのある建物だけ
		_handler.transform.FindChild("Panel/Detail").gameObject.SetActive(_handler is BuildingMenuItemAlreadyBuildHandler);
	}
}
