/*
 * Moves a character with raycasts against its box collider instead of the physics engine. Prepare
 * derives gravity and jump speed from jump height and time to apex, and picks an input handler by
 * control type. Each Move lets that handler act, applies constant forward speed and gravity, clips
 * the step against the collision mask and reports wall hits. Gravity can be inverted, and a
 * three-step blink driven from outside carries the body through a surface to its far side.
 */
using UnityEngine;

namespace QuavaRa
{
    public class Controller2D : RaycastController
    {
        [Header("Parameters")]
        [SerializeField] private float _moveSpeed;
        [SerializeField] private float _jumpHeight;
        [SerializeField] private float _timeToJumpApex;

        private Vector3 _velocity;
        private float _gravity;
        private float _jumpVelocity;
        private float _cachedGravity;
        private float _blinkOffset;

        private ControlType _type;
        public IInputController _inputController;

        private CollisionInfo _collisions;

        public System.Action OnColliderHit2D;
        public System.Action OnFlipChanged;
        public System.Action OnBlinking;
        public System.Action OnDoubleJump;
        
        #region Properties
        public float MoveSpeed
        {
            get { return _moveSpeed; }
            set { _moveSpeed = value; }
        }

        public float JumpHeight
        {
            get { return _jumpHeight; }
            set { _jumpHeight = value; }
        }

        public float TimeToJumpApex
        {
            get { return _timeToJumpApex; }
            set { _timeToJumpApex = value; }
        }

        public float Gravity
        {
            get { return _gravity; }
            set { _gravity = value; }
        }

        public ControlType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public CollisionInfo Collisions
        {
            get { return _collisions; }
        }

        /// <summary>
        /// With gravity inverted the body rests against a ceiling, so ceiling contact also counts
        /// as grounded.
        /// </summary>
        public bool IsGrounded
        {
            get
            {
                return _collisions.below || _collisions.above;
            }
        }
        #endregion

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
        }

        public void Restart()
        {
            _velocity = Vector3.zero;
            // Recomputing gravity undoes any inversion by ChangeGravity or zeroing through the
            // Gravity setter; the jump velocity from Prepare is kept.
            _gravity = -(2 * _jumpHeight) / Mathf.Pow(_timeToJumpApex, 2);
            IsTangible = true;
        }

        public void Prepare()
        {
            // From h = g·t²/2 and v = g·t: jump height 2 and time to apex 0.5 give gravity
            // -(2·2)/0.25 = -16 and jump velocity |-16·0.5| = 8, peaking 2 units up after 0.5 s.
            _gravity = -(2 * _jumpHeight) / Mathf.Pow(_timeToJumpApex, 2);
            _jumpVelocity = Mathf.Abs(_gravity * _timeToJumpApex);
            
            // Prepare must run before the first Move, which calls the handler chosen here; a type
            // outside these four cases leaves the previous handler in place.
            switch (_type)
            {
                case ControlType.Jump:
                    _inputController = new JumpController();
                    break;
                case ControlType.Gravity:
                    _inputController = new GravityController();
                    break;
                case ControlType.Blink:
                    _inputController = new BlinkController();
                    break;
                case ControlType.DoubleJump:
                    _inputController = new DoubleJumpController();
                    break;
            }
        }

        public void Move()
        {
            // Cleared before input is read, so a jump set by the handler survives and gravity does
            // not build up while resting on a surface.
            if (_collisions.below || _collisions.above)
            {
                _velocity.y = 0;
            }

            _inputController.Update(this);
            
            _velocity.x = _moveSpeed;            
            _velocity.y += _gravity * Time.deltaTime;
            Translate(_velocity * Time.deltaTime);

            if (_collisions.left || _collisions.right)
            {
                if (OnColliderHit2D != null)
                {
                    OnColliderHit2D();
                }
            }
        }

        public void Jump()
        {
            _velocity.y = _jumpVelocity;
        }


        public void DoubleJump()
        {
            _velocity.y = _jumpVelocity;

            if (OnDoubleJump != null)
            {
                OnDoubleJump();
            }
        }


