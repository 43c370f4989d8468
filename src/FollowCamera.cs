/*
 * Keeps an orthographic camera tracking a Controller2D target through a dead-zone FocusArea. The
 * area moves only when the target's bounds push past its edges, and the camera sits at the area's
 * center plus an offset and a z depth. Prepare must run before Start, because Start places the
 * camera using the offset and depth that Prepare computes. LevelLength must be set before Prepare,
 * which reads it. LateUpdate moves the camera each frame while following is on. Shake turns
 * following off and jitters around the frozen position, and Restart glides back to the target and
 * turns following on again.
 */
using System.Collections;
using UnityEngine;

using QuavaRa.LevelCreator;

namespace QuavaRa
{
    public class FollowCamera : MonoBehaviour
    {
        #region Inspector
        [Header("Follow")]
        [SerializeField] private Controller2D _target;
        [SerializeField] private Vector2 _focusAreaSize;
        /// <summary>
        /// Multiplied component-wise by _focusAreaSize in Prepare to get _edge, the margin
        /// subtracted from the view center.
        /// </summary>
        [SerializeField] private Vector2 _paddingFactor;
        /// <summary>
        /// Per-axis fraction of (center - edge) used as the camera offset; 0 centers the camera on
        /// the focus area.
        /// </summary>
        [SerializeField, Range(0f, 1f)] private float _influenceX;
        [SerializeField, Range(0f, 1f)] private float _influenceY;

        [Header("Shake")]
        [SerializeField] private float _speed;
        [SerializeField] private float _magnitude;

        [Header("Restart")]
        [SerializeField] private float _restartTime;
        #endregion

        #region Private
        private Vector2 _offset;
        private Vector2 _edge;
        private FocusArea _focusArea;
        private Camera _camera;
        private Vector2 _size;
        private Vector2 _center;
        private Vector2 _levelLength;
        /// <summary>
        /// Camera x at or beyond which LateUpdate stops horizontal focus-area shifts.
        /// </summary>
        private float _moveLimitX;
        private Vector3 _zDepth;
        private Vector3 _direction;
        #endregion

        #region Public
        /// <summary>
        /// Called after each following move with the focus area's horizontal shift for that frame,
        /// or 0 when it did not move sideways.
        /// </summary>
        public System.Action<float> OnPostMoveUpdate;
        #endregion

        #region Accessors
        public Camera Camera
        {
            get { return _camera; }
        }

        public Vector2 Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public Vector2 Center
        {
            get { return _center; }
            set { _center = value; }
        }

        public Vector2 LevelLength
        {
            get { return _levelLength; }
            set { _levelLength = value; }
        }
        
        public bool IsFollowing
        {
            get { return _isFollowing; }
            set { _isFollowing = value; }
        }

        public Vector3 ZDepth
        {
            get { return _zDepth; }
        }

        public Matrix4x4 ProjectionMatrix
        {
            get { return _camera.projectionMatrix; }
        }

        public Vector3 Direction
        {
            get { return _direction; }
        }
        #endregion

        #region Unity callbacks
        void Awake()
        {
            _camera = GetComponent<Camera>();
        }

        void Start()
        {
            // The area starts centered on the target, so the following Update only shifts it if
            // the target's extents exceed half the area size; the camera is then placed without
            // easing.
            _focusArea = new FocusArea(_target.Position, _focusAreaSize);
            _isFollowing = true;

            _focusArea.Update(_target.Position, _target.Extents, false);
            transform.position = (Vector3)(_focusArea.center + _offset) + _zDepth;
        }
        #endregion

        public Coroutine Restart(System.Action done)
        {
            return StartCoroutine(AnimateMovement(done));
        }

        IEnumerator AnimateMovement(System.Action done)
        {
            yield return new WaitForEndOfFrame();

            _focusArea.Update(_target.Position, _target.Extents, false);

            var startPosition = transform.position;
            var endPosition = (Vector3)(_focusArea.center + _offset) + _zDepth;

            // If _restartTime is zero or negative the loop never runs and the camera jumps
            // straight to endPosition.
            float lerpTime = _restartTime;
            float currentLerpTime = 0f;

            while (currentLerpTime < lerpTime)
            {
                currentLerpTime += Time.deltaTime;
                var perc = currentLerpTime / lerpTime;
                transform.position = Vector3.Lerp(startPosition, endPosition, Easing.EaseInOut(perc, EasingType.Linear));
                yield return null;
            }

            // perc can pass 1 on the last frame, so the exact target is set afterwards.
            transform.position = endPosition;

            // Along with the IsFollowing setter, this is how following resumes after Shake.
            _isFollowing = true;

            if (done != null)
            {
                done();
            }
        }

