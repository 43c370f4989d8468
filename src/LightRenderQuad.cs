/*
 * Quad that displays the light texture: Prepare scales it, sets its sorting layer and order, and
 * takes the renderer's material, through which LightTexture reads and writes the texture under the
 * _mainTexId property name.
 */
using UnityEngine;

namespace QuavaRa
{
    public class LightRenderQuad : MonoBehaviour
    {
        [SerializeField]
        private string _mainTexId;

        [SerializeField]
        private string _sortingLayerName;

        [SerializeField]
        private int _orderInLayer;

        private Material _material;

        /// <summary>
        /// Prepare must run first; until then _material is null and both accessors throw.
        /// </summary>
        public Texture LightTexture
        {
            get { return _material.GetTexture(_mainTexId); }
            set { _material.SetTexture(_mainTexId, value); }
        }

        public void Prepare(Vector2 scale)
        {
            transform.localScale = scale;

            Renderer renderer = GetComponent<Renderer>();
            renderer.sortingLayerName = _sortingLayerName;
            renderer.sortingOrder = _orderInLayer;

            _material = renderer.material;
        }

        /// <summary>
        /// The copy made in Prepare is not freed with the object, so it is destroyed here.
        /// </summary>
        private void OnDestroy()
        {
            if (_material != null)
                Destroy(_material);
        }
    }
}
