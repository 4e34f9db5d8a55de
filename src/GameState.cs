/// <summary>
/// ゲームのシーン
/// </summary>
public enum GameState
{
	Splash,
	Title,
	Tutorial,
	GamePlay
}
