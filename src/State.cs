/// <summary>
/// ステートの基底。
/// </summary>
public abstract class State<T>
{
	/// <summary>
	/// ステートに入る時
	/// </summary>
	public abstract void Enter(T _owner);

	/// <summary>
	/// ステート中の更新
	/// </summary>
	public abstract void Execute(T _owner);

	/// <summary>
	/// ステートを出る時
	/// </summary>
	public abstract void Exit(T _owner);
}
