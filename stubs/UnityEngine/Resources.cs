// Stands in for UnityEngine.Resources: assets loaded from the JSON and text files under src/Resources (see AssetLoader).
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return AssetLoader.Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return AssetLoader.Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return AssetLoader.Load(path, systemTypeInstance);
        }

        public static Object[] LoadAll(string path)
        {
            return AssetLoader.LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            return AssetLoader.LoadAll(path, systemTypeInstance);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return AssetLoader.LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        // Loaded assets (prefabs with their children and components, data, text, blank art) and live objects, inactive ones too.
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return AssetLoader.FindAll(type);
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return AssetLoader.FindAll(typeof(T)).Cast<T>().ToArray();
        }
    }
}
