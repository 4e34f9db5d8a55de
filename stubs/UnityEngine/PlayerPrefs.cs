// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in a file in Application.persistentDataPath
// (written by Save; Host.Quit saves as Unity does on quit). Prefs is the file store, shared with PreviewLabs.PlayerPrefs.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Prefs P { get { return Host.prefs; } }
		/// <summary>
		/// Every value is kept as an invariant-culture string, so a getter parses whatever was set
		/// under the key, such as SetString("k", "7") then GetInt("k") giving 7. Unity instead
		/// returns the default when the key holds another type.
		/// </summary>
		public static int GetInt(string _key, int _default = 0) { return P.Get(_key, _default, s => int.Parse(s, CultureInfo.InvariantCulture)); }
		public static float GetFloat(string _key, float _default = 0f) { return P.Get(_key, _default, s => float.Parse(s, CultureInfo.InvariantCulture)); }
		public static string GetString(string _key, string _default = "") { return P.Get(_key, _default, s => s); }
		public static void SetInt(string _key, int _value) { P.data[_key] = _value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string _key, float _value) { P.data[_key] = _value.ToString("R", CultureInfo.InvariantCulture); }
		public static void SetString(string _key, string _value) { P.data[_key] = _value; }
		public static bool HasKey(string _key) { return P.data.ContainsKey(_key); }
		public static void DeleteKey(string _key) { P.data.Remove(_key); }
		public static void Save() { P.Save(); }
	}

	internal sealed class Prefs
	{
		readonly string file;
		internal readonly Dictionary<string, string> data;

		internal Prefs(string _file)
		{
			file = _file;
			data = File.Exists(_file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_file)) : null;
			data = data ?? new Dictionary<string, string>();
		}

		internal T Get<T>(string _key, T _default, System.Func<string, T> _parse)
		{
			if (!data.TryGetValue(_key, out var s)) return _default;
			try { return _parse(s); }
			catch (System.Exception) { return _default; }
		}

		internal void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, JsonConvert.SerializeObject(data, Formatting.Indented));
		}
	}
}
