// Part of the stand-in for Unity: the host's handle on the engine and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	// Not part of Unity: the host's handle on the stand-in (the example and tests play Unity's part through it).
	public static class EngineHost
	{
		public static void RegisterScene(string name, Action build) { Engine.builders[name] = build; if (!Engine.buildOrder.Contains(name)) Engine.buildOrder.Add(name); }
		public static void RegisterResource(string path, Object asset) { Engine.resources[path] = (asset as Component)?.gameObject ?? asset; Asset(asset); }
		public static T Asset<T>(T obj) where T : Object { Engine.MakeAsset(obj); return obj; }
		public static void Reset() => Engine.Reset();
		public static void Frame() => Engine.Frame();
		public static void Run(float seconds)
		{
			for (int n = (int)Math.Ceiling(seconds / Time.fixedDeltaTime - 1e-4); n > 0; n--) Engine.Frame();
		}
		public static void Tap(Vector2 screenPosition) => Input.pendingTap = screenPosition;
		// Set once the game called Application.Quit.
		public static bool QuitRequested => Application.quitRequested;
		// The last URL the game opened with Application.OpenURL.
		public static string OpenedURL { get; internal set; }
	}

	internal static class Engine
	{
		internal sealed class SceneData { internal int handle; internal string name; internal bool loaded = true; }
		sealed class Invocation { internal MonoBehaviour b; internal string method; internal float at; }
		sealed class LoadRequest { internal string name; internal LoadSceneMode mode; internal AsyncOperation op; }

		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static readonly List<string> buildOrder = new List<string>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static readonly List<SceneData> scenes = new List<SceneData>();
		internal static SceneData active;
		static SceneData buildScene, ddol; // buildScene: the scene whose builder is running
		static int sceneHandles, version, cacheVersion = -1;
		static readonly List<GameObject> all = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<LoadRequest> loads = new List<LoadRequest>();
		static List<Behaviour> liveCache = new List<Behaviour>();
		static float fixedAccum;

		internal static void Reset()
		{
			// OnDisable lets behaviours leave static events; OnDestroy is not run, so no "quitting" flag sticks.
			foreach (var b in all.SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.onEnabled).ToArray()) Disable(b);
			foreach (var g in all) MarkDestroyed(g);
			all.Clear(); scenes.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); loads.Clear();
			builders.Clear(); buildOrder.Clear(); resources.Clear();
			active = buildScene = ddol = null; fixedAccum = 0; version++;
			SceneManager.ClearEvents();
			Time.Reset(); Random.Reset(); Input.Reset(); PlayerPrefs.Reset(); Application.quitRequested = false; EngineHost.OpenedURL = null; SystemInfo.memory = null;
		}
		static void Disable(Behaviour b) { if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); } }
		static void MarkDestroyed(GameObject g) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }

		internal static IEnumerable<GameObject> Live() => all.ToArray();

		internal static SceneData CurrentScene()
		{
			if (buildScene != null) return buildScene;
			// An object made before any scene has loaded goes into an unnamed scene that is made
			// here when first needed. Unity always has a loaded scene to hold such objects.
			if (active == null) { active = new SceneData { handle = ++sceneHandles, name = "" }; scenes.Add(active); }
			return active;
		}
		internal static void Register(GameObject g) { g.sceneData = CurrentScene(); all.Add(g); version++; }

		static GameObject GO(Object o) => o as GameObject ?? (o as Component)?.go;
		internal static void MakeAsset(Object obj)
		{
			var g = GO(obj);
			if (g == null) return;
			foreach (var t in Subtree(g.tr)) { t.go.isAsset = true; t.go.sceneData = null; all.Remove(t.go); }
			version++;
		}

		internal static IEnumerable<Transform> Subtree(Transform t)
		{
			yield return t;
			foreach (var c in t.children.ToArray()) foreach (var d in Subtree(c)) yield return d;
		}

		internal static void MoveToScene(GameObject g, SceneData s) { if (g.isAsset) return; foreach (var t in Subtree(g.tr)) t.go.sceneData = s; }
		internal static void DontDestroy(Object o)
		{
			var g = GO(o);
			if (g == null || g.isAsset) return;
			if (ddol == null) ddol = new SceneData { handle = ++sceneHandles, name = "DontDestroyOnLoad" };
			MoveToScene(g.tr.root.go, ddol);
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo Find(Type type, string name, int argc)
		{
			if (methods.TryGetValue((type, name, argc), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
			return methods[(type, name, argc)] = m;
		}
		internal static object Call(object target, string name, params object[] args)
		{
			var m = Find(target.GetType(), name, args.Length);
			if (m == null) return null;
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		// ---- lifecycle ----
		internal static void Refresh(GameObject g)
		{
			if (g == null || g.isAsset || g.destroyed) return;
			version++;
			foreach (var t in Subtree(g.tr))
			{
				var o = t.go;
				foreach (var c in o.components.ToArray())
				{
					if (!(c is Behaviour b) || b.destroyed || o.destroyed) continue;
					bool act = o.activeInHierarchy;
					// While a scene builder runs, Awake is held back, even for objects that the
					// builder instantiates. Load awakes and enables them after the builder
					// returns, whereas Unity's Instantiate calls Awake at once.
					if (act && !b.awoken && buildScene == null) { b.awoken = true; Call(b, "Awake"); if (b.destroyed) continue; }
					bool on = o.activeInHierarchy && b.enabled && b.awoken;
					if (on && !b.onEnabled) { b.onEnabled = true; Call(b, "OnEnable"); }
					else if (!on) Disable(b);
					if (!o.activeInHierarchy && b is MonoBehaviour mb) StopCoroutines(mb, _ => true);
				}
			}
		}

		static List<Behaviour> LiveBehaviours()
		{
			if (cacheVersion != version)
			{
				liveCache = all.SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.onEnabled).ToList();
				cacheVersion = version;
			}
			return liveCache;
		}
		static void Broadcast(string message)
		{
			foreach (var b in LiveBehaviours().ToArray())
				if (b.onEnabled && !b.destroyed && b.started) Call(b, message);
		}

		internal static void Frame()
		{
			Time.frameCount++;
			Input.BeginFrame();
			// Frame time here is always fixedDeltaTime times timeScale and is never measured as it
			// is in Unity. realtimeSinceStartup moves on by the unscaled step.
			Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += Time.fixedDeltaTime;
			ProcessLoads();
			foreach (var b in LiveBehaviours().ToArray())
				if (b.onEnabled && !b.started && !b.destroyed)
				{
					b.started = true;
					if (Call(b, "Start") is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e);
				}
			// Because the step is fixed, timeScale 1 gives exactly one FixedUpdate and physics
			// step each frame, 0 gives none and 2 gives two. The 1e-6 tolerance keeps float drift
			// in the accumulator from dropping a step.
			for (fixedAccum += Time.deltaTime; fixedAccum >= Time.fixedDeltaTime - 1e-6f; fixedAccum -= Time.fixedDeltaTime)
			{
				Broadcast("FixedUpdate");
				Physics.Step();
			}
			Broadcast("Update");
			foreach (var c in coroutines.ToArray())
				if (!c.done && !(c.wait is WaitForEndOfFrame) && c.frame < Time.frameCount && Ready(c)) Step(c);
			foreach (var i in invokes.ToArray())
			{
				if (i.b.destroyed) { invokes.Remove(i); continue; }
				if (Time.time + 1e-5f < i.at) continue;
				invokes.Remove(i);
				Call(i.b, i.method);
			}
			Broadcast("LateUpdate");
			foreach (var c in coroutines.ToArray())
				if (!c.done && c.wait is WaitForEndOfFrame) Step(c);
			var due = toDestroy.ToArray();
			toDestroy.Clear();
			foreach (var d in due) DestroyNow(d);
			Input.EndFrame();
		}

		// ---- coroutines and Invoke ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, root = routine };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}
		static bool Ready(Coroutine c)
		{
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); return false; }
			switch (c.wait)
			{
				case WaitForSeconds _: return Time.time + 1e-5f >= c.until;
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}
		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				var top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(c); return; }
				if (c.done) return;
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { Finish(c); return; }
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = y;
				c.frame = Time.frameCount;
				if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
				return;
			}
		}
		static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.ToArray()) if (c.owner == (object)owner && which(c)) Finish(c);
		}
		internal static void Invoke(MonoBehaviour b, string method, float time) =>
			invokes.Add(new Invocation { b = b, method = method, at = Time.time + time });

		// ---- destruction ----
		internal static void ScheduleDestroy(Object o) => toDestroy.Add(o);
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				var sub = Subtree(g.tr).Select(t => t.go).ToList();
				if (!g.isAsset)
				{
					foreach (var x in sub) foreach (var b in x.components.OfType<Behaviour>().ToArray()) Disable(b);
					foreach (var x in sub) foreach (var b in x.components.OfType<Behaviour>().ToArray())
						if (b.awoken) Call(b, "OnDestroy");
				}
				g.tr.par?.children.Remove(g.tr);
				g.tr.par = null;
				foreach (var x in sub) { all.RemoveAll(e => ReferenceEquals(e, x)); MarkDestroyed(x); foreach (var m in x.components.OfType<MonoBehaviour>()) Forget(m); }
			}
			else if (o is Component c)
			{
				// Destroying a Transform is ignored here without a message, where Unity logs an
				// error telling you to destroy the GameObject instead.
				if (c is Transform) return;
				if (c is Behaviour b && !c.go.isAsset)
				{
					Disable(b);
					if (b.awoken) Call(b, "OnDestroy");
				}
				c.go.components.Remove(c);
				c.destroyed = true;
				if (c is MonoBehaviour m) Forget(m);
			}
			else o.destroyed = true;
			version++;
		}
		static void Forget(MonoBehaviour m) { StopCoroutines(m, _ => true); invokes.RemoveAll(i => i.b == (object)m); }

		// ---- lookup ----
		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (var g in all.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- scenes ----
		internal static bool QueueLoad(string name, LoadSceneMode mode, AsyncOperation op)
		{
			if (!builders.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered by the host");
				return false;
			}
			loads.Add(new LoadRequest { name = name, mode = mode, op = op });
			return true;
		}
		static void ProcessLoads()
		{
			foreach (var r in loads.ToArray()) { loads.Remove(r); Load(r); }
		}
		static void Load(LoadRequest r)
		{
			if (r.mode == LoadSceneMode.Single)
			{
				foreach (var s in scenes.ToArray()) Unload(s);
				Time.levelLoadTime = Time.time;
			}
			var sd = new SceneData { handle = ++sceneHandles, name = r.name };
			scenes.Add(sd);
			if (r.mode == LoadSceneMode.Single || active == null) active = sd;
			buildScene = sd;
			try { builders[r.name](); }
			catch (Exception e) { Debug.LogException(e); }
			finally { buildScene = null; }
			foreach (var g in all.ToArray()) if (g.tr.par is null) Refresh(g);
			if (r.op != null) r.op.done = true;
			SceneManager.RaiseLoaded(new Scene(sd), r.mode);
			// The index passed to OnLevelWasLoaded is the scene's place in the host's registration
			// order, not a build-settings index as in Unity.
			int index = buildOrder.IndexOf(r.name);
			foreach (var b in LiveBehaviours().ToArray()) if (b.onEnabled && !b.destroyed) Call(b, "OnLevelWasLoaded", index);
		}
		internal static void Unload(SceneData s)
		{
			foreach (var g in all.ToArray()) if (g.sceneData == s && g.tr.par is null) DestroyNow(g);
			scenes.Remove(s); s.loaded = false;
			if (active == s) active = scenes.FirstOrDefault();
		}

		internal static void Quit()
		{
			// Quitting here only sets the flag and sends OnApplicationQuit at once to live
			// behaviours. The game keeps running and frames go on, unlike a Unity player, which
			// shuts down.
			Application.quitRequested = true;
			foreach (var b in LiveBehaviours().ToArray()) if (!b.destroyed) Call(b, "OnApplicationQuit");
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = GO(original);
			if (src == null)
			{
				var copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CloneTree(src, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component oc && !(oc is Transform)) CopyFields(oc, pair.Value, map);
			root.name = src.name + "(Clone)";
			var sd = CurrentScene();
			foreach (var t in Subtree(root.tr)) { t.go.sceneData = sd; all.Add(t.go); }
			if (pos.HasValue) root.tr.position = pos.Value;
			if (rot.HasValue) root.tr.rotation = rot.Value;
			version++;
			Refresh(root);
			return (Object)map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(true) { name = src.name, tag = src.tag, layer = src.layer, isStatic = src.isStatic, active = src.active };
			map[src] = g;
			foreach (var c in src.components)
			{
				if (c.destroyed) continue;
				var n = (Component)New(c.GetType());
				if (n is Behaviour nb) nb.disabled = ((Behaviour)c).disabled;
				if (n is Transform nt) { nt.lp = src.tr.lp; nt.lr = src.tr.lr; nt.ls = src.tr.ls; g.tr = nt; }
				if (n is RectTransform nr) nr.sizeDelta = ((RectTransform)c).sizeDelta;
				n.go = g; g.components.Add(n); map[c] = n;
			}
			foreach (var ch in src.tr.children)
			{
				var cg = CloneTree(ch.go, map);
				cg.tr.par = g.tr; g.tr.children.Add(cg.tr);
			}
			return g;
		}
		internal static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		static readonly Assembly engineAsm = typeof(Object).Assembly;
		// Unity copies serialized fields (public or [SerializeField]); engine components copy their whole state.
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
		{
			// MonoBehaviour and its bases (the engine's own bookkeeping) and ValueType are not copied.
			for (var t = src.GetType(); t != typeof(ValueType) && !t.IsAssignableFrom(typeof(MonoBehaviour)); t = t.BaseType)
			{
				bool engine = t.Assembly == engineAsm;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine || Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
			}
		}
		// Public or [SerializeField], and not [NonSerialized] (JsonUtility's rule too).
		internal static bool Marked(FieldInfo f) => (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType()
			: t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		static bool Serialized(FieldInfo f) => !f.IsInitOnly && Marked(f) && SerializableType(f.FieldType);
		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == engineAsm) return true;
			if (ElementType(t) is Type et) return SerializableType(et);
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}
		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var r) ? r : o;
				case string _: return v;
				case Delegate d: return d.Target is Object dt && map.TryGetValue(dt, out var nt) ? Delegate.CreateDelegate(d.GetType(), nt, d.Method) : v;
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
					return na;
			}
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Assembly == engineAsm) || depth > 10) return v;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) l.Add(CopyValue(x, map, depth));
				return l;
			}
			if (t.Assembly == typeof(object).Assembly || t.Namespace?.StartsWith("System") == true)
			{
				try { if (t.IsGenericType && t.GetConstructor(new[] { t }) is ConstructorInfo cc) return cc.Invoke(new[] { v }); }
				catch (AmbiguousMatchException) { }
				return v;
			}
			var copy = New(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
