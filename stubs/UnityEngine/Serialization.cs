// Stand-in for the Unity engine (not Unity itself): Unity's serialization rules, used by
// Object.Instantiate (a copy of the prefab's serialized fields) and by JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsEngineType(Type type) { return type.Assembly == typeof(Object).Assembly; }

        /// <summary>Public fields and [SerializeField] fields of serializable types, base classes included.</summary>
        internal static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !(IsEngineType(t) && typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    bool marked = f.IsPublic || (f.IsDefined(typeof(SerializeField), false) && !IsEngineType(t));
                    if (marked && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType)) fields.Add(f);
                }
            }
            return fields;
        }

        static bool Serializable(Type t)
        {
            // Only interfaces, delegates and dictionaries are refused here, so fields that Unity
            // leaves out, such as nested lists, still count as serialized.
            if (t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return false;
            return true;
        }

        internal static GameObject Instantiate(GameObject original)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy;
            Engine.DeferAwake++;
            try
            {
                copy = CopyTree(original, null, map);
                foreach (KeyValuePair<object, object> pair in map.ToList())
                    CopyComponent((Component)pair.Key, (Component)pair.Value, map);
            }
            finally { Engine.DeferAwake--; }
            // While Engine.DeferAwake is above zero, the clone comes back without its Awake having
            // run; Unity runs an active clone's Awake before Instantiate returns.
            if (Engine.DeferAwake == 0 && copy.activeInHierarchy) copy.AwakeComponents();
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.SetActive(original.activeSelf);
            Transform t = original.transform is RectTransform ? copy.AddComponent<RectTransform>() : copy.transform;
            t.SetParent(parent, false);
            map[original.transform] = t;
            foreach (Component c in original.components.Skip(1))
                map[c] = copy.Add((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in original.transform.children)
                CopyTree(child.gameObject, t, map);
            return copy;
        }

        static void CopyComponent(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                IEnumerable<FieldInfo> fields = IsEngineType(t)
                    ? t.GetFields(Declared).Where(f => !f.IsInitOnly && Serializable(f.FieldType))
                    : Fields(t).Where(f => f.DeclaringType == t);
                foreach (FieldInfo f in fields)
                    f.SetValue(to, Copy(f.GetValue(from), f.GetValue(to), map));
            }
        }

        static object Copy(object value, object fresh, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object o)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), null, map), i);
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Copy(item, null, map));
                return copy;
            }
            if (!value.GetType().IsDefined(typeof(SerializableAttribute), false)) return fresh;
            object clone = Activator.CreateInstance(value.GetType(), true);
            foreach (FieldInfo f in Fields(value.GetType()))
                f.SetValue(clone, Copy(f.GetValue(value), null, map));
            return clone;
        }

        /// <summary>Json.NET contract that sees what Unity's JsonUtility sees: serialized fields only.</summary>
        internal sealed class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Fields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.PropertyName = member.Name;
                property.Readable = true;
                property.Writable = true;
                property.Ignored = false;
                return property;
            }
        }

        internal static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, Serialization.JsonSettings); }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, Serialization.JsonSettings); }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, Serialization.JsonSettings); }
    }
}
