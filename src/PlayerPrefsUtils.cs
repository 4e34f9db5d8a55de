/*
 * Thin wrappers over Unity's PlayerPrefs that return the given default when a key is absent. Only
 * the int setter writes to disk at once, through PlayerPrefs.Save.
 */
using UnityEngine;

/// <summary>
/// PlayerPrefsのユーティリティ。
/// </summary>
public static class PlayerPrefsUtils
{
	public static int GetIntFromPlayerPrefs(string _key, int _defaultValue)
	{
		return PlayerPrefs.GetInt(_key, _defaultValue);
	}

	/// <summary>
	/// 設定して保存する。
	/// </summary>
	public static void SetIntToPlayerPrefs(string _key, int _value)
	{
		PlayerPrefs.SetInt(_key, _value);
		PlayerPrefs.Save();
	}

	public static string GetStringFromPlayerPrefs(string _key, string _defaultValue)
	{
		return PlayerPrefs.GetString(_key, _defaultValue);
	}
}
