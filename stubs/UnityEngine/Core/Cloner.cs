// Stand-in for Unity's object cloning and serialized-field defaults: Instantiate copies the object tree with the
// serialized fields of every component (lists, arrays, dictionaries and [Serializable] classes copied deep; references to
// objects inside the tree remapped to their copies, others kept); AddComponent fills null serializable fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                (copy as ScriptableObject)?.Wake();
                return copy;
            }
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Lifecycle.suspended++;
            GameObject root;
            try
            {
                root = CopyTree(src, map);
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
                root.name = src.name + "(Clone)";
                Transform t = root.transform;
                if (position.HasValue)
                {
                    t.SetParent(parent, false);
                    t.position = position.Value;
                    t.rotation = rotation;
                }
                else if (parent == null)
                {
                    t.localPosition = src.transform.position;
                    t.localRotation = src.transform.rotation;
                }
                else t.SetParent(parent, false);
            }
            finally { Lifecycle.suspended--; }
            if (root.activeInHierarchy) Lifecycle.SetTreeActive(root, true);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            {
                active = src.active, tag = src.tag
            };
            map[src] = go;
            Transform s = src.transform, t = go.transform;
            map[s] = t;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            // Of a RectTransform, only sizeDelta is copied beyond the local position, rotation and
            // scale; Unity's Instantiate carries over every RectTransform setting, such as anchors
            // and pivot.
            if (s is RectTransform rs) ((RectTransform)t).sizeDelta = rs.sizeDelta;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (Transform child in s.children)
                CopyTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        /// <summary>Fields Unity serializes: public or [SerializeField], not [NonSerialized], readonly or delegates;
        /// on the engine's own stand-in types (namespace UnityEngine*) every field not [NonSerialized].</summary>
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour)
                && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)))
                        yield return f;
                }
            }
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object v = CopyValue(f.GetValue(src), map);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool element = false)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || v is Delegate || v is decimal) return v;
            // Structs are copied whole whether or not they are marked [Serializable]; Unity's
            // serializer skips a field of a custom struct lacking [Serializable], so there the
            // clone keeps the value its new instance starts with.
            if (type.IsValueType)
            {
                CopyFields(v, v, map);
                return v;
            }
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, true), i);
                return copy;
            }
            bool system = type.Namespace != null && type.Namespace.StartsWith("System");
            if (system && !(v is IList) && !(v is IDictionary)) return Skip;
            // Odin serializes the elements of collections whatever their class.
            if (!system && !element && !type.IsDefined(typeof(SerializableAttribute), false)) return Skip;
            object result = type.GetConstructor(Declared, Type.EmptyTypes) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            map[v] = result;
            // Dictionaries are copied for every component, but Unity's own serializer never
            // serializes a Dictionary field; only Odin's serialized types, such as
            // SerializedMonoBehaviour, carry one over to a clone.
            if (v is IDictionary d)
                foreach (DictionaryEntry e in d) ((IDictionary)result)[CopyValue(e.Key, map, true)] = CopyValue(e.Value, map, true);
            else if (v is IList l && system)
                foreach (object item in l) ((IList)result).Add(CopyValue(item, map, true));
            else CopyFields(v, result, map);
            return result;
        }

        /// <summary>Gives null serialized fields of serializable types (arrays, lists, [Serializable] classes) a fresh empty value.</summary>
        internal static void FillNulls(object target, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.DeclaringType.Namespace?.StartsWith("UnityEngine") == true || f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                object value = null;
                if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                else if (depth < 7 && t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
                    && t.Namespace?.StartsWith("System") != true && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(t);
                    FillNulls(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }
    }
}
