using System;
using UnityEngine;

/// <summary>
/// アラートのポップアップ。
/// </summary>
public class AlertUiView : MonoBehaviour
{
	public static AlertUiView Instance { get; private set; }

	public void ClosePopup()
	{
	}

	public void SetAlertMessage(AlertPopupType _type, string _message, string _title, string _leftButtonText, string _rightButtonText, Action _leftCallback, Action _rightCallback)
	{
	}

	public void SetImageAlertMessage(AlertPopupType _type, string _imagePath, Action _arg3, string _buttonText, Action _arg5, Action _arg6)
	{
	}

	public void ShowWorldViewHUDMessageToPeopleAmount(ElementId _elementId, int _amount, Vector2 _worldPosition)
	{
	}
}
