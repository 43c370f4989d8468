/*
 * Keeps a row of equal-width background parts end to end and recycles them so the row seems
 * endless in one horizontal direction. Prepare lays them out centred on the origin; each Rearrange
 * moves the trailing part forward by the row's total length and advances a cyclic index to the
 * next trailing part.
 */
using System.Collections.Generic;

using UnityEngine;

namespace QuavaRa
{
    public class ParallaxBackground : MonoBehaviour
    {
        [SerializeField]
        private List<Transform> _parts;
        public List<Transform> Parts
        {
            get { return _parts; }
            set { _parts = value; }
        }

        private int _index;

        private Vector2 _partSize;
        public Vector2 PartSize { get { return _partSize; } }

        private Vector2 _totalLength;
        public Vector2 TotalLength { get { return _totalLength; } }

        private int _direction;

        private void Awake()
        {

        }

        private void Start()
        {

        }

        public void Prepare(Vector2 cameraSize, Vector2 partSizeInPixels, float pixelPerUnit, int direction)
        {
            _partSize = partSizeInPixels / pixelPerUnit;

            _totalLength = new Vector2(_partSize.x * _parts.Count, 0f);
            _direction = direction;
            _index = (_direction == 1) ? 0 : _parts.Count - 1;

            // Centres of the first part: 3 parts 10 wide give a length of 30 and positions -10, 0
            // and 10; moving right, Rearrange then sends the part at -10 to 20.
            float x0 = _totalLength.x / 2 * -1 + _partSize.x / 2;

            for (int i = 0; i < _parts.Count; ++i)
            {
                Transform part = _parts[i];
                part.position = new Vector2(x0, 0f);
                x0 += _partSize.x;
            }
        }

        public void Rearrange()
        {
            _parts[_index].position += (Vector3)_totalLength * _direction;

            _index += _direction;
            if (_direction == 1)
            {
                if (_index > _parts.Count - 1)
                    _index = 0;
            }
            else
            {
                if (_index < 0)
                    _index = _parts.Count - 1;
            }
        }
    }
}
