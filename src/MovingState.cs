/// <summary>
/// チラシ、電話、ボーナスボックスの移動状態
/// </summary>
public enum MovingState
{
	Idle,
	Moving,
	Waiting,
	RunAway,
	Close
}
