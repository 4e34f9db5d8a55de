/*
 * A single category tab. Setup must run first, because it stores the category and finds the button
 * and the Badge child that the badge property and SetSelected use. A click passes the stored
 * category id to the given callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 建物リストのカテゴリータブのボタン。(Badge: 新着バッジ)
/// </summary>
public class BuildingMenuTabButtonHandler : MonoBehaviour
{
	public int categoryId;

	private Button button;
	private GameObject badge;

	public bool IsNewlyBadgeVisible
	{
		get { return badge.activeSelf; }
		set { badge.SetActive(value); }
	}

	public void Setup(int _categoryId, Action<int> _onClick)
	{
		categoryId = _categoryId;
		button = GetComponent<Button>();
		badge = transform.FindChild("Badge").gameObject;
		button.onClick.AddListener(() => _onClick(categoryId));
	}

	/// <summary>
	/// 選択中のタブは押せない
	/// </summary>
	public void SetSelected(bool _isSelected)
	{
		button.interactable = !_isSelected;
	}
}
