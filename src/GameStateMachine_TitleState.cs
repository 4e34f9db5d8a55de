/// <summary>
/// タイトルのステート。
/// </summary>
public class GameStateMachine_TitleState : GameStateMachine_SceneState<GameStateMachine_TitleState, TitleContext>
{
	/// <summary>
	/// Entering this state creates a root named Title that carries TitleContext.
	/// </summary>
	public GameStateMachine_TitleState() : base(GameState.Title)
	{
	}
}
