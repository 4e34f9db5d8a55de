/*
 * Serializable localisation entry: one key mapped to two language/text/font-size sets.
 */
using UnityEngine;
using System;

[Serializable]
public struct LanguageTextSet
{
    /// <summary>
    /// Copies each argument into the matching field and does nothing else.
    /// </summary>
    public LanguageTextSet(SystemLanguage _language, string _text, int _costomFontSize)
    {
        language = _language;
        text = _text;
        costomFontSize = _costomFontSize;
    }
    public SystemLanguage language;
    public string text;
    public int costomFontSize;
}

[Serializable]
public class LanguageModel
{
    public string key;
    /// <summary>
    /// Each key holds exactly two language sets, one per field.
    /// </summary>
    public LanguageTextSet language1;
    public LanguageTextSet language2;
}
