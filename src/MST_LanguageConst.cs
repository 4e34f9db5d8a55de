/*
 * Builds a lookup from the language master list in which each text key maps to its two text sets,
 * indexed by the language each set declares.
 */
using System.Collections.Generic;
using UnityEngine;

public class MST_LanguageConst : SingletonScriptableObject<MST_LanguageConst>
{
    [SerializeField]
    public LanguageModel[] masterLanguageList;

    public Dictionary<string, Dictionary<SystemLanguage, LanguageTextSet>> GetLanguageDictionary()
    {
        Dictionary<string, Dictionary<SystemLanguage, LanguageTextSet>> dic = new Dictionary<string, Dictionary<SystemLanguage, LanguageTextSet>>();
        foreach (var model in masterLanguageList)
        {
            Dictionary<SystemLanguage, LanguageTextSet> languageSetDic = new Dictionary<SystemLanguage, LanguageTextSet>();
            // Add throws if language1 and language2 declare the same language.
            languageSetDic.Add(model.language1.language, model.language1);
            languageSetDic.Add(model.language2.language, model.language2);

            // Add throws if two entries share a key.
            dic.Add(model.key, languageSetDic);
        }

        return dic;
    }
}
