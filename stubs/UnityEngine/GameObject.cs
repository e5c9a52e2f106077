// Part of the stand-in for Unity: GameObject (components, activity, tags, lookup).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool active = true, isAsset;
		internal Engine.SceneData sceneData;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform();
			Attach(tr);
			Engine.Register(this);
		}

		public GameObject(string name, params Type[] types) : this(name) { foreach (var t in types) AddComponent(t); }
		internal GameObject(bool noRegister) { }

		public Transform transform => tr;
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
		/// in the project is assigned.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool CompareTag(string t) => tag == t;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (tr.parent is null || tr.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in r.types) if (GetComponent(rt) == null) AddComponent(rt);
			if (type == typeof(Transform) || type == typeof(RectTransform) && tr is RectTransform) return tr;
			var c = (Component)Engine.New(type); // also for classes without a parameterless constructor
			if (c is Transform t) { tr.ReplaceWith(t); components.Remove(tr); components.Insert(0, t); t.go = this; tr = t; return t; }
			Attach(c);
			Engine.Refresh(this);
			return c;
		}

		internal Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, bool inactive, List<T> list)
		{
			if (!inactive && !g.activeInHierarchy) return;
			list.AddRange(g.GetComponents<T>());
			foreach (var ch in g.tr.children.ToArray()) Collect(ch.gameObject, inactive, list);
		}
		public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();
		public T[] GetComponentsInParent<T>()
		{
			var list = new List<T>();
			for (var t = tr; !(t is null); t = t.parent)
				if (t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		public static GameObject Find(string name)
		{
			foreach (var g in Engine.Live())
				if (g.activeInHierarchy && (name.Contains('/') ? Matches(g.tr, name) : g.name == name)) return g;
			return null;
		}
		static bool Matches(Transform t, string path)
		{
			bool abs = path.StartsWith("/");
			var parts = path.TrimStart('/').Split('/');
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
				if (t is null || t.name != parts[i]) return false;
			return !abs || t is null;
		}
		/// <summary>
		/// A tag that no live active object carries gives null here, whether defined or not, while
		/// Unity throws for a tag that is not defined in the project.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
	}
}
