using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    /// <summary>
    /// Graphic that clears its mesh and so renders nothing.
    /// </summary>
    public class EmptyGraphic : Graphic
    {
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Clearing every frame leaves no vertices, so the graphic draws nothing but can still
            // take raycasts.
            vh.Clear();
        }
    }
}
