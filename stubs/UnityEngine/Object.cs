// Stand-in for the Unity engine (not Unity itself): objects, components, scripts and their
// lifecycle (Awake, OnApplicationPause(false), Start, Update, LateUpdate, OnDestroy), as Unity
// runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go) return Serialization.Instantiate(go) as T;
            if (original is Component c)
            {
                GameObject copy = Serialization.Instantiate(c.gameObject);
                return copy.components[c.gameObject.components.IndexOf(c)] as T;
            }
            // Any other Object comes back as the same instance, unlike Unity, which returns a
            // copy.
            return original;
        }

        /// <summary>
        /// The delay is ignored and the object joins the pending list at once, unlike Unity, which
        /// destroys it after delay seconds.
        /// </summary>
        public static void Destroy(Object o, float delay = 0f)
        {
            if (o != null && !Engine.PendingDestroy.Contains(o)) Engine.PendingDestroy.Add(o);
        }

        public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.LiveComponents().OfType<T>().ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs in this stub, unlike Unity, which also calls Awake and
        /// OnEnable on the new instance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent, isAsset;
        bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Add(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.Objects.Add(this);
            foreach (Type t in types.Where(t => t != typeof(RectTransform)))
                AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal void MakeAsset()
        {
            isAsset = true;
            Engine.Objects.Remove(this);
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            // Activation only runs each script's Awake once, and deactivation only stops
            // coroutines: unlike Unity, no OnEnable or OnDisable is ever sent, here or in
            // AddComponent.
            if (!was && activeInHierarchy && Engine.DeferAwake == 0) AwakeComponents();
            if (was && !activeInHierarchy)
                foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>(true))
                    mb.StopAllCoroutines();
        }

        internal void AwakeComponents()
        {
            foreach (Component c in components.ToList())
                c.AwakeOnce();
            foreach (Transform child in transform.children.ToList())
                if (child.gameObject.activeInHierarchy) child.gameObject.AwakeComponents();
        }

        internal Component Add(Component c)
        {
            c.go = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(req.m_Type) == null) AddComponent(req.m_Type);
            if (type == typeof(RectTransform))
                return transform as RectTransform ?? ((Transform)components[0]).ReplaceWithRect();
            Component c = Add((Component)Activator.CreateInstance(type, true));
            if (activeInHierarchy && Engine.DeferAwake == 0) c.AwakeOnce();
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, found, includeInactive);
        }

        /// <summary>
        /// A plain string comparison in this stub, unlike Unity, which reports an error for a tag
        /// that is not defined.
        /// </summary>
        public bool CompareTag(string other) { return tag == other; }

        /// <summary>Calls the method, private ones too, on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            object[] args = value == null ? new object[0] : new[] { value };
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
                received |= Engine.Call(mb, methodName, args);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError(string.Format("SendMessage {0} has no receiver on {1}!", methodName, name));
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        internal virtual void AwakeOnce()
        {
            awoken = true;
        }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public bool CompareTag(string other) { return go.CompareTag(other); }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled { get { return enabled && go.activeInHierarchy && awoken; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal override void AwakeOnce()
        {
            if (awoken) return;
            awoken = true;
            Engine.Call(this, "Awake");
            // Unity sends OnApplicationPause(false) to each script just after its Awake.
            Engine.Call(this, "OnApplicationPause", false);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, new object[0]);
            return StartCoroutine((IEnumerator)m.Invoke(this, null), methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError(string.Format("Coroutine couldn't be started because the game object '{0}' is inactive!", name));
                return null;
            }
            Coroutine co = new Coroutine(this, routine, methodName);
            Engine.Coroutines.Add(co);
            co.Resume();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in Engine.Coroutines.Where(c => c.owner == this && c.methodName == methodName).ToList())
                co.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Engine.Coroutines.Where(c => c.owner == this && c.routine == routine).ToList())
                co.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Engine.Coroutines.Where(c => c.owner == this).ToList())
                co.Stop();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    /// <summary>A running coroutine: resumed by the engine when what it yielded is over.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool done, endOfFrame;
        internal int readyFrame;
        object waitingFor;
        float resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        internal void Stop()
        {
            done = true;
            Engine.Coroutines.Remove(this);
        }

        internal bool Waiting()
        {
            if (waitingFor is Coroutine co) return !co.done;
            if (waitingFor is AsyncOperation op) return !op.isDone;
            if (waitingFor is CustomYieldInstruction custom) return custom.keepWaiting;
            if (waitingFor is WaitForSeconds) return Time.time < resumeTime;
            return false;
        }

        internal void Resume()
        {
            bool more = false;
            Engine.Guard(() => more = routine.MoveNext());
            if (!more || done)
            {
                Stop();
                return;
            }
            waitingFor = routine.Current;
            endOfFrame = waitingFor is WaitForEndOfFrame;
            readyFrame = endOfFrame ? Engine.FrameCount : Engine.FrameCount + 1;
            if (waitingFor is WaitForSeconds wait) resumeTime = Time.time + wait.seconds;
            if (waitingFor is IEnumerator nested && !(waitingFor is CustomYieldInstruction))
                waitingFor = owner.StartCoroutine(nested);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public Vector3 position
        {
            // Only parent positions are added, unlike Unity, where the parent's rotation and scale
            // also transform the local position.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Quaternion rotation
        {
            // Returns and sets the local rotation, unlike Unity, where rotation is the world
            // rotation combined through all parents; eulerAngles below is local for the same
            // reason.
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Vector3 eulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        /// <summary>Keeps the world position, as Unity does by default.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                if (newParent.gameObject.isAsset && !go.isAsset) go.MakeAsset();
            }
            // Only the world position is kept, unlike Unity, which with worldPositionStays also
            // keeps world rotation and scale.
            if (worldPositionStays) position = world;
        }

        /// <summary>
        /// Adds straight to localPosition, ignoring rotation, unlike Unity, whose default Translate
        /// moves along the object's own rotated axes.
        /// </summary>
        public void Translate(Vector3 translation) { localPosition += translation; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

        internal RectTransform ReplaceWithRect()
        {
            RectTransform rect = new RectTransform { localPosition = localPosition, localRotation = localRotation, localScale = localScale };
            rect.go = go;
            rect.parentTransform = parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = rect;
            rect.children.AddRange(children);
            foreach (Transform child in children) child.parentTransform = rect;
            go.components[0] = rect;
            return rect;
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Plain fields with no layout, unlike Unity, where anchoredPosition, sizeDelta and the
        /// anchors drive and follow the transform's position and size.
        /// </summary>
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMax;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type;
        public RequireComponent(Type type) { m_Type = type; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
