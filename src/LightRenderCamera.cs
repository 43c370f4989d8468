/*
 * Renders a camera's view into a runtime render texture and shows it on a LightRenderQuad sized to
 * that view. Awake scales the quad to the orthographic view and, unless the selected character is
 * Fishman, builds the texture from the inspector settings and gives it to both camera and quad.
 * OnDestroy undoes this in reverse: detach the camera, free the texture, clear the quad's texture.
 */
using UnityEngine;

namespace QuavaRa
{
    public class LightRenderCamera : MonoBehaviour
    {
        /// <summary>
        /// Each value is the depth-buffer bit count passed straight to the RenderTexture
        /// constructor.
        /// </summary>
        public enum RenderTextureDepth
        {
            None    = 0,
            _16Bit  = 16,  
            _24Bit  = 24
        }

        public enum PRRenderTextureFormat
        {
            ARGB32      = 0, 
            ARGBHalf    = 2, 
            RGB565      = 4, 
            ARGB4444    = 5, 
            ARGB1555    = 6, 
            Default     = 7, 
            ARGB2101010 = 8, 
            DefaultHDR  = 9, 
            ARGBFloat   = 11, 
        }

        [SerializeField]
        private RenderTextureDepth _rtTextureDepth;

        [SerializeField] [Tooltip("This must be set before the component is enabled to take effect")]
        private FilterMode _rtFilterMode;

        [SerializeField] [Range(0, 16)]
        private int _anisoLevel;

        [SerializeField] [Header("Render Quad")]
        private LightRenderQuad _renderQuad;

        [SerializeField] [Header("Render Texture Setup")]
        private RenderTextureFormat _rtFormat = RenderTextureFormat.Default;

        private Camera _lightCamera;
        private RenderTexture _renderTexture;


        private void Awake()
        {
            _lightCamera = GetComponent<Camera>();

            // Orthographic size is half the view height in world units: size 5 at aspect 16:9
            // gives a quad 17.78 wide and 10 high.
            float height = _lightCamera.orthographicSize * 2;
            _renderQuad.Prepare(new Vector2(height * _lightCamera.aspect, height));

            if(GameManager.Instance.PlayerData.SelectedCharacter != Character.Fishman)
                CreateRenderTexture();
        }

        private void Start()
        {
            transform.localPosition = Vector3.zero;
        }

        private void OnDestroy()
        {
            // The camera is detached before the texture is released so it no longer renders into
            // it.
            if (_lightCamera != null)
                _lightCamera.targetTexture = null;

            if (_renderTexture != null)
            {
                _renderTexture.Release();
                DestroyImmediate(_renderTexture);
            }

            if (_renderQuad != null && _renderQuad.LightTexture != null)
                _renderQuad.LightTexture = null;
        }

        private void CreateRenderTexture()
        {
            if (_lightCamera == null)
                return;

            // After DestroyImmediate, Unity's overloaded null check treats the destroyed texture
            // as null, so the block below still builds a replacement.
            if (_renderTexture != null)
            {
                _lightCamera.targetTexture = null;
                _renderTexture.Release();
                DestroyImmediate(_renderTexture);
            }

            if (_renderTexture == null)
            {
                RenderTextureFormat format = _rtFormat;
                // An unsupported format falls back to Default and logs a warning instead of
                // failing.
                if (!SystemInfo.SupportsRenderTextureFormat(format))
                {
                    Debug.LogWarning("Invalid texture format for this system. Defaulting to RenderTextureFormat.Default");
                    format = RenderTextureFormat.Default;
                }

                // The texture matches the camera's pixel size, so its image maps one to one onto
                // the view.
                int width   = _lightCamera.pixelWidth;
                int height  = _lightCamera.pixelHeight;

                _renderTexture              = new RenderTexture(width, height, (int)_rtTextureDepth, format);
                _renderTexture.name         = "Light RT";

                _renderTexture.Create();

                _renderTexture.filterMode   = _rtFilterMode;
                _renderTexture.anisoLevel   = _anisoLevel;

                _lightCamera.targetTexture  = _renderTexture;

                _renderQuad.LightTexture = _renderTexture;
            }
        }
    }
}
