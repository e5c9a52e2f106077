// Part of the stand-in for Unity: JsonUtility over public and [SerializeField] fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static IEnumerable<FieldInfo> Fields(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(Engine.Marked);

		/// <summary>
		/// Top-level arrays, lists and primitives are written and read here as they are, while
		/// Unity's JsonUtility supports only an object at the top level.
		/// </summary>
		public static string ToJson(object obj) => obj == null ? "" : Write(obj, obj.GetType()).ToJsonString();
		public static T FromJson<T>(string json) => (T)Read(JsonNode.Parse(json), typeof(T));

		static JsonNode Write(object v, Type t)
		{
			if (t == typeof(string)) return JsonValue.Create((string)v ?? "");
			if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
			if (t == typeof(bool)) return JsonValue.Create((bool)v);
			if (t == typeof(float)) return JsonValue.Create((float)v);
			if (t == typeof(double)) return JsonValue.Create((double)v);
			if (t.IsPrimitive) return JsonValue.Create(Convert.ToInt64(v));
			var et = Engine.ElementType(t);
			if (et != null)
			{
				var a = new JsonArray();
				if (v != null) foreach (var x in (IEnumerable)v) a.Add(Write(x, et));
				return a;
			}
			var o = new JsonObject();
			v ??= Activator.CreateInstance(t);
			foreach (var f in Fields(t)) o[f.Name] = Write(f.GetValue(v), f.FieldType);
			return o;
		}

		static object Read(JsonNode n, Type t)
		{
			if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return n.GetValue<object>().ToString();
			if (t.IsEnum) return Enum.ToObject(t, n.GetValue<long>());
			if (t == typeof(bool)) return n.GetValue<bool>();
			if (t.IsPrimitive) return Convert.ChangeType(n.GetValue<double>(), t, CultureInfo.InvariantCulture);
			var et = Engine.ElementType(t);
			if (et != null)
			{
				var items = n.AsArray().Select(x => Read(x, et)).ToList();
				if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < a.Length; i++) a.SetValue(items[i], i); return a; }
				var l = (IList)Activator.CreateInstance(t);
				foreach (var x in items) l.Add(x);
				return l;
			}
			var obj = Activator.CreateInstance(t);
			var jo = n.AsObject();
			foreach (var f in Fields(t))
				if (jo.TryGetPropertyValue(f.Name, out var fv)) f.SetValue(obj, Read(fv, f.FieldType));
			return obj;
		}
	}
}
