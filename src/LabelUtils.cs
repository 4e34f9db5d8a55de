/*
 * Looks up text by key and device language, formats it with arguments, and groups the digits of
 * gold amounts.
 */
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 言語テキストのユーティリティ。
/// </summary>
public static class LabelUtils
{
	/// <summary>
	/// 端末の言語のテキストを取得する。引数があれば書式化する。
	/// </summary>
	public static LanguageTextSet GetLocalTextSet(string _key, params object[] _args)
	{
		// A missing key or language throws, because the dictionary indexers are used.
		LanguageTextSet textSet = RootContext.Instance.commonModel.languageDictionary[_key][Application.systemLanguage];
		textSet.text = LabelFormat(textSet.text, _args);
		return textSet;
	}

	/// <summary>
	/// ラベルにテキストを設定する。
	/// </summary>
	public static void LabelFormat(Text _label, string _key, params object[] _args)
	{
		_label.text = GetLocalTextSet(_key, _args).text;
	}

	/// <summary>
	/// 書式化した文字列を返す。
	/// </summary>
	public static string LabelFormat(string _format, params object[] _args)
	{
		if (_args == null || _args.Length == 0)
		{
			// Without arguments the text is returned as is, so braces are not parsed; with an
			// argument, e.g. "{0} gold" and 5, it gives "5 gold".
			return _format;
		}
		return string.Format(_format, _args);
	}

	/// <summary>
	/// 金額を3桁区切りにする。
	/// </summary>
	public static string GetGoldDigitFormat(BigInteger _value)
	{
		// Groups digits with the current culture's separator, e.g. 1234567 gives 1,234,567.
		return _value.ToString("#,0");
	}
}
