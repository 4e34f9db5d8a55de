using UnityEngine;

/// <summary>
/// 建物リストのカテゴリータブのボタン。
/// </summary>
public class BuildingMenuTabButtonHandler : MonoBehaviour
{
	public bool IsNewlyBadgeVisible { get; set; }
}
