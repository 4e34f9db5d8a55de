/// <summary>
/// スプラッシュのステート。
/// </summary>
public class GameStateMachine_SplashState : GameStateMachine_SceneState<GameStateMachine_SplashState, SplashContext>
{
	/// <summary>
	/// Entering this state creates a root named Splash that carries SplashContext.
	/// </summary>
	public GameStateMachine_SplashState() : base(GameState.Splash)
	{
	}
}
