/*
 * Small helpers for toggling objects and UI input, and for turning packed colors into a Color.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンポーネントのユーティリティ。
/// </summary>
public static class ComponentUtils
{
	/// <summary>
	/// Transformのアクティブを切り替える。nullなら何もしない。
	/// </summary>
	public static void SetActiveTransform(this Transform _transform, bool _isActive)
	{
		// Unity's == also treats a destroyed Transform as null here.
		if (_transform == null)
		{
			return;
		}
		_transform.gameObject.SetActive(_isActive);
	}

	public static void SetActiveGameobject(GameObject _gameObject, bool _isActive)
	{
		_gameObject.SetActive(_isActive);
	}

	/// <summary>
	/// GraphicRaycasterの有効を切り替える。(UIのタッチ可否)
	/// </summary>
	public static void SetActiveGraphicRaycaster(GameObject _gameObject, bool _isActive)
	{
		_gameObject.GetComponent<GraphicRaycaster>().enabled = _isActive;
	}

	/// <summary>
	/// 0xRRGGBBAAを色にする。
	/// </summary>
	public static Color UintToRGB(uint _rgba)
	{
		// Each byte is divided by 255, e.g. 0xFF800040 gives r 1, g about 0.502, b 0 and a about
		// 0.251.
		return new Color(((_rgba >> 24) & 0xFF) / 255f, ((_rgba >> 16) & 0xFF) / 255f, ((_rgba >> 8) & 0xFF) / 255f, (_rgba & 0xFF) / 255f);
	}
}
