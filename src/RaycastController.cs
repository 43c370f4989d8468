/*
 * Base for bodies that detect collisions by raycasting from a BoxCollider2D. Awake caches the
 * collider size and spreads the configured number of rays evenly along the inset edges, and
 * subclasses refresh the corner origins before each cast. IsTangible switches a group of layers in
 * the collision mask on or off together with the collider.
 */
using UnityEngine;

namespace QuavaRa
{
    [RequireComponent (typeof(BoxCollider2D))]
    public class RaycastController: MonoBehaviour
    {
        protected struct RaycastOrigins
        {
            public Vector2 topLeft, topRight;
            public Vector2 bottomLeft, bottomRight;
        }

        protected BoxCollider2D _boxCollider;
        protected RaycastOrigins _raycastOrigins;

        [Header("Raycast options")]
        [SerializeField] protected float _skinWidth;

        [SerializeField] protected int _minHorizontalRayCount;
        [SerializeField] protected int _minVerticalRayCount;
        [SerializeField] protected int _horizontalRayCount;
        [SerializeField] protected int _verticalRayCount;

        [SerializeField] protected LayerMask _collisionMask;
        [SerializeField] protected LayerMask _excludeCollisionMask;

        protected float _horizontalRaySpacing;
        protected float _verticalRaySpacing;

        protected Vector2 _size;

        #region Properties
        public BoxCollider2D BoxCollider
        {
            get { return _boxCollider; }
        }

        public Vector2 Size
        {
            get { return _size; }
        }

        public Vector2 Extents
        {
            get { return _size / 2; }
        }

        public Vector2 Position
        {
            get { return this.transform.position; }
        }

        public bool IsTangible
        {
            get
            {
                // True while any of the excluded layers is present in the mask.
                return (_collisionMask.value & _excludeCollisionMask.value) > 0;
            }
            set
            {
                // With mask 0011 and exclusion 0100, setting false keeps 0011 and setting true
                // gives 0111; disabling the collider also stops trigger contacts.
                if (value) _collisionMask.value |= _excludeCollisionMask.value;
                else _collisionMask.value &= ~_excludeCollisionMask.value;

                _boxCollider.enabled = value;
            }
        }
        #endregion

        protected virtual void Awake()
        {
            _boxCollider = GetComponent<BoxCollider2D>();
            // Size and spacing are taken only here, so later changes to the collider's size are
            // not reflected in them.
            _size = _boxCollider.bounds.size;
            CalculateRaySpacing();
        }

        protected virtual void Start()
        {
           
        }

        protected void UpdateRaycastOrigins()
        {
            Bounds bounds = _boxCollider.bounds;
            // Shrinking by twice the skin moves each edge inward by one skin width, so rays start
            // just inside the collider.
            bounds.Expand(_skinWidth * -2);

            _raycastOrigins.bottomLeft = new Vector2(bounds.min.x, bounds.min.y);
            _raycastOrigins.bottomRight = new Vector2(bounds.max.x, bounds.min.y);
            _raycastOrigins.topLeft = new Vector2(bounds.min.x, bounds.max.y);
            _raycastOrigins.topRight = new Vector2(bounds.max.x, bounds.max.y);
        }

        private void CalculateRaySpacing()
        {
            Bounds bounds = _boxCollider.bounds;
            bounds.Expand(_skinWidth * -2);

            _horizontalRayCount = Mathf.Clamp(_horizontalRayCount, _minHorizontalRayCount, int.MaxValue);
            _verticalRayCount = Mathf.Clamp(_verticalRayCount, _minVerticalRayCount, int.MaxValue);

            // Rays run from edge to edge, so n rays leave n-1 gaps: an inset height of 0.97 with 4
            // rays gives a spacing of about 0.323.
            _horizontalRaySpacing = bounds.size.y / (_horizontalRayCount - 1);
            _verticalRaySpacing = bounds.size.x / (_verticalRayCount - 1);
        }
    }
}
