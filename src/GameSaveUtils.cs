/*
 * Stores the used grid list as JSON under one key in the PreviewLabs store. The list is wrapped in
 * Serialization because JsonUtility cannot serialize a bare list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// セーブデータ(使用済みグリッド)の読み書き。
	/// </summary>
	public static class GameSaveUtils
	{
		private const string UsedGridListKey = "usedGridList";

		public static List<GridParameter> LoadUsedGridList()
		{
			if (!PreviewLabs.PlayerPrefs.HasKey(UsedGridListKey))
			{
				// When no key has been saved, an empty list is returned.
				return new List<GridParameter>();
			}
			return JsonUtility.FromJson<Serialization<GridParameter>>(PreviewLabs.PlayerPrefs.GetString(UsedGridListKey)).ToList();
		}

		public static void SaveUsedGridList(List<GridParameter> _usedGridList)
		{
			PreviewLabs.PlayerPrefs.SetString(UsedGridListKey, JsonUtility.ToJson(new Serialization<GridParameter>(_usedGridList)));
		}
	}
}
