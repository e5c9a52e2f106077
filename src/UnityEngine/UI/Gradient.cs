/*
 * UI mesh effect that tints each vertex from bottomColor to topColor by its height. ModifyMesh
 * reads the triangle stream and passes it to ModifyVertices, which finds the lowest and highest y
 * values. Each vertex colour is then multiplied by a lerp between the two colours, so existing
 * colours are tinted rather than replaced. The rebuilt stream is written back to the VertexHelper.
 */
using System.Collections.Generic;
 

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/Gradient")]
    public class Gradient : BaseMeshEffect
    {
        [SerializeField]
        private Color topColor = Color.white;
        [SerializeField]
        private Color bottomColor = Color.black;

        /// <summary>
        /// Scales bottomY inside the lerp factor; at 1 the gradient runs exactly from the lowest
        /// vertex to the highest.
        /// </summary>
        [SerializeField]
        private float Center = 1;

        public override void ModifyMesh(VertexHelper vertexHelper)
        {
            if (!IsActive())
                return;

            List<UIVertex> vertexList = new List<UIVertex>();
            vertexHelper.GetUIVertexStream(vertexList);

            ModifyVertices(vertexList);

            // Cleared before re-adding, because GetUIVertexStream expands the mesh into three
            // vertices per triangle and the old geometry would otherwise remain.
            vertexHelper.Clear();
            vertexHelper.AddUIVertexTriangleStream(vertexList);
        }

        public void ModifyVertices(List<UIVertex> vertexList)
        {
            if (!IsActive() || vertexList.Count == 0)
                return;

            int count = vertexList.Count;
            float bottomY = vertexList[0].position.y;
            float topY = vertexList[0].position.y;

            // The first vertex seeds both bounds, so a single else-if is enough to widen them.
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
                UIVertex uiVertex = vertexList[i];
                // Example with bottom -50, top 50 and height 100: a vertex at y=0 gets t=0.5 when
                // Center is 1, and t=(0+25)/100=0.25 when Center is 0.5. Color.Lerp clamps t to
                // the range 0 to 1.
                uiVertex.color *= Color.Lerp(bottomColor, topColor, (uiVertex.position.y - bottomY * Center) / uiElementHeight);
                vertexList[i] = uiVertex;
            }
        }
    }
}
