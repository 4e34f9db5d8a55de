/*
 * Keeps at most one category tab selected and reports each change through the two callbacks given
 * to Setup. Setup links one tab for each distinct categoryId in the building master, in ascending
 * order, to the child named Tab plus that id, e.g. category 3 uses Tab3; a click on a tab calls
 * Select.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 建物リストのカテゴリータブ。建物マスターのカテゴリーごとに Tab{categoryId} があり、一つを選ぶ。
/// </summary>
public class BuildingMenuTabGroupHandler : MonoBehaviour
{
	private List<BuildingMenuTabButtonHandler> tabs = new List<BuildingMenuTabButtonHandler>();
	private BuildingMenuTabButtonHandler selectedTab;
	private Action<BuildingMenuTabButtonHandler, int> onSelected;
	private Action<BuildingMenuTabButtonHandler, int> onUnselected;

	public void Setup(Action<BuildingMenuTabButtonHandler, int> _onSelected, Action<BuildingMenuTabButtonHandler, int> _onUnselected)
	{
		onSelected = _onSelected;
		onUnselected = _onUnselected;
		foreach (int _categoryId in MST_BuildingConst.Instance.masterBuildingList.Select(_building => _building.categoryId).Distinct().OrderBy(_id => _id))
		{
			BuildingMenuTabButtonHandler _tab = transform.FindChild("Tab" + _categoryId).GetComponent<BuildingMenuTabButtonHandler>();
			_tab.Setup(_categoryId, Select);
			tabs.Add(_tab);
		}
	}

	/// <summary>
	/// 新着の建物があるカテゴリーのタブにバッジ
	/// </summary>
	public void UpdateBadge()
	{
		GamePlayModel _model = GamePlayContext.Instance.model;
		// These are the ids whose newly-unlocked flag is true; a tab's badge shows when any of
		// them belongs to its category.
		List<int> _newlyIds = _model.GetNewlyUnlockedBuildingIdsKeys().Where(_id => _model.GetNewlyUnlockedBuildingIdsKeyValue(_id) == true).ToList();
		tabs.ForEach(_tab => _tab.IsNewlyBadgeVisible = _newlyIds.Exists(_id => _model.buildingMap[_id].categoryId == _tab.categoryId));
	}

	/// <summary>
	/// タブを選ぶ(前のタブは離れる)
	/// </summary>
	public void Select(int _categoryId)
	{
		BuildingMenuTabButtonHandler _tab = tabs.Find(_item => _item.categoryId == _categoryId);
		// Choosing the tab that is already selected raises no callbacks.
		if (_tab == selectedTab)
		{
			return;
		}
		// The old tab's onUnselected runs before the new tab's onSelected.
		Release();
		selectedTab = _tab;
		_tab.SetSelected(true);
		onSelected(_tab, _categoryId);
	}

	/// <summary>
	/// 選んでいるタブを離れる
	/// </summary>
	public void Release()
	{
		if (selectedTab == null)
		{
			return;
		}
		BuildingMenuTabButtonHandler _tab = selectedTab;
		// The field is cleared before the callback, so onUnselected sees no selection.
		selectedTab = null;
		_tab.SetSelected(false);
		onUnselected(_tab, _tab.categoryId);
	}
}
