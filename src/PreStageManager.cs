using UnityEngine;

/// <summary>
/// タップ上限と新しい街(プレステージ)。
/// </summary>
public class PreStageManager : MonoBehaviour
{
	public static PreStageManager Instance { get; private set; }

	public void CheckPreStateState()
	{
	}

	public void checkPreStageButtonVisible()
	{
	}

	public void ConfirmPreStageToTapCountLimit()
	{
	}
}
