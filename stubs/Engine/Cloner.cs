// Stand-in for the game engine (UnityEngine): Instantiate's copy of serialized state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

// The [Serializable] and [NonSerialized] marks are what the engine's serializer reads too.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> s_Serializable = new Dictionary<Type, bool>();

        internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original is null || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                var copy = (Object)Create(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject root;
            World.hold++;
            try
            {
                root = CopyTree(source, null, map);
                foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, map, 0);
                    }
                }
                root.name = source.name + "(Clone)";
                root.transform.position = placed ? position : source.transform.position;
                root.transform.rotation = placed ? rotation : source.transform.rotation;
            }
            finally
            {
                World.hold--;
            }
            World.RefreshHierarchy(root);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, GameObject parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.m_Active = source.m_Active;
            if (!(parent is null))
            {
                copy.transform.m_Parent = parent.transform;
                parent.transform.children.Add(copy.transform);
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                var component = (Component)Create(c.GetType());
                copy.Attach(component);
                map[c] = component;
            }
            foreach (var child in source.transform.children)
            {
                CopyTree(child.gameObject, copy, map);
            }
            return copy;
        }

        // A new instance whose field initialisers have run, when the type allows it.
        private static object Create(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (var field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                // A null field of a plain [Serializable] class type stays null in the clone here.
                // The engine's serializer has no null for such fields, so it gives the clone a new
                // default instance instead.
                return null;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out var copy) ? copy : obj;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            if (value is Array array)
            {
                var result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++)
                {
                    result.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                }
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth));
                }
                return list;
            }
            if (depth >= MaxDepth)
            {
                return type.IsValueType ? value : null;
            }
            var instance = Create(type);
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }

        // Public or [SerializeField], not [NonSerialized], not static, const or readonly, of a type the
        // engine serializes.
        private static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var cached))
            {
                return cached;
            }
            var result = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(Flags))
                {
                    if (field.IsLiteral || field.IsInitOnly || field.IsNotSerialized)
                    {
                        continue;
                    }
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
                    {
                        continue;
                    }
                    if (IsSerializable(field.FieldType))
                    {
                        result.Add(field);
                    }
                }
            }
            cached = result.ToArray();
            s_Fields[type] = cached;
            return cached;
        }

        private static bool IsSerializable(Type type)
        {
            if (s_Serializable.TryGetValue(type, out var known))
            {
                return known;
            }
            bool result;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || typeof(Object).IsAssignableFrom(type))
            {
                result = true;
            }
            else if (type.IsArray)
            {
                result = type.GetArrayRank() == 1 && IsElement(type.GetElementType());
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                result = IsElement(type.GetGenericArguments()[0]);
            }
            else
            {
                result = !type.IsGenericType && !type.IsAbstract && !type.IsInterface && !type.IsPointer
                    && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type)
                    && type.Assembly != typeof(object).Assembly;
            }
            s_Serializable[type] = result;
            return result;
        }

        private static bool IsElement(Type type)
        {
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                return false;
            }
            return IsSerializable(type);
        }
    }
}
