/*
 * Plays Animator states by name and reports a state's start at once, its end after StateTime, or
 * its exit if another state interrupts it first. Only one state is tracked: a new PlayAnimation or
 * a SetSmb call cancels the pending end timer.
 */
using System;
using UniRx;
using UnityEngine;

/// <summary>
/// Animatorのステート再生。
/// ステートの開始・終了・中断(次のステートに替わった)を通知する。
/// </summary>
public class AnimationChontroller
{
	// ステートの長さ(終了通知までの時間)
	private const float StateTime = 0.5f;

	private Animator animator;
	private IDisposable endTimer;
	private Action onExit;

	public AnimationChontroller(Animator _animator)
	{
		animator = _animator;
	}

	/// <summary>
	/// StateMachineBehaviourを付け直す。待っている通知は捨てる。
	/// </summary>
	public void SetSmb()
	{
		if (endTimer != null){
			endTimer.Dispose();
		}
		endTimer = null;
		onExit = null;
	}

	public void PlayAnimation(string _stateName, Action _onStart = null, Action _onEnd = null, Action _onExit = null)
	{
		// 前のステートは終わる前に中断される
		var exit = onExit;
		// onExit is copied first because SetSmb clears it, and the interrupted state's exit runs
		// before the new state plays.
		SetSmb();
		if (exit != null){
			exit();
		}

		animator.Play(_stateName);
		if (_onStart != null){
			_onStart();
		}

		onExit = _onExit;
		endTimer = Observable.Timer(TimeSpan.FromSeconds(StateTime)).Subscribe(_ => {
			// Clearing the fields here keeps a later PlayAnimation from calling this finished
			// state's exit.
			endTimer = null;
			onExit = null;
			// 破棄されたAnimatorのステートは通知しない
			if (animator && _onEnd != null){
				_onEnd();
			}
		});
	}
}
