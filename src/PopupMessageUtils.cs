using System;
using UnityEngine;

/// <summary>
/// メッセージのポップアップ。
/// </summary>
public class PopupMessageUtils : MonoBehaviour
{
	public static PopupMessageUtils Instance { get; private set; }

	public void SetPopupMessage(MessagePopupType _type, string _message, string _title, string _leftButtonText, Action _leftCallback, string _rightButtonText, Action _rightCallback)
	{
	}
}
