// Part of the stand-in for Unity: animation (animator parameters and states, legacy animation, curves).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		readonly Dictionary<string, string> transitions = new Dictionary<string, string>();
		string state = "";
		float stateTime;
		public float speed { get; set; } = 1;
		public bool applyRootMotion { get; set; }
		string motionParameter;
		float motionSpeed;
		public Vector3 deltaPosition { get; private set; }

		// Not Unity's: stands for the controller asset. Setting that parameter true (or non-zero) enters stateName;
		// setting it false (or zero) while in stateName goes back to the entry state "".
		public void AddTransition(string boolParameter, string stateName) => transitions[boolParameter] = stateName;
		// Not Unity's: stands for the clips' root motion. Each second they carry the body metresPerSecond forward per
		// unit of that float parameter (times speed); deltaPosition holds the last frame's motion.
		public void SetRootMotion(string floatParameter, float metresPerSecond) { motionParameter = floatParameter; motionSpeed = metresPerSecond; }

		public void Play(string stateName) { state = stateName; stateTime = 0; }

		void Set(string name, object value, bool on)
		{
			values[name] = value;
			if (transitions.TryGetValue(name, out var s) && (on ? s != state : s == state)) Play(on ? s : "");
		}
		public void SetBool(string name, bool value) => Set(name, value, value);
		public void SetFloat(string name, float value) => Set(name, value, value != 0);
		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			float v = values.TryGetValue(name, out var o) ? (float)o : 0;
			SetFloat(name, dampTime > 0 ? v + (value - v) * Mathf.Clamp01(deltaTime / dampTime) : value);
		}
		public void SetTrigger(string name) => Set(name, true, true);
		public void ResetTrigger(string name) => values[name] = false;

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state, stateTime);

		// Each state plays a clip of one second; scripts on the object get OnAnimatorMove as in Unity. With none to take it,
		// root motion that is on moves the object itself, through its CharacterController when it has one.
		void Update()
		{
			stateTime += Time.deltaTime * speed;
			deltaPosition = motionParameter != null && values.TryGetValue(motionParameter, out var f) && f is float v ? transform.forward * (v * motionSpeed * speed * Time.deltaTime) : Vector3.zero;
			var scripts = GetComponents<MonoBehaviour>().Where(m => Engine.Find(m.GetType(), "OnAnimatorMove", 0) != null).ToArray();
			foreach (var m in scripts.Where(m => m.isActiveAndEnabled)) Engine.Call(m, "OnAnimatorMove");
			if (scripts.Length > 0 || !applyRootMotion) return;
			var cc = GetComponent<CharacterController>();
			if (cc != null && cc.enabled) cc.Move(deltaPosition);
			else transform.position += deltaPosition;
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string name;
		internal AnimatorStateInfo(string name, float time) { this.name = name; normalizedTime = time; }
		public bool IsName(string name) => this.name == name;
		public float normalizedTime { get; }
	}

	public class Animation : Behaviour
	{
		public bool Play(string animation) => true;
	}

	public class AnimationClip : Object { }

	public struct Keyframe
	{
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
		internal float time, value;
	}

	public class AnimationCurve
	{
		readonly Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }

		// Linear between keys, held flat before the first and after the last.
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
				}
			return keys[keys.Length - 1].value;
		}
	}
}