        public void ChangeGravity()
        {
            // Only the sign flips; the current vertical speed is kept and the new gravity turns it
            // around over the following frames.
            _gravity *= -1;
            Flip();
        }

        public void Blink()
        {
            if (OnBlinking != null)
            {
                OnBlinking();
            }
        }

        public void BlinkAnimationStarted()
        {
            // Stops vertical acceleration and stores inverted gravity for afterwards; for a body 1
            // unit tall the offset is 1.5, covered in two halves.
            _blinkOffset = _size.y * 1.5f;
            _cachedGravity = _gravity * -1;
            _gravity = 0;
        }

        public void BlinkAnimationHalfPassed()
        {
            IsTangible = false;
            // With normal gravity -16 the cached value is +16, so the body moves down 0.75 into
            // the surface below, collisions off.
            this.transform.position -= (Mathf.Sign(_cachedGravity) == -1 ? Vector3.down : Vector3.up) * _blinkOffset/2;
            Flip();
        }

        public void BlinkAnimationFinished()
        {
            // The second half finishes the move past the surface; the inverted gravity then holds
            // the body against its other side.
            this.transform.position -= (Mathf.Sign(_cachedGravity) == -1 ? Vector3.down : Vector3.up) * _blinkOffset/2;
            _gravity = _cachedGravity;
            IsTangible = true;
        }

        private void Translate(Vector3 velocity)
        {
            _collisions.Reset();
            UpdateRaycastOrigins();

            // Horizontal is resolved first because the vertical rays are shifted by the already
            // clipped velocity.x.
            if (velocity.x != 0)
            {
                HorizontalCollisions(ref velocity);
            }
            if (velocity.y != 0)
            {
                VerticalCollisions(ref velocity);
            }
            
            transform.Translate(velocity);
        }

        private void Flip()
        {
            if (OnFlipChanged != null)
            {
                OnFlipChanged();
            }
        }

        private void HorizontalCollisions(ref Vector3 velocity)
        {
            float directionX = Mathf.Sign(velocity.x);
            // Rays reach the step plus the skin; a hit cuts the step to stop a skin short of the
            // wall and shortens later rays, so only a nearer hit cuts further. Step 0.1, skin
            // 0.015, hit at 0.05 gives 0.035.
            float rayLength = Mathf.Abs(velocity.x) + _skinWidth;

            for (int i = 0; i < _horizontalRayCount; i++)
            {
                Vector2 rayOrigin = (directionX == -1) ? _raycastOrigins.bottomLeft : _raycastOrigins.bottomRight;
                rayOrigin += Vector2.up * (_horizontalRaySpacing * i);
                RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.right * directionX, rayLength, _collisionMask);

                if (hit)
                {
                    velocity.x = (hit.distance - _skinWidth) * directionX;
                    rayLength = hit.distance;
                    _collisions.left = directionX == -1;
                    _collisions.right = directionX == 1;
                }
            }
        }

        private void VerticalCollisions(ref Vector3 velocity)
        {
            float directionY = Mathf.Sign(velocity.y);
            float rayLength = Mathf.Abs(velocity.y) + _skinWidth;

            for (int i = 0; i < _verticalRayCount; i++)
            {
                // Rays start from the bottom edge when falling and the top edge when rising,
                // shifted by this frame's horizontal step.
                Vector2 rayOrigin = (directionY == -1) ? _raycastOrigins.bottomLeft : _raycastOrigins.topLeft;
                rayOrigin += Vector2.right * (_verticalRaySpacing * i + velocity.x);
                RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up * directionY, rayLength, _collisionMask);

                if (hit)
                {
                    velocity.y = (hit.distance - _skinWidth) * directionY;
                    rayLength = hit.distance;
                    _collisions.below = directionY == -1;
                    _collisions.above = directionY == 1;
                }
            }
        }

        
        public struct CollisionInfo
        {
            public bool above, below;
            public bool left, right;

            public void Reset()
            {
                above = below = false;
                left = right = false;
            }
        }
    }
}
