// Stand-in for Unity's serialization rules: which fields are serialized, and the deep copy Instantiate makes of them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        const int MaxDepth = 7;
        static readonly Dictionary<(Type, bool), FieldInfo[]> cache = new Dictionary<(Type, bool), FieldInfo[]>();
        static readonly Assembly stubs = typeof(Object).Assembly;
        // The stand-in's own bookkeeping, never serialized as fields.
        static readonly HashSet<Type> core = new HashSet<Type>
        {
            typeof(Object), typeof(GameObject), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour),
            typeof(ScriptableObject), typeof(Transform), typeof(RectTransform)
        };

        // Public instance fields and [SerializeField] ones, not [NonSerialized], static, const or readonly, of a
        // serializable type; base classes' fields first.
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            return Collect(type, false);
        }

        // What Instantiate copies: Fields, plus the non-public state of stand-in classes (this assembly), which Unity
        // keeps natively.
        internal static IEnumerable<FieldInfo> CloneFields(Type type)
        {
            return Collect(type, true);
        }

        static FieldInfo[] Collect(Type type, bool stubState)
        {
            var key = (type, stubState);
            if (cache.TryGetValue(key, out var fields))
            {
                return fields;
            }
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            var result = new List<FieldInfo>();
            foreach (var t in chain)
            {
                if (core.Contains(t))
                {
                    continue;
                }
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool marked = f.IsPublic || (stubState && t.Assembly == stubs) || f.CustomAttributes.Any(a => a.AttributeType.Name == "SerializeField");
                    if (marked && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(f.FieldType, true))
                    {
                        result.Add(f);
                    }
                }
            }
            fields = result.ToArray();
            cache[key] = fields;
            return fields;
        }

        internal static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
            }
            if (t.IsPointer || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly)
            {
                return false;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System"))
            {
                return false;
            }
            return (t.IsValueType && t.Assembly == stubs) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        // A deep copy of a serialized value: plain values copied, Object references passed through remap;
        // as Unity, a serializable class, array or list is never null in the copy.
        internal static object Copy(object value, Type type, Func<Object, Object> remap)
        {
            return Copy(value, type, remap, 0);
        }

        static object Copy(object value, Type type, Func<Object, Object> remap, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                return value is Object o ? remap(o) : null;
            }
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum)
            {
                return value;
            }
            // Past this depth a class gives null and a struct keeps the value it was given,
            // whereas Unity's own serialization depth limit is ten nested levels.
            if (depth > MaxDepth)
            {
                return type.IsValueType ? value : null;
            }
            if (type.IsArray)
            {
                var element = type.GetElementType();
                var source = value as Array;
                var array = Array.CreateInstance(element, source == null ? 0 : source.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(Copy(source.GetValue(i), element, remap, depth + 1), i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var element = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                if (value is IList source)
                {
                    foreach (var item in source)
                    {
                        list.Add(Copy(item, element, remap, depth + 1));
                    }
                }
                return list;
            }
            if (!IsSerializable(type, true))
            {
                return value;
            }
            object copy;
            if (type.IsValueType)
            {
                copy = value ?? Activator.CreateInstance(type);
                copy = RuntimeHelpers.GetObjectValue(copy);
            }
            else
            {
                copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
            }
            foreach (var f in Fields(type))
            {
                var fieldValue = value == null ? null : f.GetValue(value);
                f.SetValue(copy, Copy(fieldValue, f.FieldType, remap, depth + 1));
            }
            return copy;
        }
    }
}
