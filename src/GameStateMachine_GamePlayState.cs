/// <summary>
/// ゲームプレイのステート。
/// </summary>
public class GameStateMachine_GamePlayState : GameStateMachine_SceneState<GameStateMachine_GamePlayState, GamePlayContext>
{
	/// <summary>
	/// Entering this state creates a root named GamePlay that carries GamePlayContext.
	/// </summary>
	public GameStateMachine_GamePlayState() : base(GameState.GamePlay)
	{
	}
}
