// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object and asset
// (destroyed objects compare equal to null), with Instantiate/Destroy/FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		internal bool alive = true;
		readonly int id = ++lastId;
		string m_Name = "";

		public Object() { Host.objects.Add(this); }

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object _other) { return _other is Object o ? this == o : _other == null && !alive; }
		public override int GetHashCode() { return id; }

		static bool IsNull(Object _o) { return (object)_o == null || !_o.alive; }
		public static bool operator ==(Object _a, Object _b)
		{
			bool an = IsNull(_a), bn = IsNull(_b);
			return an || bn ? an && bn : ReferenceEquals(_a, _b);
		}
		public static bool operator !=(Object _a, Object _b) { return !(_a == _b); }
		public static implicit operator bool(Object _o) { return !IsNull(_o); }

		public static T Instantiate<T>(T _original) where T : Object
		{
			if (_original is GameObject go) return (T)(Object)Host.Clone(go, null);
			if (_original is Component c)
			{
				var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				Host.Clone(c.gameObject, map);
				return (T)map[c];
			}
			// A null original throws a NullReferenceException at this GetType call, where Unity
			// throws an ArgumentException.
			var copy = (T)Ser.New(_original.GetType());
			Ser.CopyFields(_original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			copy.name = _original.name + "(Clone)";
			return copy;
		}

		public static void Destroy(Object _obj) { if (_obj) Host.pendingDestroy.Add(_obj); }
		public static void DestroyObject(Object _obj) { Destroy(_obj); }
		public static void DestroyImmediate(Object _obj) { Host.DestroyNow(_obj); }
		public static void DontDestroyOnLoad(Object _target) { } // one scene only: nothing is unloaded

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var c in Host.comps)
				if (c is T t && c.alive && c.gameObject.activeInHierarchy) return t;
			return null;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	public class ScriptableObject : Object { }
}
