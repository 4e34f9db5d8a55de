/*
 * Scene singleton that passes message popups on to AlertUiView as a two-button alert. It reorders
 * the button texts and callbacks into the argument order AlertUiView expects.
 */
using System;
using UnityEngine;

/// <summary>
/// メッセージのポップアップ。アラートのポップアップ(AlertUiView)に表示する。
/// </summary>
public class PopupMessageUtils : MonoBehaviour
{
	public static PopupMessageUtils Instance { get; private set; }

	/// <summary>
	/// Instance is set in Awake, so it stays null until this component has awakened.
	/// </summary>
	void Awake()
	{
		Instance = this;
	}

	public void SetPopupMessage(MessagePopupType _type, string _message, string _title, string _leftButtonText, Action _leftCallback, string _rightButtonText, Action _rightCallback)
	{
		AlertUiView.Instance.SetAlertMessage(AlertPopupType.TwoButtonAlert, _message, _title, _leftButtonText, _rightButtonText, _leftCallback, _rightCallback);
	}
}
