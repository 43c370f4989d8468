using UnityEngine;
using QuavaRa.LevelCreator;

namespace QuavaRa
{
    /// <summary>
    /// Two "Death" triggers across the whole level: one above the top point and one below the
    /// bottom point, each active when the level data enables it. The points are level heights,
    /// turned into scene coordinates like the brushes.
    /// </summary>
    public class DeathZoneController : MonoBehaviour
    {
        [SerializeField]
        private FollowCamera _camera;

        [SerializeField]
        private BoxCollider2D _top;

        [SerializeField]
        private BoxCollider2D _bottom;

        [SerializeField]
        private float _thickness;

        private DeathZoneData _data;

        public void Prepare(DeathZoneData data)
        {
            _data = data;

            float width = _camera.LevelLength.x + _camera.Size.x;
            float centerX = _camera.LevelLength.x / 2 - _camera.Center.x;

            Place(_top, new Vector2(centerX, data.TopPoint - _camera.Center.y + _thickness / 2), width);
            Place(_bottom, new Vector2(centerX, data.BottomPoint - _camera.Center.y - _thickness / 2), width);

            Restart();
        }

        private void Place(BoxCollider2D zone, Vector2 position, float width)
        {
            zone.transform.position = position;
            zone.size = new Vector2(width, _thickness);
        }

        public void Restart()
        {
            _top.gameObject.SetActive(_data.TopEnabled);
            _bottom.gameObject.SetActive(_data.BottomEnabled);
        }
    }
}
