// Stand-in for the Unity engine (UnityEngine): JsonUtility with Unity's rules (fields only: public or [SerializeField],
// never [NonSerialized]/static/properties; Dictionary fields skipped; ISerializationCallbackReceiver called; objects
// without a default constructor created uninitialised), the reading and writing handed on to Newtonsoft.Json.
// Ser holds the same field rules for Instantiate's copy and for the blank fields of new components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

#pragma warning disable SYSLIB0050 // [NonSerialized] and [Serializable] are the rules Unity follows
namespace UnityEngine
{
	public static class JsonUtility
	{
		public static T FromJson<T>(string _json) { return (T)FromJson(_json, typeof(T)); }
		/// <summary>
		/// Any type is created here, MonoBehaviour and ScriptableObject types included, which
		/// Unity's FromJson rejects with an ArgumentException.
		/// </summary>
		public static object FromJson(string _json, Type _type) { return JsonConvert.DeserializeObject(_json, _type, Settings(null)); }
		public static string ToJson(object _obj) { return ToJson(_obj, false); }

		public static string ToJson(object _obj, bool _prettyPrint)
		{
			return _obj == null ? "" : JsonConvert.SerializeObject(_obj, _prettyPrint ? Formatting.Indented : Formatting.None, Settings(null));
		}

		public static void FromJsonOverwrite(string _json, object _objectToOverwrite) { Overwrite(_json, _objectToOverwrite, null); }

		// _context: the component whose transform the paths of object references start from (inspector values).
		internal static void Overwrite(string _json, object _target, Component _context)
		{
			JsonConvert.PopulateObject(_json, _target, Settings(_context));
		}

		static JsonSerializerSettings Settings(Component _context)
		{
			return new JsonSerializerSettings
			{
				ContractResolver = Resolver.Instance,
				ObjectCreationHandling = ObjectCreationHandling.Replace,
				ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
				Converters = { new ObjectRefConverter(_context) },
			};
		}

		sealed class Resolver : DefaultContractResolver
		{
			internal static readonly Resolver Instance = new Resolver();

			protected override List<MemberInfo> GetSerializableMembers(Type _type) { return Ser.Fields(_type).Cast<MemberInfo>().ToList(); }

			protected override JsonProperty CreateProperty(MemberInfo _member, MemberSerialization _memberSerialization)
			{
				var p = base.CreateProperty(_member, _memberSerialization);
				p.Readable = p.Writable = true;
				p.Ignored = false;
				return p;
			}

			protected override JsonObjectContract CreateObjectContract(Type _type)
			{
				var c = base.CreateObjectContract(_type);
				if (!_type.IsValueType && !_type.IsAbstract && !Ser.HasDefaultCtor(_type))
				{
					c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(_type);
					c.DefaultCreatorNonPublic = false;
				}
				if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(_type))
				{
					c.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
					c.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
				}
				return c;
			}
		}

		// An engine object is written as {"instanceID": n}; read from a string, it is a path (GameObject/Component,
		// from the context component's transform) or a Resources path (assets).
		sealed class ObjectRefConverter : JsonConverter
		{
			readonly Component context;
			public ObjectRefConverter(Component _context) { context = _context; }
			public override bool CanConvert(Type _type) { return typeof(Object).IsAssignableFrom(_type); }

			public override void WriteJson(JsonWriter _writer, object _value, JsonSerializer _serializer)
			{
				_writer.WriteStartObject();
				_writer.WritePropertyName("instanceID");
				_writer.WriteValue(((Object)_value).GetInstanceID());
				_writer.WriteEndObject();
			}

