// Stand-in for the Unity engine (UnityEngine): Application, Debug (prints), SystemInfo, Handheld (the device's
// vibration: prints), LayerMask and SystemLanguage (Unity's numeric values).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath { get { return Host.dataPath; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		/// <summary>
		/// Always "1.0.0" here, where Unity returns the project's version setting.
		/// </summary>
		public static string version { get { return "1.0.0"; } }
		public static bool isShowingSplashScreen { get { return false; } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				// Only a LANG value starting with ja gives Japanese and anything else gives
				// English, while Unity reports the device's own language.
				var lang = Environment.GetEnvironmentVariable("LANG");
				return lang != null && lang.StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English;
			}
		}

		public static void Quit() { Host.QuitRequested = true; }
	}

	public static class Debug
	{
		public static void Log(object _message) { Console.WriteLine(_message); }
		public static void LogWarning(object _message) { Console.WriteLine("Warning: " + _message); }

		public static void LogError(object _message)
		{
			Console.WriteLine("Error: " + _message);
			Host.Errors.Add(Convert.ToString(_message));
		}
	}

	public static class SystemInfo
	{
		public static bool supportsVibration { get { return false; } }
	}

	public static class Handheld
	{
		public static void Vibrate() { Console.WriteLine("(vibrate)"); }
	}

	public struct LayerMask
	{
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string _layerName) { return string.IsNullOrEmpty(_layerName) ? -1 : Array.IndexOf(builtIn, _layerName); }
	}

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
		Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
		Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
		Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
		Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
		Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
		Hugarian = 18
	}
}
