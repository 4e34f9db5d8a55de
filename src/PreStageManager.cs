using UnityEngine;

/// <summary>
/// タップ上限と新しい街(プレステージ)。
/// </summary>
public class PreStageManager : MonoBehaviour
{
	public static PreStageManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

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
