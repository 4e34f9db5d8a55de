/*
 * Root context that survives scene loads. Init records the instance, creates the common model, and
 * takes the view and state machine from the same object. StartCommand runs the language setup and
 * sends the state machine to the Splash scene. After that, each update step drives the state
 * machine's current state.
 */
using UnityEngine;

/// <summary>
/// ルートのContext。シーンをまたいで残る。
/// </summary>
public class RootContext : BaseContext
{
	public static RootContext Instance { get; private set; }

	public CommonModel commonModel;
	public RootView view;
	public GameStateMachine gameStateMachine;

	public bool GoogleAnalystics = false;

	protected override void Init()
	{
		Instance = this;
		commonModel = new CommonModel();

		// 同じオブジェクトに置かれたView、SoundManager、ステートマシン
		view = GetComponent<RootView>();
		GetComponent<SoundManager>();
		gameStateMachine = GetComponent<GameStateMachine>();

		DontDestroyOnLoad(gameObject);
	}

	protected override void StartCommand()
	{
		base.StartCommand();

		// 言語データ
		new RootStartCommand().Excute();

		gameStateMachine.GotoNextScene(GameState.Splash);
	}

	protected override void UpdateCommand()
	{
		gameStateMachine.GetFSM().Update();
	}
}
