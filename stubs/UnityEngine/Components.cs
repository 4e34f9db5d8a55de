// Stand-in for the Unity engine (UnityEngine): the built-in components and assets src uses (Camera on a fixed
// portrait screen, renderers, audio that plays for the clip's length, Animator that records what is played
// and raises a played state's animation events, listed in Inspector/Animator.json).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// A fixed 640 by 1136 screen, where Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				// The first live, active camera wins, and with none a new one is made, where Unity
				// returns the camera tagged MainCamera, or null if there is none.
				foreach (var c in Host.comps)
					if (c is Camera cam && cam.alive && cam.isActiveAndEnabled) return cam;
				return new GameObject("Main Camera").AddComponent<Camera>();
			}
		}

		float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 _position)
		{
			var d = _position - transform.position;
			return new Vector3(Screen.width / 2f + d.x / UnitsPerPixel, Screen.height / 2f + d.y / UnitsPerPixel, d.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 _position)
		{
			var c = transform.position;
			return new Vector3(c.x + (_position.x - Screen.width / 2f) * UnitsPerPixel, c.y + (_position.y - Screen.height / 2f) * UnitsPerPixel, c.z + _position.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		[SerializeField] Vector3 boundsSize = Vector3.zero;
		/// <summary>
		/// Built from the serialized size around the transform's position, where Unity measures the
		/// rendered sprite or mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, boundsSize); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Sprite : Object { }

	public class AudioClip : Object
	{
		public float length { get { return 0.5f; } }
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute, loop, playOnAwake = true;
		[NonSerialized] bool playing;
		[NonSerialized] double end;

		public bool isPlaying { get { return playing && clip != null && (loop || Time.realNow < end); } }
		public void Play() { PlayDelayed(0f); }

		public void PlayDelayed(float _delay)
		{
			playing = clip != null;
			end = Time.realNow + _delay + (clip != null ? clip.length : 0f);
		}

		public void Stop() { playing = false; }
		/// <summary>
		/// Pause stops like Stop here, where Unity keeps the play position for UnPause.
		/// </summary>
		public void Pause() { playing = false; }
	}

	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();
		[NonSerialized] public readonly List<string> playedStates = new List<string>(); // stand-in's record of Play calls
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public StateEvent[] events = new StateEvent[0]; // stand-in: the clips' animation events (inspector data)
		int playCount;

		[Serializable]
		public class StateEvent
		{
			public string state;
			public string functionName;
			public float time;
		}

		// the state's events are sent to the object's scripts once the enabled animator has played their time
		void Played(string _state)
		{
			playedStates.Add(_state);
			int play = ++playCount;
			foreach (var ev in events)
			{
				if (ev.state != _state) continue;
				float played = 0f;
				Host.AddTicker(() =>
				{
					if (!alive || play != playCount) return false;
					if (isActiveAndEnabled) played += Time.deltaTime;
					if (played + 1e-4f < ev.time) return true;
					gameObject.SendMessage(ev.functionName);
					return false;
				});
			}
		}

		public static int StringToHash(string _name)
		{
			int h = unchecked((int)2166136261);
			foreach (char ch in _name) h = unchecked((h ^ ch) * 16777619);
			hashNames[h] = _name;
			return h;
		}

		static string NameOf(int _hash) { return hashNames.TryGetValue(_hash, out var n) ? n : _hash.ToString(); }

		public void Play(string _stateName, int _layer = -1, float _normalizedTime = float.NegativeInfinity) { Played(_stateName); }
		public void Play(int _stateNameHash, int _layer = -1, float _normalizedTime = float.NegativeInfinity) { Played(NameOf(_stateNameHash)); }
		public void PlayInFixedTime(string _stateName, int _layer = -1, float _fixedTime = float.NegativeInfinity) { Played(_stateName); }
		public void PlayInFixedTime(int _stateNameHash, int _layer = -1, float _fixedTime = float.NegativeInfinity) { Played(NameOf(_stateNameHash)); }
		public void SetBool(string _name, bool _value) { bools[_name] = _value; }
		public bool GetBool(string _name) { return bools.TryGetValue(_name, out var v) && v; }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}
