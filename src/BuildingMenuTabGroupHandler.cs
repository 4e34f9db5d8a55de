using System;
using UnityEngine;

/// <summary>
/// 建物リストのカテゴリータブ。
/// </summary>
public class BuildingMenuTabGroupHandler : MonoBehaviour
{
	public void Setup(Action<BuildingMenuTabButtonHandler, int> _onSelected, Action<BuildingMenuTabButtonHandler, int> _onUnselected)
	{
	}

	public void UpdateBadge()
	{
	}

	public void Select(int _categoryId)
	{
	}

	public void Release()
	{
	}
}
