/// <summary>
/// チュートリアルのステート。
/// </summary>
public class GameStateMachine_TutorialState : GameStateMachine_SceneState<GameStateMachine_TutorialState, TutorialContext>
{
	/// <summary>
	/// Entering this state creates a root named Tutorial that carries TutorialContext.
	/// </summary>
	public GameStateMachine_TutorialState() : base(GameState.Tutorial)
	{
	}
}
