// Stands in for UnityEngine.JsonUtility: serialized fields (Unity's rules) to and from JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // Unity stops following nested serializable classes at this depth.
        const int MaxDepth = 10;

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null || obj is Object o && o == null)
                return "";
            var type = obj.GetType();
            if (type.IsPrimitive || obj is string || obj is IEnumerable)
                return "{}";
            return Write(obj, type, 0).ToString(prettyPrint ? Formatting.Indented : Formatting.None);
        }

        public static T FromJson<T>(string json)
        {
            var value = FromJson(json, typeof(T));
            return value == null ? default : (T)value;
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{type.Name}.'");
            var value = New(type, null);
            Read(value, type, Parse(json));
            return value;
        }

        static JObject Parse(string json)
        {
            try
            {
                return JObject.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        static JToken Write(object value, Type type, int depth)
        {
            if (type.IsEnum)
                return new JValue(Convert.ToInt64(value));
            if (type == typeof(string))
                return new JValue((string)value ?? "");
            if (type.IsPrimitive || type == typeof(decimal))
                return new JValue(value);
            if (typeof(Object).IsAssignableFrom(type))
                return new JObject { ["instanceID"] = value is Object o && o != null ? o.GetInstanceID() : 0 };
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var array = new JArray();
                if (value != null)
                {
                    foreach (var item in (IEnumerable)value)
                        array.Add(Write(item, element, depth));
                }
                return array;
            }
            var result = new JObject();
            if (depth > MaxDepth)
                return result;
            value ??= New(type, null);
            foreach (var field in Serialization.Fields(type))
                result[field.Name] = Write(field.GetValue(value), field.FieldType, depth + 1);
            return result;
        }

        static void Read(object target, Type type, JObject j)
        {
            foreach (var field in Serialization.Fields(type))
            {
                if (j.TryGetValue(field.Name, out var v))
                    field.SetValue(target, Value(v, field.FieldType, field.GetValue(target)));
            }
        }

        static object Value(JToken v, Type type, object existing)
        {
            if (typeof(Object).IsAssignableFrom(type))
                return existing;
            if (v.Type == JTokenType.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum)
                return v.Type == JTokenType.String ? Enum.Parse(type, (string)v, true) : Enum.ToObject(type, v.ToObject<long>());
            if (type == typeof(string))
                return v.Type == JTokenType.String ? (string)v : v.ToString();
            if (type.IsPrimitive || type == typeof(decimal))
                return v.ToObject(type);
            if (v is JArray items)
            {
                if (type.IsArray)
                {
                    var element = type.GetElementType();
                    var array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                        array.SetValue(Value(items[i], element, null), i);
                    return array;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (var item in items)
                        list.Add(Value(item, type.GetGenericArguments()[0], null));
                    return list;
                }
            }
            if (v is JObject fields)
            {
                var value = New(type, existing);
                Read(value, type, fields);
                return value;
            }
            return existing;
        }

        static object New(Type type, object existing)
        {
            if (existing != null)
                return existing;
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
