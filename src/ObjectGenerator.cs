/*
 * Turns inspector-set pairs of brush category and prefab into a lookup table in Awake, then
 * creates a new instance of a category's prefab on each request and returns its component of the
 * asked type.
 */
using System.Collections.Generic;

using UnityEngine;

using QuavaRa.LevelCreator;

namespace QuavaRa
{
    public class ObjectGenerator : MonoBehaviour
    {
        [System.Serializable]
        public class LevelObject
        {
            [SerializeField]
            private BrushCategory _category;
            public BrushCategory Category
            {
                get { return _category; }
                set { _category = value; }
            }

            [SerializeField]
            private GameObject _prefab;
            public GameObject Prefab
            {
                get { return _prefab; }
                set { _prefab = value; }
            }
        }

        [SerializeField]
        private List<LevelObject> _levelObjects;

        private Dictionary<BrushCategory, LevelObject> _categorizedLevelObjects;

        private void Awake()
        {
            _categorizedLevelObjects = new Dictionary<BrushCategory, LevelObject>();
            for (int i = 0; i < _levelObjects.Count; ++i)
                _categorizedLevelObjects.Add(_levelObjects[i].Category, _levelObjects[i]);
        }

        public T GetLevelObject<T>(BrushCategory category) where T : MonoBehaviour
        {
            // A category without an entry throws KeyNotFoundException; if the prefab has no
            // component of type T the result is null while the instance stays in the scene.
            LevelObject levelObject = _categorizedLevelObjects[category];
            GameObject gameObj = Instantiate(levelObject.Prefab);

            return gameObj.GetComponent<T>();
        }
    }
}
