/*
 * Base for scene states, with one lazily created instance per concrete state type. On Enter, that
 * instance records its GameState on the owner and creates a root object named after that state,
 * carrying TContext.
 */
using UnityEngine;

/// <summary>
/// シーンを持つステートの基底。入るとシーンのルート(名前はゲームステート)とContextを作り、出るとシーンを閉じる。
/// </summary>
public abstract class GameStateMachine_SceneState<TState, TContext> : State<GameStateMachine>
	where TState : GameStateMachine_SceneState<TState, TContext>, new()
	where TContext : BaseContext
{
	/// <summary>
	/// This field is static per closed generic type, so each concrete state has its own instance.
	/// </summary>
	private static TState instance;

	private readonly GameState gameState;

	// シーンのルート
	private GameObject scene;

	protected GameStateMachine_SceneState(GameState _gameState)
	{
		gameState = _gameState;
	}

	public static TState Instance()
	{
		if (instance == null)
		{
			instance = new TState();
		}
		return instance;
	}

	public override void Enter(GameStateMachine _owner)
	{
		_owner.gameState = gameState;
		scene = new GameObject(gameState.ToString());
		scene.AddComponent<TContext>();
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
