// Stand-in for Unity's events (UnityEngine.Events): UnityAction and UnityEvent. A listener that throws is logged
// (Host.Errors) and the other listeners still run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 _arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] internal List<Delegate> calls = new List<Delegate>();
		public void RemoveAllListeners() { calls.Clear(); }
		internal void Add(Delegate _call) { calls.Add(_call); }
		internal void Remove(Delegate _call) { calls.Remove(_call); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction _call) { Add(_call); }
		public void RemoveListener(UnityAction _call) { Remove(_call); }
		public void Invoke() { foreach (UnityAction a in calls.ToArray()) Host.Guard(() => a()); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> _call) { Add(_call); }
		public void RemoveListener(UnityAction<T0> _call) { Remove(_call); }
		public void Invoke(T0 _arg0) { foreach (UnityAction<T0> a in calls.ToArray()) Host.Guard(() => a(_arg0)); }
	}
}
