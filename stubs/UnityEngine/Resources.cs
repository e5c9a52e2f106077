// Part of the stand-in for Unity: Resources, answering from the assets the host registered.
using System;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static Object As(Object o, Type t) =>
			o == null ? null : t.IsInstanceOfType(o) ? o : o is GameObject g && typeof(Component).IsAssignableFrom(t) ? g.GetComponent(t) : null;
		public static Object Load(string path) => Engine.resources.TryGetValue(path, out var o) ? o : null;
		public static T Load<T>(string path) where T : Object => (T)As(Load(path), typeof(T));
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var prefix = path.TrimEnd('/') + "/";
			return Engine.resources.Where(p => p.Key == path || path == "" || p.Key.StartsWith(prefix))
				.Select(p => As(p.Value, typeof(T))).Where(o => o != null).Cast<T>().ToArray();
		}
		/// <summary>
		/// Unloads nothing and is done at once here; Unity's frees assets over following frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true };
	}
}
