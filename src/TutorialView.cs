using UnityEngine;

/// <summary>
/// チュートリアルのView。
/// </summary>
public class TutorialView : BaseView
{
	public GridManager gridManager;

	public void InitiallizeFromService()
	{
	}

	public void SetTapSwitch(TapState _state)
	{
	}
}
