using UnityEngine.EventSystems;

/// <summary>
/// uGUIのイベントのユーティリティ。
/// </summary>
public static class UguiEventUtils
{
	/// <summary>
	/// ポインターがUIの上にあるか。
	/// </summary>
	public static bool IsPointerOverGameObject()
	{
		return EventSystem.current.IsPointerOverGameObject();
	}
}
