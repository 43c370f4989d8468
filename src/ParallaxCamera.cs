/*
 * Scrolls a parallax layer along with a followed camera, scaled by _speed. Start prepares the
 * background, places this camera at a random x inside the strip and performs the Rearrange calls
 * that position implies; afterwards each camera move adds distance and one Rearrange runs whenever
 * a part's width has been passed.
 */
using UnityEngine;

namespace QuavaRa
{
    public class ParallaxCamera : MonoBehaviour
    {
        [SerializeField]
        private float _referencePixelPerUnit;

        [SerializeField]
        private Vector2 _partSizeInPixels;

        [SerializeField]
        private FollowCamera _cameraToFollow;

        [SerializeField]
        private ParallaxBackground _background;

        [SerializeField]
        private float _speed;

        private float _passedDistance;
        private float _targetDistance;

        private Vector3 _directionMutliplier;

        private void Start()
        {
            _directionMutliplier = (_cameraToFollow.Direction.x == 1) ? Vector3.right : Vector3.left;

            _cameraToFollow.OnPostMoveUpdate += OnPostMoveUpdate;

            _background.Prepare(_cameraToFollow.Size, _partSizeInPixels, _referencePixelPerUnit, (int)_directionMutliplier.x);

            _targetDistance = _background.PartSize.x;

            float minPos = 0f;
            float maxPos = 0f;
            float x = 0f;

            // Range keeps the camera's view inside the strip: length 30 and view width 10 give x
            // from -10 to 10.
            minPos = (-_background.TotalLength.x + _cameraToFollow.Size.x) / 2.0f;
            maxPos = (_background.TotalLength.x - _cameraToFollow.Size.x) / 2.0f;
            x = UnityEngine.Random.Range(minPos, maxPos);

            // Parts travelled from the starting edge: moving right with x 5 and max 10 gives 1.5,
            // so one Rearrange and 5 units carried into _passedDistance.
            float dist = Mathf.Abs((x + maxPos * _directionMutliplier.x) / _targetDistance);

            int times = (int)dist;
            for (int i = 0; i < times; ++i)
                _background.Rearrange();

            _passedDistance += (dist - times) * _targetDistance;

            transform.position = Vector3.right * x + _cameraToFollow.ZDepth;
            transform.rotation = _cameraToFollow.transform.rotation;
        }

        private void OnDestroy()
        {
            // Unsubscribing stops the followed camera calling into this destroyed object.
            _cameraToFollow.OnPostMoveUpdate -= OnPostMoveUpdate;
        }

        private void OnPostMoveUpdate(float shiftX)
        {
            float positionOffset = shiftX * _speed;

            transform.position += _directionMutliplier * positionOffset;

            _passedDistance += positionOffset;

            // At most one part is recycled per call, carrying the remainder over.
            if(_passedDistance > _targetDistance)
            {
                _background.Rearrange();
                _passedDistance -= _targetDistance;
            }
        }
    }
}
