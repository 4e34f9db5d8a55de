// Stand-in for the Unity engine (UnityEngine): GameObject, Component and Behaviour. GetComponent adds a missing
// component (the blank placeholder of what the scene or prefab held).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly List<IDisposable> disposables = new List<IDisposable>();
		internal readonly bool prefab;
		internal bool m_Active = true;
		string m_Name;

		public GameObject() : this("New Game Object") { }
		public GameObject(string _name) : this(_name, null, false) { }

		internal GameObject(string _name, Transform _parent, bool _prefab)
		{
			m_Name = _name;
			prefab = _prefab;
			// Every object here gets a RectTransform, even outside a canvas, where Unity gives a
			// new object a plain Transform.
			var t = new RectTransform();
			t.gameObject = this;
			components.Add(t);
			transform = t;
			if (_parent != null) { t.parent_ = _parent; _parent.children.Add(t); }
			else if (!_prefab) Host.roots.Add(this);
		}

		public override string name { get { return m_Name; } set { m_Name = value; } }
		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy
		{
			get { var p = transform.parent_; return m_Active && (p != null ? p.gameObject.activeInHierarchy : !prefab); }
		}
		internal bool InScene { get { var p = transform.parent_; return p != null ? p.gameObject.InScene : !prefab; } }

		public void SetActive(bool _value)
		{
			if (m_Active == _value) return;
			bool was = activeInHierarchy;
			m_Active = _value;
			Host.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type _type)
		{
			var c = (Component)Activator.CreateInstance(_type, true);
			c.gameObject = this;
			components.Add(c);
			Host.comps.Add(c);
			Ser.FillNulls(c, 0);
			Inspector.Apply(c);
			if (c is MonoBehaviour mb && activeInHierarchy && mb.alive) Host.Wake(mb);
			return c;
		}

		internal Component Find(Type _type) { return components.FirstOrDefault(c => _type.IsInstanceOfType(c)); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type _type)
		{
			var c = Find(_type);
			if (c != null || _type.IsAbstract || _type.IsInterface || _type == typeof(Component) || _type == typeof(Behaviour)
				|| _type == typeof(MonoBehaviour) || !typeof(Component).IsAssignableFrom(_type)) return c;
			// A missing concrete component is added and returned, where Unity's GetComponent gives
			// null; abstract types, interfaces and the listed base classes still give null.
			return AddComponent(_type);
		}

		public T[] GetComponentsInChildren<T>(bool _includeInactive = false)
		{
			var list = new List<T>();
			Collect(transform, _includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(Transform _t, bool _inactive, List<T> _list)
		{
			if (!_inactive && !_t.gameObject.activeInHierarchy) return;
			_list.AddRange(_t.gameObject.components.OfType<T>());
			foreach (var ch in _t.children.ToArray()) Collect(ch, _inactive, _list);
		}

		public void SendMessage(string _methodName, object _value = null) { Host.Send(this, _methodName, _value); }
	}

	public class Component : Object
	{
		internal UniRx.Subject<UniRx.Unit> updateSubject;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type _type) { return gameObject.GetComponent(_type); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool _includeInactive) { return gameObject.GetComponentsInChildren<T>(_includeInactive); }
		public void SendMessage(string _methodName, object _value = null) { Host.Send(gameObject, _methodName, _value); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && alive && gameObject.activeInHierarchy)
				{
					if (value) Host.Wake(mb);
					else Host.Disable(mb);
				}
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
	}
}
