// Stand-in for the Unity engine's player loop (not a Unity API): the static controls the start and the tests drive
// (described in README.md) and the engine state behind them (scene, messages, coroutines, destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>
		/// A fixed frame of 1/30 second, where Unity's frame time varies; Wait turns seconds into
		/// frames with it.
		/// </summary>
		internal const float FrameTime = 1f / 30f;
		internal static readonly HashSet<Object> objects = new HashSet<Object>(ReferenceEqualityComparer.Instance);
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Ticker> tickers = new List<Ticker>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
		static bool inFrame;
		internal static string dataPath;
		internal static Prefs prefs, labPrefs;

		public static bool QuitRequested { get; internal set; }
		public static List<string> Errors { get; } = new List<string>();

		static Host() { Reset(); }

		public static void Reset()
		{
			var dropped = objects.ToArray();
			objects.Clear();
			foreach (var o in dropped) o.alive = false;
			foreach (var go in dropped.OfType<GameObject>())
				foreach (var d in go.disposables) Guard(d.Dispose);
			roots.Clear(); comps.Clear(); routines.Clear(); tickers.Clear(); pendingDestroy.Clear();
			Errors.Clear();
			QuitRequested = false;
			Time.Reset();
			Input.Clear();
			// A fixed seed, so each reset replays the same random numbers, unlike Unity, whose
			// seed differs per run.
			Random.Seed(12345);
			var env = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
			dataPath = string.IsNullOrEmpty(env)
				? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TapCity") : env;
			prefs = new Prefs(Path.Combine(dataPath, "PlayerPrefs.json"));
			labPrefs = new Prefs(Path.Combine(dataPath, "PreviewLabsPlayerPrefs.json"));
			Resources.cache.Clear();
			Inspector.cache.Clear();
			CompleteProject.Purchaser.approveNext = false;
		}

		public static void Frame() { RunFrame(null); }

		public static void Wait(float _seconds)
		{
			// Rounds up to whole frames, with 1e-4 slack so float error adds no frame: Wait(1)
			// runs 30 frames, Wait(0.05) runs 2.
			for (int i = (int)Math.Ceiling(_seconds * 30 - 1e-4); i > 0; i--) RunFrame(null);
		}

		public static void Tap()
		{
			// Press, hold and release all fall in one frame, where a real touch spans at least
			// two.
			Input.down = Input.held = Input.up = true;
			RunFrame(null);
		}

		public static bool Click(string _path)
		{
			var go = Find(_path);
			bool clicked = false;
			Input.down = Input.held = Input.up = Input.overUI = true;
			// onClick runs, or the toggle flips, at the start of the frame before Start and
			// Update; Click returns false when the path is missing or the control isn't alive,
			// interactable and active.
			RunFrame(() =>
			{
				if (go == null) return;
				var b = (Button)go.Find(typeof(Button));
				var t = (Toggle)go.Find(typeof(Toggle));
				if (b != null && Clickable(b)) { clicked = true; b.onClick.Invoke(); }
				else if (t != null && Clickable(t)) { clicked = true; t.isOn = !t.isOn; }
			});
			return clicked;
		}

		static bool Clickable(Selectable _s) { return _s.alive && _s.interactable && _s.isActiveAndEnabled; }

		public static void Key(KeyCode _key)
		{
			Input.keys.Add(_key);
			RunFrame(null);
		}

		public static void Drag(float _dx, float _dy)
		{
			// Each gesture takes three frames, Started, Updated and Ended, and only the Updated
			// one carries the movement.
			foreach (var p in new[] { ContinuousGesturePhase.Started, ContinuousGesturePhase.Updated, ContinuousGesturePhase.Ended })
			{
				var g = new DragGesture { Phase = p, DeltaMove = p == ContinuousGesturePhase.Updated ? new Vector2(_dx, _dy) : Vector2.zero };
				RunFrame(() => Send(Camera.main.gameObject, "OnDrag", g));
			}
		}

		public static void Pinch(float _delta)
		{
			foreach (var p in new[] { ContinuousGesturePhase.Started, ContinuousGesturePhase.Updated, ContinuousGesturePhase.Ended })
			{
				var g = new PinchGesture { Phase = p, Delta = p == ContinuousGesturePhase.Updated ? _delta : 0f };
				RunFrame(() => Send(Camera.main.gameObject, "OnPinch", g));
			}
		}

		public static void Pause(bool _paused)
		{
			foreach (var mb in Behaviours())
				if (mb.alive && mb.awoken && mb.gameObject.activeInHierarchy) Call(mb, "OnApplicationPause", _paused);
		}

		public static void Quit()
		{
			foreach (var mb in Behaviours())
				if (mb.alive && mb.awoken && mb.gameObject.InScene) Call(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		public static GameObject Find(string _path)
		{
			if (string.IsNullOrEmpty(_path)) return null;
			var parts = _path.Split('/', 2);
			var root = roots.FirstOrDefault(r => r.alive && r.name == parts[0]);
			if (root == null || parts.Length == 1) return root;
			var t = root.transform;
			foreach (var part in parts[1].Split('/'))
			{
				// "Name#2": the second of the children named Name (Show writes it so)
				var mark = part.LastIndexOf('#');
				int nth = 1;
				var name = mark > 0 && int.TryParse(part.Substring(mark + 1), out nth) ? part.Substring(0, mark) : part;
				// TryParse leaves nth at 0 when the suffix isn't a number, so a part kept whole
				// goes back to the first match.
				if (name == part) nth = 1;
				t = t.children.Where(c => c.gameObject.name == name).Skip(nth - 1).FirstOrDefault();
				if (t == null) return null;
			}
			return t.gameObject;
		}

		public static string Show(string _path = null)
		{
			var sb = new StringBuilder();
			var top = _path == null ? roots.ToList() : new List<GameObject> { Find(_path) };
			foreach (var go in top)
				if (go != null) ShowTree(go, FullPath(go), sb);
			return sb.ToString();
		}

		static string FullPath(GameObject _go)
		{
			var p = _go.transform.parent_;
			return p == null ? _go.name : FullPath(p.gameObject) + "/" + _go.name;
		}

		static void ShowTree(GameObject _go, string _full, StringBuilder _sb)
		{
			if (!_go.activeInHierarchy) return;
			_sb.Append(' ', _full.Count(ch => ch == '/') * 2).Append(_full);
			foreach (var c in _go.components)
			{
				if (c is Button b) _sb.Append(Clickable(b) ? " [Button]" : " [Button off]");
				if (c is Toggle t) _sb.Append(t.isOn ? " [Toggle on]" : " [Toggle off]");
				if (c is Image i && !i.enabled) _sb.Append(" [Image off]");
				if (c is AudioSource a && a.mute) _sb.Append(" [muted]");
				if (c is Text x) _sb.Append(" \"").Append((x.text ?? "").Replace("\n", "\\n")).Append('"');
			}
			_sb.Append('\n');
			var seen = new Dictionary<string, int>();
			foreach (var ch in _go.transform.children.ToArray())
			{
				var name = ch.gameObject.name;
				seen[name] = seen.TryGetValue(name, out var n) ? n + 1 : 1;
				ShowTree(ch.gameObject, _full + "/" + name + (seen[name] > 1 ? "#" + seen[name] : ""), _sb);
			}
		}

		// ---- the frame ----

		static void RunFrame(Action _event)
		{
			inFrame = true;
			try
			{
				if (_event != null) Guard(_event);
				// Behaviours takes a copy of the component list, so a component added during a
				// pass waits for the next one.
				foreach (var mb in Behaviours())
					if (mb.alive && !mb.started && mb.awoken && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
				foreach (var mb in Behaviours())
					if (mb.alive && mb.started && mb.isActiveAndEnabled)
					{
						Call(mb, "Update");
						if (mb.updateSubject != null && mb.alive) Guard(() => mb.updateSubject.OnNext(UniRx.Unit.Default));
					}
				foreach (var c in routines.ToArray())
					if (!c.done && Ready(c)) Step(c);
				routines.RemoveAll(c => c.done);
				foreach (var t in tickers.ToArray())
				{
					if (t.dead) continue;
					try { if (!t.step()) t.dead = true; }
					catch (Exception e) { t.dead = true; LogException(e); }
				}
				tickers.RemoveAll(t => t.dead);
				foreach (var mb in Behaviours())
					if (mb.alive && mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
				// A destroy queued while destroying is handled in the same frame, looping until
				// the queue stays empty.
				while (pendingDestroy.Count > 0)
				{
					var list = pendingDestroy.ToArray();
					pendingDestroy.Clear();
					foreach (var o in list) DestroyNow(o);
				}
				comps.RemoveAll(c => !c.alive);
			}
			finally
			{
				// Time and input move on even when a step threw.
				Time.Advance();
				Input.Clear();
				inFrame = false;
			}
		}

		static List<MonoBehaviour> Behaviours() { return comps.OfType<MonoBehaviour>().ToList(); }

		internal static void Guard(Action _action)
		{
			try { _action(); }
			catch (Exception e) { LogException(e); }
		}

		internal static void LogException(Exception _e)
		{
			while (_e is TargetInvocationException && _e.InnerException != null) _e = _e.InnerException;
			Console.WriteLine(_e);
			Errors.Add(_e.ToString());
		}

		// ---- messages ----

		internal static MethodInfo FindMessage(Type _type, string _name, int _argc)
		{
			var key = (_type, _name, _argc);
			if (!messages.TryGetValue(key, out var m))
			{
				// The search stops below MonoBehaviour, and a miss is cached as null, so a type
				// without the message is looked up only once.
				for (var t = _type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == _name && x.GetParameters().Length == _argc);
				messages[key] = m;
			}
			return m;
		}

		internal static void Call(MonoBehaviour _mb, string _name) { Call(_mb, FindMessage(_mb.GetType(), _name, 0), null); }

		internal static void Call(MonoBehaviour _mb, string _name, object _arg)
		{
			var m = FindMessage(_mb.GetType(), _name, 1);
			// With no one-argument method, the parameterless one is called instead.
			if (m != null) Call(_mb, m, new[] { _arg });
			else Call(_mb, _name);
		}

		static void Call(MonoBehaviour _mb, MethodInfo _m, object[] _args)
		{
			if (_m == null) return;
			try
			{
				if (_m.Invoke(_mb, _args) is IEnumerator e && _mb.alive && _mb.gameObject.activeInHierarchy) StartRoutine(_mb, e, false);
			}
			catch (Exception e) { LogException(e); }
		}

		internal static void Send(GameObject _go, string _name, object _value)
		{
			if (!_go.activeInHierarchy) return;
			foreach (var mb in _go.components.OfType<MonoBehaviour>().ToArray())
				if (mb.alive) Call(mb, _name, _value);
		}

		internal static void Wake(MonoBehaviour _mb)
		{
			if (!_mb.awoken) { _mb.awoken = true; Call(_mb, "Awake"); }
			if (_mb.alive && _mb.m_Enabled && !_mb.enableSent && _mb.gameObject.activeInHierarchy)
			{
				_mb.enableSent = true;
				Call(_mb, "OnEnable");
			}
		}

		internal static void Disable(MonoBehaviour _mb)
		{
			if (!_mb.enableSent) return;
			_mb.enableSent = false;
			Call(_mb, "OnDisable");
		}

		internal static void ActiveChanged(GameObject _go, bool _was)
		{
			bool now = _go.activeInHierarchy;
			if (!_was && now) Activate(_go);
			else if (_was && !now) Deactivate(_go);
		}

		static void Activate(GameObject _go)
		{
			foreach (var c in _go.components.ToArray())
				if (c is MonoBehaviour mb && mb.alive && _go.activeInHierarchy) Wake(mb);
			foreach (var ch in _go.transform.children.ToArray())
				if (ch.alive && ch.gameObject.activeSelf && _go.activeInHierarchy) Activate(ch.gameObject);
		}

		static void Deactivate(GameObject _go)
		{
			foreach (var c in _go.components.ToArray())
				if (c is MonoBehaviour mb) { Disable(mb); StopRoutines(mb); }
			foreach (var ch in _go.transform.children.ToArray())
				if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
		}

		// ---- destroy and copy ----

		internal static void DestroyNow(Object _o)
		{
			if (!_o) return;
			if (_o is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				Kill(go);
				var p = go.transform.parent_;
				if (p != null) p.children.Remove(go.transform);
				else roots.Remove(go);
			}
			else if (_o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (_o is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					Disable(mb);
					foreach (var r in routines) if (r.owner == mb) r.done = true;
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				Drop(c);
				c.gameObject.components.Remove(c);
			}
			else Drop(_o);
		}

		static void Kill(GameObject _go)
		{
			foreach (var c in _go.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && mb.alive) Call(mb, "OnDestroy");
			foreach (var ch in _go.transform.children.ToArray()) Kill(ch.gameObject);
			foreach (var c in _go.components.ToArray()) Drop(c);
			Drop(_go);
			foreach (var d in _go.disposables.ToArray()) Guard(d.Dispose);
			_go.disposables.Clear();
		}

		static void Drop(Object _o)
		{
			_o.alive = false;
			objects.Remove(_o);
			if (_o is Component c && c.updateSubject != null) Guard(c.updateSubject.OnCompleted);
		}

		internal static GameObject Clone(GameObject _src, Dictionary<object, object> _map)
		{
			_map = _map ?? new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			var copy = CopyTree(_src, null, _map, pairs);
			copy.name = _src.name + "(Clone)";
			foreach (var (a, b) in pairs)
			{
				Ser.CopyFields(a, b, _map);
				if (a is Behaviour ab) ((Behaviour)b).m_Enabled = ab.m_Enabled;
			}
			if (copy.activeInHierarchy) Activate(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject _src, Transform _parent, Dictionary<object, object> _map, List<(Component, Component)> _pairs)
		{
			var go = new GameObject(_src.name, _parent, false) { layer = _src.layer };
			go.m_Active = _src.activeSelf;
			_map[_src] = go;
			foreach (var c in _src.components)
			{
				if (!c.alive) continue;
				var n = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (!(c is Transform)) { n.gameObject = go; go.components.Add(n); comps.Add(n); }
				_map[c] = n;
				_pairs.Add((c, n));
			}
			foreach (var ch in _src.transform.children)
				if (ch.alive) CopyTree(ch.gameObject, go.transform, _map, _pairs);
			return go;
		}

		// ---- coroutines, Invoke and the UniRx frame sources ----

		internal static Coroutine StartRoutine(MonoBehaviour _owner, IEnumerator _routine, bool _isInvoke)
		{
			var c = new Coroutine { owner = _owner, routine = _routine, isInvoke = _isInvoke };
			routines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopRoutines(MonoBehaviour _owner)
		{
			foreach (var r in routines) if (r.owner == _owner && !r.isInvoke) r.done = true;
		}

		static bool Ready(Coroutine _c)
		{
			if (!_c.owner.alive) { _c.done = true; return false; }
			// The 1e-4 slack lets a WaitForSeconds end on the frame whose time reaches it despite
			// float rounding.
			return Time.frameCount >= _c.frame && (_c.waitFor == null || _c.waitFor.done) && Time.now + 1e-4 >= _c.until;
		}

		static void Step(Coroutine _c)
		{
			object y;
			try
			{
				if (!_c.routine.MoveNext()) { _c.done = true; return; }
				y = _c.routine.Current;
			}
			catch (Exception e) { _c.done = true; LogException(e); return; }
			// A yield resumes in the next RunFrame and never in the frame that is running.
			_c.frame = Time.frameCount + (inFrame ? 1 : 0);
			_c.waitFor = null;
			_c.until = 0;
			if (y is WaitForSeconds w) _c.until = Time.now + w.seconds;
			else if (y is Coroutine cc) _c.waitFor = cc;
			else if (y is IEnumerator e) _c.waitFor = StartRoutine(_c.owner, e, false);
		}

		internal static IDisposable AddTicker(Func<bool> _step)
		{
			var t = new Ticker { step = _step };
			tickers.Add(t);
			return t;
		}

		internal sealed class Ticker : IDisposable
		{
			internal Func<bool> step;
			internal bool dead;
			public void Dispose() { dead = true; }
		}
	}
}
