using UnityEngine;

/// <summary>
/// ゲームプレイのステート。
/// </summary>
public class GameStateMachine_GamePlayState : State<GameStateMachine>
{
	private static GameStateMachine_GamePlayState instance;

	// シーンのルート
	private GameObject scene;

	public static GameStateMachine_GamePlayState Instance()
	{
		if (instance == null)
		{
			instance = new GameStateMachine_GamePlayState();
		}
		return instance;
	}

	public override void Enter(GameStateMachine _owner)
	{
		_owner.gameState = GameState.GamePlay;
		scene = new GameObject("GamePlay");
		scene.AddComponent<GamePlayContext>();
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
