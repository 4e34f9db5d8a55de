using System;
using UnityEngine;

/// <summary>
/// ログインボーナスの日のアイコン。
/// </summary>
public class LoginBonusIcon : MonoBehaviour
{
	public void SetNumOfDiamondsText(int _diamond)
	{
	}

	public void SetReceived(bool _isReceived)
	{
	}

	public void SetReceivedWithAnimation(bool _isReceived, Action _onFinished)
	{
	}
}
