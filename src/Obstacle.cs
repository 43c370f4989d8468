using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// A "Death"-tagged trigger: the hero dies when he touches it. A fake one keeps its collider
    /// disabled, so it cannot be touched.
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D))]
    public class Obstacle : BasicEntity
    {
        private BoxCollider2D _collider2D;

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

        /// <summary>
        /// The hero's own death animation and sound carry the hit.
        /// </summary>
        public override void Interact()
        {
        }
    }
}
