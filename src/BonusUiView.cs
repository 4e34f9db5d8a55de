using UnityEngine;

/// <summary>
/// ボーナスボックスの報酬。
/// </summary>
public class BonusUiView : MonoBehaviour
{
	public static BonusUiView Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public void GetBonusGold()
	{
	}

	public void GetConstructSpeedUp()
	{
	}

	public void OpenGoldPopup()
	{
	}

	public void OpenAutoTapPopup()
	{
	}

	public void GetFeverTime()
	{
	}
}
