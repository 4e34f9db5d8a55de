// Stand-in for the PreviewLabs.PlayerPrefs plug-in: values kept in memory, written to a file in
// Application.persistentDataPath by Flush and read back by Host.Reset.
using System.Globalization;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static UnityEngine.Prefs P { get { return UnityEngine.Host.labPrefs; } }
		public static int GetInt(string _key, int _default = 0) { return P.Get(_key, _default, s => int.Parse(s, CultureInfo.InvariantCulture)); }
		public static long GetLong(string _key, long _default = 0L) { return P.Get(_key, _default, s => long.Parse(s, CultureInfo.InvariantCulture)); }
		public static string GetString(string _key, string _default = "") { return P.Get(_key, _default, s => s); }
		public static void SetInt(string _key, int _value) { P.data[_key] = _value.ToString(CultureInfo.InvariantCulture); }
		public static void SetLong(string _key, long _value) { P.data[_key] = _value.ToString(CultureInfo.InvariantCulture); }
		public static void SetString(string _key, string _value) { P.data[_key] = _value; }
		public static bool HasKey(string _key) { return P.data.ContainsKey(_key); }
		public static void DeleteKey(string _key) { P.data.Remove(_key); }
		public static void Flush() { P.Save(); }
	}
}
