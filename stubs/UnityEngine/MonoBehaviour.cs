// Stand-in for the Unity engine (UnityEngine): MonoBehaviour (messages sent by the stand-in's frames, coroutines,
// Invoke) and the yield instructions.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enableSent, started;

		public Coroutine StartCoroutine(IEnumerator _routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Host.StartRoutine(this, _routine, false);
		}

		public Coroutine StartCoroutine(string _methodName)
		{
			var m = Host.FindMessage(GetType(), _methodName, 0);
			if (m == null) { Debug.LogError("Coroutine '" + _methodName + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}

		public void StopCoroutine(Coroutine _routine) { if (_routine != null) _routine.done = true; }

		public void Invoke(string _methodName, float _time) { Host.StartRoutine(this, InvokeLater(_methodName, _time), true); }

		IEnumerator InvokeLater(string _methodName, float _time)
		{
			yield return new WaitForSeconds(_time);
			Host.Call(this, _methodName);
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done, isInvoke;
		internal Coroutine waitFor;
		internal double until;
		internal int frame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float _seconds) { seconds = _seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// An operation here is always done with progress 1, where Unity reports the real loading
		/// state.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
	}
}
