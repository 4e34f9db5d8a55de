/// <summary>
/// ステートマシン。
/// </summary>
public class StateMachine<T>
{
	private T owner;

	/// <summary>
	/// Null until a state is set; Update and ChangeState both allow for that.
	/// </summary>
	private State<T> currentState;

	public StateMachine(T _owner)
	{
		owner = _owner;
	}

	/// <summary>
	/// 現在のステートを設定する。(Enterは呼ばない)
	/// </summary>
	public void SetCurrentState(State<T> _state)
	{
		// Use this for a first state whose Enter must not run; a later ChangeState still calls
		// this state's Exit.
		currentState = _state;
	}

	/// <summary>
	/// ステートを変える。
	/// </summary>
	public void ChangeState(State<T> _newState)
	{
		if (currentState != null)
		{
			currentState.Exit(owner);
		}
		currentState = _newState;
		// The old state's Exit has already run at this point, so a null _newState throws here
		// after that exit.
		currentState.Enter(owner);
	}

	/// <summary>
	/// 現在のステートを実行する。
	/// </summary>
	public void Update()
	{
		if (currentState != null)
		{
			currentState.Execute(owner);
		}
	}
}
