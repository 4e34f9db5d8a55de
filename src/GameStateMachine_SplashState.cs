using UnityEngine;

/// <summary>
/// スプラッシュのステート。
/// </summary>
public class GameStateMachine_SplashState : State<GameStateMachine>
{
	private static GameStateMachine_SplashState instance;

	// シーンのルート
	private GameObject scene;

	public static GameStateMachine_SplashState Instance()
	{
		if (instance == null)
		{
			instance = new GameStateMachine_SplashState();
		}
		return instance;
	}

	public override void Enter(GameStateMachine _owner)
	{
		_owner.gameState = GameState.Splash;
		scene = new GameObject("Splash");
		scene.AddComponent<SplashContext>();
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
