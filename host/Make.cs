/*
 * Creates scene objects from code in the shape a scene file would hold them. A component gets its
 * serialized fields from JSON first, then named references set by reflection (private fields too,
 * searched up the base classes), and last, through Fill, a new child for every UI reference still
 * empty. The order matters: Fill runs after JSON and Set, so it only adds objects for references
 * nobody supplied. Value converts sequences such as LINQ queries into the array or List type of
 * the target field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuavaRa.UI;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds objects as a scene file would hold them: components, inspector values (JSON on
    /// Unity's field rules) and references. Fill gives every still-empty UI reference of a
    /// component a new child object, so a scene only writes out the values that matter.
    /// </summary>
    static class Make
    {
        /// <summary>
        /// Declared fields only, public or not; Field and Fill walk the base types themselves.
        /// </summary>
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static GameObject Object(string name, Transform parent = null, bool ui = false)
        {
            // UI objects get a RectTransform at creation rather than a plain Transform.
            GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            // Passing false keeps the local position, rotation and scale rather than the world
            // ones.
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>A new child with T, its values, its references ("field", value, ...) and filled UI references.</summary>
        public static T Add<T>(Transform parent, string name, string json = null, params object[] references) where T : Component
        {
            // A child gets a RectTransform only when its parent has one, so children of UI stay UI
            // and scene-root objects stay plain.
            GameObject go = Object(name, parent, parent != null && parent is RectTransform);
            return Setup(go.AddComponent<T>(), json, references);
        }

        public static T Setup<T>(T component, string json = null, params object[] references) where T : Component
        {
            if (json != null) JsonUtility.FromJsonOverwrite(json, component);
            Set(component, references);
            Fill(component);
            return component;
        }

        /// <summary>A window, closed, under the UI root; the scene fills it once its own children are made.</summary>
        public static T Window<T>(Transform ui, WindowMode mode, string json = null, params object[] references) where T : Window
        {
            T window = Object(typeof(T).Name, ui, true).AddComponent<T>();
            if (json != null) JsonUtility.FromJsonOverwrite(json, window);
            Set(window, references);
            // Mode is set after the JSON and the references, so neither of them can change it.
            window.Mode = mode;
            // Inactive at creation, so every window starts closed.
            window.gameObject.SetActive(false);
            return window;
        }

        public static T Set<T>(T target, params object[] pairs)
        {
            // Names and values are read in pairs; a trailing name without a value is ignored.
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                FieldInfo field = Field(target.GetType(), (string)pairs[i]);
                field.SetValue(target, Value(pairs[i + 1], field.FieldType));
            }
            return target;
        }

        public static T Get<T>(object target, string name)
        {
            return (T)Field(target.GetType(), name).GetValue(target);
        }

        static FieldInfo Field(Type type, string name)
        {
            // Walks base types so that private fields declared in a base class are found; throws
            // MissingFieldException when no type has the field.
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Fields);
                if (f != null) return f;
            }
            throw new MissingFieldException(type.Name, name);
        }

        static object Value(object value, Type type)
        {
            // Nulls, values that already fit the field, and non-sequences pass through unchanged;
            // any other sequence is copied.
            if (value == null || type.IsInstanceOfType(value) || !(value is IEnumerable items)) return value;
            // The element type comes from the array, or else from the field's first generic
            // argument: List<WorldItem> gives WorldItem.
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (object item in items) list.Add(item);
            if (!type.IsArray) return list;
            // For example, a Select over Range(0, 3) set on a Transform[] field becomes a
            // three-element Transform[].
            Array array = Array.CreateInstance(element, list.Count);
            list.CopyTo(array, 0);
            return array;
        }

        public static void Fill(Component component)
        {
            // Stops at the first type from UnityEngine's own assembly, so only fields of
            // game-defined classes are filled.
            for (Type t = component.GetType(); t.Assembly != typeof(Component).Assembly; t = t.BaseType)
            {
                // Only fields that Unity would serialize: public ones, or ones marked
                // SerializeField.
                foreach (FieldInfo f in t.GetFields(Fields).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                {
                    // Assigned references are kept; Unity's != also treats destroyed objects as
                    // empty.
                    if (f.GetValue(component) as UnityEngine.Object != null) continue;
                    // Child names drop leading underscores, so _pauseButton gives "pauseButton".
                    string name = f.Name.TrimStart('_');
                    Type type = f.FieldType;
                    if (type == typeof(GameObject))
                        f.SetValue(component, Object(name, component.transform, true));
                    else if (type == typeof(RectTransform) || type == typeof(Transform))
                        f.SetValue(component, Object(name, component.transform, true).transform);
                    else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Window).IsAssignableFrom(type)
                        && (type.Assembly == typeof(Component).Assembly || type.Namespace == typeof(Window).Namespace))
                    {
                        // Concrete components from the UnityEngine assembly or the Window
                        // namespace get a child holding that component, filled in turn; windows
                        // and other types stay empty.
                        Component child = Object(name, component.transform, true).AddComponent(type);
                        Fill(child);
                        f.SetValue(component, child);
                    }
                }
            }
        }

        /// <summary>A blank placeholder sprite per name, as Resources gives art that is not registered.</summary>
        public static List<Sprite> Sprites(string folder, IEnumerable names)
        {
            // Each name is joined with its ToString, so enum values load paths like
            // "UI/Worlds/Forest".
            return names.Cast<object>().Select(n => Resources.Load<Sprite>(folder + "/" + n)).ToList();
        }

        public static Animator Animate(Component target, string controller)
        {
            // An existing Animator is reused; the controller comes from the "Animators/" assets
            // that Assets registers.
            Animator animator = target.GetComponent<Animator>() ?? target.gameObject.AddComponent<Animator>();
            animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/" + controller);
            return animator;
        }
    }
}
