/*
 * Recolors a UI text mesh so that each character gets its top color on its upper vertices and its
 * bottom color on its lower ones, giving a vertical gradient that Offset shifts toward one color.
 */
namespace UnityEngine.UI
{
    /// <summary>
    /// テキストに上下グラデーションをかけるエフェクト
    /// </summary>
    [AddComponentMenu("UI/Effects/Custom/TextGradiention", 14)]
    public class TextGradiention : BaseMeshEffect
    {
        [SerializeField]
        [Range(-1.5f, 1.5f)]
        public float Offset;

        [SerializeField]
        private Color32 TopColor = Color.white;

        [SerializeField]
        private Color32 BottomColor = Color.black;

        protected TextGradiention()
        {
        }

        public void SetTopColor(Color setColor)
        {
            TopColor = setColor;
        }

        public Color GetTopColor()
        {
            return TopColor;
        }

        public void SetBottomColor(Color setColor)
        {
            BottomColor = setColor;
        }

        public Color GetBottomColor()
        {
            return BottomColor;
        }

        /// <summary>
        /// cornerIndex counts 0 to 3 for each character. Vertices 0 and 1 of every group of four
        /// get factor 1 (TopColor), and vertices 2 and 3 get factor 0 (BottomColor). This relies on
        /// the mesh holding four vertices per character in that order.
        /// </summary>
        private void ModifyVertices(VertexHelper vh)
        {
            UIVertex vertex = new UIVertex();
            float lerpRate = 0f;
            int cornerIndex = 0;

            for (int i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref vertex, i);

                // 1文字4頂点のうち、上側の2頂点を上の色にする
                if (cornerIndex == 0 || cornerIndex == 1)
                {
                    lerpRate = 1f;
                }
                else
                {
                    lerpRate = 0f;
                }

                cornerIndex++;
                if (cornerIndex >= 4)
                {
                    cornerIndex = 0;
                }

                // Color32.Lerp clamps its factor to the 0 to 1 range. So Offset 0.5 keeps the top
                // color and makes the bottom halfway between the two, and Offset -1 turns every
                // vertex BottomColor.
                vertex.color = Color32.Lerp(BottomColor, TopColor, lerpRate + Offset);
                vh.SetUIVertex(vertex, i);
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            // A disabled component leaves the mesh colors as the text produced them.
            if (!IsActive())
            {
                return;
            }

            ModifyVertices(vh);
        }
    }
}
