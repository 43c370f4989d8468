using System.Reflection;
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// One live instance per type. Instance finds the scene's object, else makes one from the
    /// prefab named by the type's [Prefab] attribute, kept across scene loads, else a new
    /// object that belongs to the scene.
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<T>();

                if (_instance == null)
                {
                    PrefabAttribute attribute = typeof(T).GetCustomAttribute<PrefabAttribute>();
                    GameObject prefab = attribute == null || attribute.Name == null ? null : Resources.Load<GameObject>(attribute.Name);
                    GameObject go;

                    if (prefab != null)
                    {
                        go = Instantiate(prefab);
                        go.name = attribute.Name;
                        DontDestroyOnLoad(go);
                    }
                    else
                    {
                        go = new GameObject(typeof(T).Name);
                        go.AddComponent<T>();
                    }

                    _instance = go.GetComponent<T>();
                }

                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
                _instance = this as T;
            else if (_instance != this)
                Destroy(gameObject);
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
                _instance = null;
        }
    }
}
