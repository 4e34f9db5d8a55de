using UnityEngine;

/// <summary>
/// ギフトイベント(チラシ、電話)。
/// </summary>
public class GiftUiView : MonoBehaviour
{
	public static GiftUiView Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public bool IsBuildingSaleTime()
	{
		return false;
	}

	public void ClickedFlyer()
	{
	}

	public void RunWayFlyer()
	{
	}
}
