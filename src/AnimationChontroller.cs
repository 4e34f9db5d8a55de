using System;
using UnityEngine;

/// <summary>
/// Animatorのステート再生。
/// </summary>
public class AnimationChontroller
{
	public AnimationChontroller(Animator _animator)
	{
	}

	public void SetSmb()
	{
	}

	public void PlayAnimation(string _stateName, Action _arg2 = null, Action _onEnd = null, Action _arg4 = null)
	{
	}
}
