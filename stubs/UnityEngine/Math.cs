// Stand-in for the Unity engine (UnityEngine): Mathf, Vector2/3 (== is Unity's approximate equality), Quaternion,
// Color, Rect, Bounds and Random (int max exclusive; reseeded by Host.Reset), as Unity documents them.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Epsilon = float.Epsilon;
		public static float Abs(float _f) { return Math.Abs(_f); }
		public static int FloorToInt(float _f) { return (int)Math.Floor(_f); }
		public static int CeilToInt(float _f) { return (int)Math.Ceiling(_f); }
		public static float Min(float _a, float _b) { return _a < _b ? _a : _b; }
		public static int Min(int _a, int _b) { return _a < _b ? _a : _b; }
		public static float Clamp(float _v, float _min, float _max) { return _v < _min ? _min : _v > _max ? _max : _v; }
		public static int Clamp(int _v, int _min, int _max) { return _v < _min ? _min : _v > _max ? _max : _v; }
		public static float Clamp01(float _v) { return Clamp(_v, 0f, 1f); }
		public static float Lerp(float _a, float _b, float _t) { return _a + (_b - _a) * Clamp01(_t); }
		public static float PingPong(float _t, float _length)
		{
			float l2 = _length * 2f;
			_t = Clamp(_t - (float)Math.Floor(_t / l2) * l2, 0f, l2);
			return _length - Abs(_t - _length);
		}

		public static float SmoothDamp(float _current, float _target, ref float _currentVelocity, float _smoothTime)
		{
			float dt = Time.deltaTime;
			_smoothTime = Math.Max(0.0001f, _smoothTime);
			float omega = 2f / _smoothTime, x = omega * dt;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = _current - _target, originalTo = _target;
			float temp = (_currentVelocity + omega * change) * dt;
			_currentVelocity = (_currentVelocity - omega * temp) * exp;
			float output = _current - change + (change + temp) * exp;
			if (originalTo - _current > 0f == output > originalTo)
			{
				output = originalTo;
				_currentVelocity = dt > 0f ? (output - originalTo) / dt : 0f;
			}
			return output;
		}
	}

	[Serializable]
	public struct Vector2
	{
		public float x, y;
		public Vector2(float _x, float _y) { x = _x; y = _y; }
		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static float Distance(Vector2 _a, Vector2 _b) { return Vector3.Distance(_a, _b); }
		public static Vector2 operator +(Vector2 _a, Vector2 _b) { return new Vector2(_a.x + _b.x, _a.y + _b.y); }
		public static Vector2 operator -(Vector2 _a, Vector2 _b) { return new Vector2(_a.x - _b.x, _a.y - _b.y); }
		public static Vector2 operator -(Vector2 _a) { return new Vector2(-_a.x, -_a.y); }
		public static Vector2 operator *(Vector2 _a, float _d) { return new Vector2(_a.x * _d, _a.y * _d); }
		public static Vector2 operator /(Vector2 _a, float _d) { return new Vector2(_a.x / _d, _a.y / _d); }
		public static bool operator ==(Vector2 _a, Vector2 _b) { var d = _a - _b; return d.x * d.x + d.y * d.y < 9.99999944E-11f; }
		public static bool operator !=(Vector2 _a, Vector2 _b) { return !(_a == _b); }
		public static implicit operator Vector2(Vector3 _v) { return new Vector2(_v.x, _v.y); }
		public static implicit operator Vector3(Vector2 _v) { return new Vector3(_v.x, _v.y, 0f); }
		public override bool Equals(object _o) { return _o is Vector2 v && x.Equals(v.x) && y.Equals(v.y); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	[Serializable]
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float _x, float _y, float _z) { x = _x; y = _y; z = _z; }
		public Vector3(float _x, float _y) { x = _x; y = _y; z = 0f; }
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static float Distance(Vector3 _a, Vector3 _b) { var d = _a - _b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
		public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
		public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
		public static Vector3 operator -(Vector3 _a) { return new Vector3(-_a.x, -_a.y, -_a.z); }
		public static Vector3 operator *(Vector3 _a, float _d) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
		public static Vector3 operator *(float _d, Vector3 _a) { return _a * _d; }
		public static Vector3 operator /(Vector3 _a, float _d) { return new Vector3(_a.x / _d, _a.y / _d, _a.z / _d); }
		public static bool operator ==(Vector3 _a, Vector3 _b) { var d = _a - _b; return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f; }
		public static bool operator !=(Vector3 _a, Vector3 _b) { return !(_a == _b); }
		public override bool Equals(object _o) { return _o is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	[Serializable]
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }
		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Unity's order: Z, then X, then Y.
		public static Quaternion Euler(Vector3 _euler)
		{
			float h = Mathf.Deg2Rad * 0.5f;
			float cx = (float)Math.Cos(_euler.x * h), sx = (float)Math.Sin(_euler.x * h);
			float cy = (float)Math.Cos(_euler.y * h), sy = (float)Math.Sin(_euler.y * h);
			float cz = (float)Math.Cos(_euler.z * h), sz = (float)Math.Sin(_euler.z * h);
			return new Quaternion(cy * sx * cz + sy * cx * sz, sy * cx * cz - cy * sx * sz, cy * cx * sz - sy * sx * cz, cy * cx * cz + sy * sx * sz);
		}
	}

	[Serializable]
	public struct Color
	{
		public float r, g, b, a;
		public Color(float _r, float _g, float _b, float _a) { r = _r; g = _g; b = _b; a = _a; }
		public Color(float _r, float _g, float _b) : this(_r, _g, _b, 1f) { }
		public static Color white { get { return new Color(1f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f); } }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	[Serializable]
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float _x, float _y, float _width, float _height) { x = _x; y = _y; width = _width; height = _height; }
	}

	[Serializable]
	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 _center, Vector3 _size) { center = _center; size = _size; }
	}

	public static class Random
	{
		/// <summary>
		/// A fixed seed gives the same numbers on every run unless Seed is called, where Unity
		/// seeds its generator differently at each start.
		/// </summary>
		static System.Random rng = new System.Random(12345);
		internal static void Seed(int _seed) { rng = new System.Random(_seed); }
		public static int Range(int _min, int _max) { return _min < _max ? rng.Next(_min, _max) : _min; }
		/// <summary>
		/// The maximum is never returned here because NextDouble stays below 1, while Unity's float
		/// Range can return it.
		/// </summary>
		public static float Range(float _min, float _max) { return _min + (float)rng.NextDouble() * (_max - _min); }
	}
}
