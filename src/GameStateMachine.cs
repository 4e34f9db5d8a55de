using UnityEngine;

/// <summary>
/// ゲームのステートマシン。
/// シーン遷移を管理する。
/// </summary>
public class GameStateMachine : BaseView {

	/// <summary>
	/// ステートマシン。
	/// </summary>
	private StateMachine<GameStateMachine> m_pStateMachine;

	/// <summary>
	/// ゲームステート
	/// </summary>
	public GameState gameState;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init ()
	{
		InitStateMachine ();
	}
	
	/// <summary>
	/// ステートマシンの初期化。
	/// </summary>
	private void InitStateMachine()
	{
		// The ID comes from the transform's instance ID and is set before the entity is registered
		// below.
		SetID(transform.GetInstanceID());

		// ステートマシンの生成
		m_pStateMachine = new StateMachine<GameStateMachine>(this);
		// 最初のステートを登録する
		m_pStateMachine.SetCurrentState(GameStateMachine_SplashState.Instance());

		// ステートマシンを管理下に置く
		EntityManager.Instance().RegisterEntity(this);
	}
	
	/// <summary>
	/// 破棄通達処理
	/// </summary>
	public override void NotifyDestroy ()
	{
		// Base destroy handling runs before the state ID is cleared.
		base.NotifyDestroy ();
		// IDをクリア
		ClearStateID();
	}

	/// <summary>
	/// ステートマシンを取得。
	/// </summary>
	/// <returns>ステートマシン</returns>
	public StateMachine<GameStateMachine> GetFSM()
	{
		return m_pStateMachine;
	}

	/// <summary>
	/// シーンを変える。
	/// </summary>
	/// <param name="_gameState">ゲームのステート</param>
	public void GotoNextScene(GameState _gameState)
	{
		// A GameState with no case here leaves the current state unchanged.
		switch(_gameState)
		{
		case GameState.Splash:
			m_pStateMachine.ChangeState(GameStateMachine_SplashState.Instance());
			break;
		case GameState.Title:
			m_pStateMachine.ChangeState(GameStateMachine_TitleState.Instance());
			break;
		case GameState.Tutorial:
			m_pStateMachine.ChangeState(GameStateMachine_TutorialState.Instance());
			break;
		case GameState.GamePlay:
			m_pStateMachine.ChangeState(GameStateMachine_GamePlayState.Instance());
			break;
		}
	}

	/// <summary>
	/// チュートリアルですか？
	/// </summary>
	/// <returns><c>true</c>, if tutorial was ised, <c>false</c> otherwise.</returns>
	public bool IsTutorial()
	{
		// This compares the public gameState field, which this class never assigns, so it reflects
		// whatever was last stored there.
		return gameState == GameState.Tutorial;
	}

	/// <summary>
	/// ゲームステートですか？
	/// </summary>
	/// <returns><c>true</c>, if game play was ised, <c>false</c> otherwise.</returns>
	public bool IsGamePlay()
	{
		return gameState == GameState.GamePlay;
	}
}
