// Part of the stand-in for Unity: Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.tr;
		internal override string GetName() => go?.name;
		internal override void SetName(string n) => go.name = n;
		public bool CompareTag(string t) => go.CompareTag(t);
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public T[] GetComponentsInParent<T>() => go.GetComponentsInParent<T>();
	}

	public class Behaviour : Component
	{
		internal bool disabled; // not "enabled = true": components made without a constructor start enabled too
		internal bool awoken, onEnabled, started;
		public bool enabled
		{
			get => !disabled;
			set { if (disabled != value) return; disabled = !value; if (go != null) Engine.Refresh(go); }
		}
		public bool isActiveAndEnabled => !disabled && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine(string methodName) => Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName));
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.root == routine);
		/// <summary>
		/// If the name matches no method, the call is dropped without a message when it falls due,
		/// where Unity logs that the method couldn't be called.
		/// </summary>
		public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
	}
}
