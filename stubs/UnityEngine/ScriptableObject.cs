// Stand-in for Unity's UnityEngine.ScriptableObject: a data asset, outside any scene, with Awake/OnEnable when created or loaded.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = CreateAsset(type);
            Loaded(so);
            return so;
        }

        // A new instance with no message called yet (the asset loader fills its fields first).
        internal static ScriptableObject CreateAsset(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        // Awake then OnEnable, as Unity calls them on a created or loaded asset.
        internal static void Loaded(ScriptableObject so)
        {
            Call(so, "Awake");
            Call(so, "OnEnable");
        }

        static void Call(ScriptableObject so, string name)
        {
            for (var t = so.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                var m = t.GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    try
                    {
                        m.Invoke(so, null);
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        Lifecycle.Log(e.InnerException ?? e);
                    }
                    return;
                }
            }
        }
    }
}