        /// <summary>
        /// Prepare the camera, sets the view size and extra. Must be called before Start().
        /// </summary>
        /// <param name="data">Level Camera data</param>
        public void Prepare(CameraData data)
        {
            // Unity orthographic size represents half the height of the camera's view.
            var viewSize = _camera.orthographicSize * 2;
            var viewWidth = viewSize * _camera.aspect;

            _size = new Vector2(viewWidth, viewSize);
            _center = _size / 2;

            // Example: a 20x10 view gives center (10, 5); focus area (4, 2) with padding (0.5,
            // 0.5) gives edge (2, 1); influence (1, 0.5) then yields offset (8, 2).
            _edge = Vector2.Scale(_focusAreaSize, _paddingFactor);

            // We need to remove the focus area edge from the center
            _offset = Vector2.Scale(_center - _edge, new Vector2(_influenceX, _influenceY));

            // Example: level width 40, view width 20 and edge 2 give a limit of 22. When the view
            // is wider than the level no edge is added, so a view width of 50 gives -10.
            _moveLimitX = _levelLength.x + (_size.x > _levelLength.x ? 0 : _edge.x) - _size.x;
            _zDepth = Vector3.back * 10f;
            // Each flipped axis becomes -1. The scale is multiplied onto the current projection
            // matrix, so a second Prepare with the same flip undoes the first.
            _direction = new Vector3(data.FlipX ? -1 : 1, data.FlipY ? -1 : 1, 1);

            var m = _camera.projectionMatrix;
            m *= Matrix4x4.Scale(_direction);
            _camera.projectionMatrix = m;
        }

        void LateUpdate()
        {
            if (_isFollowing)
            {
                // Once the camera reaches _moveLimitX, the focus area stops shifting horizontally
                // in either direction; vertical tracking continues.
                _focusArea.Update(_target.Position, _target.Extents, transform.position.x >= _moveLimitX);
                transform.position = (Vector3)(_focusArea.center + _offset) + _zDepth;

                if (OnPostMoveUpdate != null)
                {
                    OnPostMoveUpdate(_focusArea.shiftX);
                }
            }
        }

        private bool _isFollowing;

        public void Shake(float duration)
        {
            // Following stays off after the shake ends, until Restart finishes or IsFollowing is
            // set.
            _isFollowing = false;
            StartCoroutine(ShakeAnimation(duration));
        }

        IEnumerator ShakeAnimation(float duration)
        {
            yield return new WaitForEndOfFrame();

            float elapsed = 0;
            Vector3 originalPosition = transform.position;

            float randomStart = Random.Range(-1000f, 1000f);

            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;

                float percentComplete = elapsed / duration;
                // Full strength for the first half, then fading linearly to zero: at 75% complete,
                // 2 * 0.75 - 1 = 0.5, so damper is 0.5.
                float damper = 1f - Mathf.Clamp(2f * percentComplete - 1f, 0f, 1f);

                // map noise to [-1, 1]
                float alpha = randomStart + _speed * percentComplete;
                float x = Noise.GetNoise(alpha, 0, 0) * 2f - 1f;
                float y = Noise.GetNoise(0, alpha, 0) * 2f - 1f;

                x *= _magnitude * damper;
                y *= _magnitude * damper;

                Vector3 randomPosition = new Vector3(x, y, 0);

                transform.position = originalPosition + randomPosition;

                yield return null;
            }

            // Shake offsets are removed, leaving the camera where it was when the shake began.
            transform.position = originalPosition;
        }

        void OnDrawGizmos()
        {
            Gizmos.color = new Color(1.0f, 0.0f, 0.0f, 0.5f);
            // Before Start the struct is default, so the cube is drawn at the origin.
            Gizmos.DrawCube(_focusArea.center, _focusAreaSize);
        }

        /// <summary>
        /// Dead-zone rectangle in world units; it moves just enough for the target's bounds to stay
        /// inside it, and otherwise stays put.
        /// </summary>
        private struct FocusArea
        {
            #region Public
            public Vector2 center;
            public Vector2 velocity;
            public float shiftX;
            #endregion

            #region Private
            private float left, right;
            private float bottom, top;
            #endregion

            public FocusArea(Vector2 targetPosition, Vector2 size)
            {
                left = targetPosition.x - size.x / 2;
                right = targetPosition.x + size.x / 2;
                bottom = targetPosition.y - size.y / 2;
                top = targetPosition.y + size.y / 2;

                velocity = Vector2.zero;
                center = new Vector2((left + right) / 2, (bottom + top) / 2);

                shiftX = 0;
            }

            public void Update(Vector2 targetPosition, Vector2 targetExtents, bool hasReachedMaximumX)
            {
                shiftX = 0;

                Vector2 targetMin = targetPosition - targetExtents;
                Vector2 targetMax = targetPosition + targetExtents;

                if (!hasReachedMaximumX)
                {
                    // Example: with left 0 and right 4, a target at x 5 with extent 0.5 has max
                    // 5.5, so shiftX is 1.5 and the area becomes 1.5 to 5.5.
                    if (targetMin.x < left)
                    {
                        shiftX = targetMin.x - left;
                    }
                    else if (targetMax.x > right)
                    {
                        shiftX = targetMax.x - right;
                    }
                }

                left += shiftX;
                right += shiftX;

                float shiftY = 0;
                if (targetMin.y < bottom)
                {
                    shiftY = targetMin.y - bottom;
                }
                else if (targetMax.y > top)
                {
                    shiftY = targetMax.y - top;
                }

                top += shiftY;
                bottom += shiftY;

                center = new Vector2((left + right) / 2, (bottom + top) / 2);
                velocity = new Vector2(shiftX, shiftY);
            }
        }
    }
}
