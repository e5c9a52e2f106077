/*
 * UI mesh effect that replaces the graphic's geometry with the triangles of an assigned sprite.
 * ModifyMesh clears the VertexHelper and builds one white vertex per triangle index. Positions are
 * scaled to 600 by 300 units, and every position is logged. ModifyVertices is a separate public
 * method that ModifyMesh does not call. It measures the list's height range, pushes every vertex
 * except indices 1 and 4 forward 300 units in z, and logs each one it moves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Effects/ZeroAlpha")]
	public class ZeroAlpha : BaseMeshEffect
	{
        [SerializeField]
        public Sprite sprite;
 
		/// <summary>
		/// Discards the existing geometry and rebuilds it from the sprite's triangles, scaled by 600
		/// in x and 300 in y. The sprite must be assigned.
		/// </summary>
		public override void ModifyMesh(VertexHelper vertexHelper)
		{
			if (!IsActive())
				return;

			var vertexList = new List<UIVertex>();

			vertexHelper.Clear();
			// sprite.triangles holds indices into sprite.vertices and sprite.uv, three per
			// triangle, so the list forms a triangle stream.
			foreach (ushort t in sprite.triangles)
            {
                Vector2 sv = sprite.vertices[t];
                vertexList.Add(new UIVertex()
                {
                    color = Color.white,
                    position = new Vector3(sv.x * 600, sv.y * 300,0),
                    uv0 = sprite.uv[t],
                    uv1 = sprite.uv[1]
                });
			}

            foreach (UIVertex v in vertexList)
                Debug.Log(v.position);
			vertexHelper.AddUIVertexTriangleStream(vertexList);
		}

		public void ModifyVertices(List<UIVertex> vertexList)
		{
			if (!IsActive())
				return;

			int count = vertexList.Count;
			// Expects at least one vertex, because index 0 is read before any count check.
			float bottomY = vertexList[0].position.y;
			float topY = vertexList[0].position.y;

			for (int i = 1; i < count; i++)
			{
				float y = vertexList[i].position.y;
				if (y > topY)
				{
					topY = y;
				}
				else if (y < bottomY)
				{
					bottomY = y;
				}
			}

			float uiElementHeight = topY - bottomY;

			for (int i = 0; i < count; i++)
			{
                switch (i)
                {
                    case 1:
                    case 4:
                        continue;
                }
				UIVertex uiVertex = vertexList[i];
                // Vector3.forward is (0,0,1), so each moved vertex gains 300 in z and keeps its x
                // and y.
                uiVertex.position += Vector3.forward * 300;
                vertexList[i] = uiVertex;
                Debug.Log(vertexList[i].position + " " + vertexList[i].color);
			}
		}
	}
}
