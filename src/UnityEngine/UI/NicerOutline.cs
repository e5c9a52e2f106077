/*
 * UI mesh effect that draws an outline from eight offset, recoloured copies of a graphic's
 * vertices: four at the diagonals of effectDistance and four along its axes. The property setters
 * mark the vertices dirty so the mesh is rebuilt. ModifyMesh takes the vertex stream, runs
 * ModifyVertices on it and writes the triangles back.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Effects/Nicer Outline")]
	public class NicerOutline : BaseMeshEffect 
	{
		[SerializeField]
		private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		
		[SerializeField]
		private Vector2 m_EffectDistance = new Vector2(1f, -1f);
		
		[SerializeField]
		private bool m_UseGraphicAlpha = true;
		
		public Color effectColor {
			
			get {
				return m_EffectColor;
			}
			
			set	{
				m_EffectColor = value;
				
				if (graphic != null)
					graphic.SetVerticesDirty();
			}
		}
		
		public Vector2 effectDistance {
			
			get {
				return m_EffectDistance;
			}
			
			set {
				// Each component is clamped to the range -600 to 600, and an unchanged value skips
				// the dirty mark.
				if (value.x > 600)
					value.x = 600;
				
				if (value.x < -600)
					value.x = -600;
				
				if (value.y > 600)
					value.y = 600;
				
				if (value.y < -600)
					value.y = -600;
				
				if (m_EffectDistance == value)
					return;
				
				m_EffectDistance = value;
				
				if (graphic != null)
					graphic.SetVerticesDirty();
			}
		}
		
		public bool useGraphicAlpha {
			
			get {
				return m_UseGraphicAlpha;
			}
			
			set {
				m_UseGraphicAlpha = value;
				
				if (graphic != null)
					graphic.SetVerticesDirty();
			}
		}
		
		/// <summary>
		/// For each vertex in [start, end), appends an unchanged copy to the list, then turns the
		/// original in place into the shadow, shifted by (x, y) and given the effect colour. The
		/// shadows therefore come before the copies, so the copies draw on top.
		/// </summary>
		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			// Reserving double the current count up front saves repeated growth while Add runs.
			int count = verts.Count * 2;
			
			if (verts.Capacity < count)
				verts.Capacity = count;
			
			for (int i = start; i < end; ++i) {
				UIVertex vt = verts [i];
				
				verts.Add (vt);
				
				Vector3 v = vt.position;
				v.x += x;
				v.y += y;
				vt.position = v;
				
				Color32 newColor = color;
				
				if (m_UseGraphicAlpha)
					newColor.a = (byte)((newColor.a * verts [i].color.a) / 255);
				
				vt.color = newColor;
				verts [i] = vt;
			}
		}
		
		public override void ModifyMesh (VertexHelper vertexHelper)
		{
			if (!IsActive ())
				return;
			
			var output = new List<UIVertex> ();
			vertexHelper.GetUIVertexStream (output);
			
			ModifyVertices (output);
			
			vertexHelper.Clear ();
			vertexHelper.AddUIVertexTriangleStream (output);
		}
		
		public void ModifyVertices (List<UIVertex> verts)
		{
			if (!IsActive ())
				return;
			
			var text = this.GetComponent<Text> ();
			float scale = 1f;
			
			// With best-fit text, the offset scales with the font size actually used; a size of 19
			// with a maximum of 40 gives 19 / 39 ≈ 0.49.
			if (text && text.resizeTextForBestFit)
				scale = (float)text.cachedTextGenerator.fontSizeUsedForBestFit / (text.resizeTextMaxSize - 1);
			
			float x = effectDistance.x * scale, y = effectDistance.y * scale;
			
			// Each pass shadows the block of copies added by the pass before it, and the range
			// then moves to the new tail. The list ends with nine blocks of the original size:
			// eight shadows, then the original.
			int start = 0;
			int end = verts.Count;
			
			ApplyShadow (verts, effectColor, start, verts.Count, x, y);
			start = end;
			end = verts.Count;
			
			ApplyShadow (verts, effectColor, start, verts.Count, x, -y);
			start = end;
			end = verts.Count;
			
			ApplyShadow (verts, effectColor, start, verts.Count, -x, y);
			start = end;
			end = verts.Count;
			
			ApplyShadow (verts, effectColor, start, verts.Count, -x, -y);
			start = end;
			end = verts.Count;
			
			ApplyShadow (verts, effectColor, start, verts.Count, x, 0);
			start = end;
			end = verts.Count;
			
			ApplyShadow (verts, effectColor, start, verts.Count, -x, 0);
			start = end;
			end = verts.Count;
			
			ApplyShadow (verts, effectColor, start, verts.Count, 0, y);
			start = end;
			end = verts.Count;
			
			ApplyShadow (verts, effectColor, start, verts.Count, 0, -y);
		}
	}
}
