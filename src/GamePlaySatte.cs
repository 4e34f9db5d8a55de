/// <summary>
/// ゲームプレイの状態
/// </summary>
public enum GamePlaySatte
{
	/// <summary>
	/// LoadData is 0, the default value of this enum.
	/// </summary>
	LoadData,
	Play
}
