// Part of the stand-in for Unity: the UI system (graphics, controls, mesh effects) and UnityEvents.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke() { foreach (var c in calls.ToArray()) c?.Invoke(); }
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c?.Invoke(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() => isActiveAndEnabled;
	}
}

namespace UnityEngine
{
	public class TextGenerator
	{
		public int fontSizeUsedForBestFit { get; internal set; }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		/// <summary>
		/// Empty here, so no mesh rebuild follows and no mesh effect's ModifyMesh is called; Unity
		/// rebuilds the mesh before drawing.
		/// </summary>
		public void SetVerticesDirty() { }
	}

	public class Image : Graphic
	{
		float fill = 1;
		public Sprite sprite { get; set; }
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMaxSize { get; set; } = 40;
		// Nothing is laid out, so best fit keeps the largest size allowed.
		public TextGenerator cachedTextGenerator => new TextGenerator { fontSizeUsedForBestFit = resizeTextMaxSize };
	}

	public class Button : UIBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}

	public class Toggle : UIBehaviour
	{
		public class ToggleEvent : UnityEvent<bool> { }
		bool on;
		public ToggleEvent onValueChanged { get; } = new ToggleEvent();
		public bool isOn
		{
			get => on;
			set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
		}
	}

	public class Slider : UIBehaviour
	{
		public class SliderEvent : UnityEvent<float> { }
		float v;
		public SliderEvent onValueChanged { get; } = new SliderEvent();
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1;
		public float value
		{
			get => v;
			set { float c = Mathf.Clamp(value, minValue, maxValue); if (c == v) return; v = c; onValueChanged.Invoke(c); }
		}
	}

	public class Dropdown : UIBehaviour
	{
		public class OptionData
		{
			/// <summary>
			/// Always null here; Unity's option text holds the label and can be set.
			/// </summary>
			public string text { get; }
		}
		public List<OptionData> options { get; } = new List<OptionData>();
		/// <summary>
		/// Always 0 and read-only here; in Unity it is the selected index and setting it changes
		/// the selection.
		/// </summary>
		public int value { get; }
	}

	public class VertexHelper
	{
		readonly List<UIVertex> stream = new List<UIVertex>();
		public void Clear() => stream.Clear();
		public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(this.stream); }
		public void AddUIVertexTriangleStream(List<UIVertex> verts) => stream.AddRange(verts);
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public Graphic graphic => GetComponent<Graphic>();
		public abstract void ModifyMesh(VertexHelper vh);
	}
}
