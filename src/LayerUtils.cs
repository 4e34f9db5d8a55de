/*
 * Sets one layer on an object and, recursively, on every descendant.
 */
using UnityEngine;

/// <summary>
/// レイヤーのユーティリティ。
/// </summary>
public static class LayerUtils
{
	/// <summary>
	/// 子を含めてレイヤーを設定する。
	/// </summary>
	public static void SetLayerRecursively(GameObject _gameObject, int _layer)
	{
		_gameObject.layer = _layer;
		for (int i = 0; i < _gameObject.transform.childCount; i++)
		{
			SetLayerRecursively(_gameObject.transform.GetChild(i).gameObject, _layer);
		}
	}
}
