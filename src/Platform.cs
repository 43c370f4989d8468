using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// A solid platform whose collider takes its sprite's size. A fake one keeps its collider
    /// disabled, so the hero falls through it.
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D))]
    [RequireComponent(typeof(SpriteRenderer))]
    public class Platform : BasicEntity
    {
        private BoxCollider2D _collider2D;

        public Sprite Sprite
        {
            get { return SpriteRenderer.sprite; }
            set
            {
                SpriteRenderer.sprite = value;
                _collider2D.size = value.bounds.size;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            _collider2D = GetComponent<BoxCollider2D>();
        }

        protected override void Start()
        {
            base.Start();

            _collider2D.enabled = !_isFake;
        }

        public override void Restart()
        {
        }

        public override void Interact()
        {
        }
    }
}
