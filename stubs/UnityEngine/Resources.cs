// Stand-in for the Unity engine (UnityEngine): Resources (a prefab is a cached blank object outside the scene, holding
// the children listed in Resources/<path>.json if there is one; a Sprite/AudioClip a blank asset named after the path,
// a ScriptableObject is read from Resources/<path>.json),
// and the inspector values of new components (Resources/Inspector/<TypeName>.json).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string _path) { return Load(_path, typeof(GameObject)); }
		public static T Load<T>(string _path) where T : Object { return (T)Load(_path, typeof(T)); }

		public static Object Load(string _path, Type _type)
		{
			var key = _type.FullName + ":" + _path;
			if (cache.TryGetValue(key, out var o) && o) return o;
			if (_type == typeof(GameObject) || _type == typeof(Object))
			{
				o = new GameObject(Path.GetFileName(_path), null, true);
				// children the prefab holds that are reached by index, not by name: Resources/<path>.json lists their paths
				var file = Path.Combine(Root, _path + ".json");
				if (File.Exists(file)) foreach (var child in Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(File.ReadAllText(file))) ((GameObject)o).transform.FindChild(child);
			}
			else if (typeof(Component).IsAssignableFrom(_type)) o = ((GameObject)Load(_path, typeof(GameObject))).GetComponent(_type);
			else
			{
				o = (Object)Ser.New(_type);
				o.name = _path;
				if (o is ScriptableObject)
				{
					o.name = Path.GetFileName(_path);
					Ser.FillNulls(o, 0);
					var file = Path.Combine(Root, _path + ".json");
					if (File.Exists(file)) JsonUtility.FromJsonOverwrite(File.ReadAllText(file), o);
				}
			}
			cache[key] = o;
			return o;
		}

		public static void UnloadAsset(Object _assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	internal static class Inspector
	{
		internal static readonly Dictionary<Type, string> cache = new Dictionary<Type, string>();

		internal static void Apply(Component _c)
		{
			var t = _c.GetType();
			if (!cache.TryGetValue(t, out var json))
			{
				var file = Path.Combine(Resources.Root, "Inspector", t.Name + ".json");
				cache[t] = json = File.Exists(file) ? File.ReadAllText(file) : null;
			}
			if (json != null) Host.Guard(() => JsonUtility.Overwrite(json, _c, _c));
		}
	}
}
