/*
 * Shared base for hero and level objects: it exposes position, flips, z-rotation and active state
 * as properties over the transform and the first SpriteRenderer found, and leaves Restart and
 * Interact to each subclass.
 */
using UnityEngine;
using QuavaRa.LevelCreator;

namespace QuavaRa
{
    /// <summary>
    /// Base of the hero and the level objects: placement, flips, rotation and the fake flag a
    /// level brush gives it.
    /// </summary>
    public abstract class BasicEntity : MonoBehaviour
    {
        protected bool _isFake;
        private SpriteRenderer _spriteRenderer;

        public bool Active
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        public Vector2 Position
        {
            get { return transform.position; }
            // Only x and y change; the current z is kept, so draw depth set elsewhere survives
            // moves.
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public Flipped Flipped
        {
            get { return new Flipped(SpriteRenderer.flipX, SpriteRenderer.flipY); }
            set
            {
                SpriteRenderer.flipX = value.x;
                SpriteRenderer.flipY = value.y;
            }
        }

        public bool IsFake
        {
            get { return _isFake; }
            set { _isFake = value; }
        }

        public float RotationZ
        {
            get { return transform.eulerAngles.z; }
            // Replaces the whole rotation with a turn about z, dropping any x or y tilt.
            set { transform.rotation = Quaternion.Euler(0, 0, value); }
        }

        protected SpriteRenderer SpriteRenderer
        {
            get
            {
                // Looked up once and cached; inactive children are searched too, so a hidden
                // sprite still counts.
                if (_spriteRenderer == null)
                    _spriteRenderer = GetComponentInChildren<SpriteRenderer>(true);
                return _spriteRenderer;
            }
        }

        public abstract void Restart();

        public abstract void Interact();

        /// <summary>
        /// Empty virtual hooks let subclasses override these Unity messages.
        /// </summary>
        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
