// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform. World position = parent's position +
// localPosition (no rotation or scale maths). FindChild creates missing children as empty active objects.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Transform parent_;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Vector3 position
		{
			get { return parent_ != null ? parent_.position + localPosition : localPosition; }
			set { localPosition = parent_ != null ? value - parent_.position : value; }
		}

		public Transform parent { get { return parent_; } set { SetParent(value, true); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int _index) { return children[_index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform _parent) { SetParent(_parent, true); }

		public void SetParent(Transform _parent, bool _worldPositionStays)
		{
			var go = gameObject;
			bool was = go.activeInHierarchy;
			var world = position;
			if (parent_ != null) parent_.children.Remove(this);
			else Host.roots.Remove(go);
			parent_ = _parent;
			if (_parent != null) _parent.children.Add(this);
			else if (!go.prefab) Host.roots.Add(go);
			if (_worldPositionStays) position = world;
			Host.ActiveChanged(go, was);
		}

		public void SetAsLastSibling()
		{
			IList list = parent_ != null ? (IList)parent_.children : Host.roots;
			object item = parent_ != null ? (object)this : gameObject;
			if (list.Contains(item)) { list.Remove(item); list.Add(item); }
		}

		public void Translate(Vector3 _translation, Space _relativeTo = Space.Self)
		{
			if (_relativeTo == Space.World) position += _translation;
			else localPosition += _translation;
		}

		// Unity 5's lenient lookup of the stand-in: missing children on the path are created (blank placeholders).
		public Transform FindChild(string _path)
		{
			var t = this;
			foreach (var part in _path.Split('/'))
			{
				var next = t.Child(part);
				if (next == null)
				{
					next = new GameObject(part, t, t.gameObject.prefab).transform;
				}
				t = next;
			}
			return t;
		}

		// Strict lookup (no creation): null when a part of the path is missing.
		public Transform Find(string _path)
		{
			var t = this;
			foreach (var part in _path.Split('/'))
			{
				t = t.Child(part);
				if (t == null) return null;
			}
			return t;
		}

		internal Transform Child(string _name)
		{
			foreach (var c in children)
				if (c.gameObject.name == _name && c.alive) return c;
			return null;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}
}