			public override object ReadJson(JsonReader _reader, Type _type, object _existing, JsonSerializer _serializer)
			{
				var token = JToken.Load(_reader);
				if (token.Type == JTokenType.Null) return null;
				// A string is read here as a scene or Resources path, a form that Unity's
				// JsonUtility does not read for object references.
				return token.Type == JTokenType.String ? Ser.Resolve((string)token, _type, context) : _existing;
			}
		}
	}

	internal static class Ser
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		static readonly HashSet<Type> bases = new HashSet<Type>
		{
			typeof(object), typeof(ValueType), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject)
		};

		internal static FieldInfo[] Fields(Type _type)
		{
			if (!fields.TryGetValue(_type, out var f))
			{
				var chain = new List<Type>();
				for (var t = _type; t != null && !bases.Contains(t); t = t.BaseType) chain.Insert(0, t);
				fields[_type] = f = chain.SelectMany(t => t.GetFields(All | BindingFlags.DeclaredOnly)).Where(Serialized).ToArray();
			}
			return f;
		}

		static bool Serialized(FieldInfo _f)
		{
			return !_f.IsInitOnly && !_f.IsNotSerialized && !_f.Name.StartsWith("<")
				&& (_f.IsPublic || _f.IsDefined(typeof(SerializeField), false)) && Supported(_f.FieldType);
		}

		static bool IsList(Type _t) { return _t.IsGenericType && _t.GetGenericTypeDefinition() == typeof(List<>); }
		static bool Element(Type _t) { return !_t.IsArray && !IsList(_t) && Supported(_t); }

		static bool Supported(Type _t)
		{
			if (_t.IsPrimitive || _t.IsEnum || _t == typeof(string) || typeof(Object).IsAssignableFrom(_t)) return true;
			if (_t.IsArray) return _t.GetArrayRank() == 1 && Element(_t.GetElementType());
			if (IsList(_t)) return Element(_t.GetGenericArguments()[0]);
			if (_t.IsAbstract || _t.IsInterface || _t.IsGenericType || typeof(Delegate).IsAssignableFrom(_t)
				|| (_t.Namespace ?? "").StartsWith("System")) return false;
			return (_t.Attributes & TypeAttributes.Serializable) != 0;
		}

		internal static bool HasDefaultCtor(Type _t) { return _t.GetConstructor(All, null, Type.EmptyTypes, null) != null; }

		internal static object New(Type _t)
		{
			return _t.IsValueType || HasDefaultCtor(_t) ? Activator.CreateInstance(_t, true) : RuntimeHelpers.GetUninitializedObject(_t);
		}

		// Unity creates the serialized strings, lists, arrays and [Serializable] class fields of a new object.
		internal static void FillNulls(object _o, int _depth)
		{
			if (_depth > 7) return;
			foreach (var f in Fields(_o.GetType()))
			{
				if (f.GetValue(_o) != null) continue;
				var t = f.FieldType;
				object v = null;
				if (t == typeof(string)) v = "";
				else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
				else if (IsList(t)) v = Activator.CreateInstance(t);
				else if (t.IsClass && !typeof(Object).IsAssignableFrom(t)) { v = New(t); FillNulls(v, _depth + 1); }
				if (v != null) f.SetValue(_o, v);
			}
		}

		internal static void CopyFields(object _from, object _to, Dictionary<object, object> _map)
		{
			foreach (var f in Fields(_from.GetType())) f.SetValue(_to, Copy(f.GetValue(_from), _map));
		}

		// Serialized values are copied deeply; references to objects inside the copied hierarchy point to the copies.
		static object Copy(object _v, Dictionary<object, object> _map)
		{
			if (_v == null) return null;
			if (_v is Object o) return _map.TryGetValue(o, out var n) ? n : o;
			var t = _v.GetType();
			if (t.IsValueType || _v is string) return _v;
			if (_v is Array a)
			{
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), _map), i);
				return r;
			}
			if (_v is IList l && IsList(t))
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (var x in l) r.Add(Copy(x, _map));
				return r;
			}
			var c = New(t);
			CopyFields(_v, c, _map);
			return c;
		}

		internal static object Resolve(string _path, Type _type, Component _context)
		{
			bool inScene = typeof(GameObject).IsAssignableFrom(_type) || typeof(Component).IsAssignableFrom(_type);
			if (!inScene) return Resources.Load(_path, _type == typeof(Object) ? typeof(GameObject) : _type);
			if (_context == null) return null;
			var t = _context.transform;
			while (t != null && (_path == ".." || _path.StartsWith("../")))
			{
				t = t.parent;
				_path = _path.Length > 2 ? _path.Substring(3) : "";
			}
			if (t == null) return null;
			if (_path.Length > 0 && _path != ".") t = t.FindChild(_path);
			return _type == typeof(GameObject) ? t.gameObject : (object)t.gameObject.GetComponent(_type);
		}
	}
}
