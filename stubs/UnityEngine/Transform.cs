// Part of the stand-in for Unity: Transform and RectTransform with a real hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform par;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get => par; set => SetParent(value); }
		public Transform root { get { var t = this; while (!(t.par is null)) t = t.par; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		// As Unity's: by index over the current children, so a child moved away mid-loop shifts the rest.
		public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }
		/// <summary>
		/// A root always gives 0 here and SetSiblingIndex skips it; Unity also orders root objects
		/// within their scene.
		/// </summary>
		public int GetSiblingIndex() => par is null ? 0 : par.children.IndexOf(this);
		public void SetSiblingIndex(int index)
		{
			if (par is null) return;
			par.children.Remove(this);
			par.children.Insert(Math.Max(0, Math.Min(index, par.children.Count)), this);
		}

		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
				if ((t = t.children.Find(c => c.name == part)) is null) return null;
			return t;
		}

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, par)) return;
			Vector3 wp = position, wsc = lossyScale; Quaternion wr = rotation;
			par?.children.Remove(this);
			par = p;
			if (!(p is null)) { p.children.Add(this); if (p.go.isAsset) Engine.MakeAsset(go); else Engine.MoveToScene(go, p.go.sceneData); }
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				if (!(p is null)) { var s = p.lossyScale; ls = new Vector3(Div(wsc.x, s.x), Div(wsc.y, s.y), Div(wsc.z, s.z)); }
				else ls = wsc;
			}
			Engine.Refresh(go);
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		// replaces this Transform by a RectTransform (AddComponent<RectTransform>)
		internal void ReplaceWith(Transform t)
		{
			t.lp = lp; t.lr = lr; t.ls = ls; t.par = par;
			if (!(par is null)) par.children[par.children.IndexOf(this)] = t;
			foreach (var c in children) { c.par = t; t.children.Add(c); }
			children.Clear(); par = null; destroyed = true;
		}

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value.Normalized(); }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 position
		{
			get => par is null ? lp : par.TransformPoint(lp);
			set => lp = par is null ? value : par.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => par is null ? lr : par.rotation * lr;
			set => lr = (par is null ? value : Quaternion.Inverse(par.rotation) * value).Normalized();
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
		public Vector3 lossyScale => par is null ? ls : Vector3.Scale(par.lossyScale, ls);
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

		public Vector3 TransformPoint(Vector3 p)
		{
			var v = lp + lr * Vector3.Scale(ls, p);
			return par is null ? v : par.TransformPoint(v);
		}
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = Quaternion.Inverse(lr) * ((par is null ? p : par.InverseTransformPoint(p)) - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

		public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self)
		{
			var q = Quaternion.Euler(x, y, z);
			if (relativeTo == Space.Self) localRotation = lr * q;
			else rotation = q * rotation;
		}
		public void LookAt(Vector3 worldPosition)
		{
			var d = worldPosition - position;
			if (d.sqrMagnitude > 1E-10f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}
	}

	public sealed class RectTransform : Transform
	{
		/// <summary>
		/// Just the local x and y here, ignoring anchors and pivot, which Unity's anchoredPosition
		/// is measured from.
		/// </summary>
		public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
	}
}
