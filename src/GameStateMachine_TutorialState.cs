using UnityEngine;

/// <summary>
/// チュートリアルのステート。
/// </summary>
public class GameStateMachine_TutorialState : State<GameStateMachine>
{
	private static GameStateMachine_TutorialState instance;

	// シーンのルート
	private GameObject scene;

	public static GameStateMachine_TutorialState Instance()
	{
		if (instance == null)
		{
			instance = new GameStateMachine_TutorialState();
		}
		return instance;
	}

	public override void Enter(GameStateMachine _owner)
	{
		_owner.gameState = GameState.Tutorial;
		scene = new GameObject("Tutorial");
		scene.AddComponent<TutorialContext>();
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
