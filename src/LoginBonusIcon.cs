/*
 * Fills in a login bonus day icon and toggles its received mark.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ログインボーナスの日のアイコン(Diamond/Text: ダイヤ数, Received: 受取済みの印)。
/// </summary>
public class LoginBonusIcon : MonoBehaviour
{
	private const float ReceiveAnimationTime = 0.5f;

	public void SetNumOfDiamondsText(int _diamond)
	{
		transform.FindChild("Diamond/Text").GetComponent<Text>().text = _diamond.ToString("#,0");
	}

	public void SetReceived(bool _isReceived)
	{
		transform.FindChild("Received").gameObject.SetActive(_isReceived);
	}

	public void SetReceivedWithAnimation(bool _isReceived, Action _onFinished)
	{
		SetReceived(_isReceived);
		// The mark changes at once; _onFinished runs after ReceiveAnimationTime, and AddTo(this)
		// drops the call if the icon is destroyed first.
		Observable.Timer(TimeSpan.FromSeconds(ReceiveAnimationTime)).Subscribe(_ => _onFinished()).AddTo(this);
	}
}
