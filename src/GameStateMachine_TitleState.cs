using UnityEngine;

/// <summary>
/// タイトルのステート。
/// </summary>
public class GameStateMachine_TitleState : State<GameStateMachine>
{
	private static GameStateMachine_TitleState instance;

	// シーンのルート
	private GameObject scene;

	public static GameStateMachine_TitleState Instance()
	{
		if (instance == null)
		{
			instance = new GameStateMachine_TitleState();
		}
		return instance;
	}

	public override void Enter(GameStateMachine _owner)
	{
		_owner.gameState = GameState.Title;
		scene = new GameObject("Title");
		scene.AddComponent<TitleContext>();
	}

	public override void Execute(GameStateMachine _owner)
	{
	}

	public override void Exit(GameStateMachine _owner)
	{
		if (scene != null)
		{
			// シーンを閉じる: 次のシーンと同じフレームに残らないように非表示にしてから破棄する
			scene.SetActive(false);
			Object.Destroy(scene);
			scene = null;
		}
	}
}
