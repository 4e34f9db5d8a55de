/*
 * Holds language text sets keyed by string and then by system language, filled from a shared
 * constant source when the master model is reset.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 共通系のモデル。
/// </summary>
public class CommonModel {
	
	/// <summary>
	/// 言語
	/// </summary>
	public Dictionary<string,Dictionary<SystemLanguage,LanguageTextSet>> languageDictionary = new Dictionary<string, Dictionary< SystemLanguage,LanguageTextSet>>();

	/// <summary>
	/// マスターモデルの初期化。
	/// </summary>
	public void ResetMasterModel()
	{
		// Loads only while empty, so later resets keep the existing dictionary.
		if(languageDictionary.Count == 0)
		{
			languageDictionary = MST_LanguageConst.Instance.GetLanguageDictionary();
		}
	}
}
