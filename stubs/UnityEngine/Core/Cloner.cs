// Stand-in for the engine's Instantiate: a deep copy of a GameObject tree whose inner references point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return CloneAsset(original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Engine.suspended++;
            GameObject copy;
            try
            {
                copy = CopyTree(src, map);
                copy.name = src.name + "(Clone)";
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component c) CopyFields(c, pair.Value, map);
                // The copy sits at the top level where its original was in the world.
                copy.transform.localPosition = src.transform.position;
                copy.transform.rotation = src.transform.rotation;
            }
            finally { Engine.suspended--; }
            Engine.Refresh(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var copy = new GameObject(src.name, true) { tag = src.tag, m_Active = src.m_Active };
            map[src] = copy;
            foreach (Component c in src.comps)
            {
                var cc = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                InitFields(cc, c.GetType());
                map[c] = copy.Attach(cc);
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cg = CopyTree(child.gameObject, map);
                cg.transform.m_Parent = copy.transform;
                copy.transform.children.Add(cg.transform);
            }
            return copy;
        }

        /// Runs the field initialisers and constructor, like the engine does before it fills serialized fields.
        static void InitFields(object target, Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            ctor?.Invoke(target, null);
        }

        static bool IsEngine(Type t) { return t.Assembly == s_Engine; }

        static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // The engine's own types copy their whole state; the game's copy what the engine serializes.
                    if (IsEngine(t) || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Serializable(f.FieldType))
                        list.Add(f);
                }
            return s_Fields[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            // Recurses into element types, so jagged arrays, multidimensional arrays and lists of
            // lists count here, though Unity's serializer skips such nested collections.
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngine(t)
                || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                f.SetValue(dst, Copy(f.GetValue(src), map));
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            // Null stays null, and an object reached twice is copied once and shared, cycles
            // included; Unity's serializer gives a null serializable field or list a fresh empty
            // value and writes a shared object out as separate copies.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v is Delegate ? null : v;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                if (!typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0]))
                    foreach (object e in list) nl.Add(Copy(e, map));
                return nl;
            }
            if (t.IsValueType && IsEngine(t)) return v;
            object n = RuntimeHelpers.GetUninitializedObject(t);
            if (!t.IsValueType) { InitFields(n, t); map[v] = n; }
            foreach (FieldInfo f in Fields(t))
                f.SetValue(n, Copy(f.GetValue(v), map));
            return n;
        }

        /// Assets (materials and the like) copy their own state.
        static Object CloneAsset(Object original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
            InitFields(copy, original.GetType());
            map[original] = copy;
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
