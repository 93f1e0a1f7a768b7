// Stand-in for Unity's UnityEngine.GameObject: activity, layer, tag, scene, components and Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_transform;
        internal Scene m_scene;
        bool m_activeSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var type in components)
            {
                if (type != typeof(Transform))
                {
                    AddComponent(type);
                }
            }
        }

        // An asset-built object (asset == true): outside any scene, no lifecycle calls until Object.Activate or Instantiate.
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.go = this;
            components.Add(m_transform);
            Transform.roots.Add(m_transform);
            if (!asset)
            {
                m_scene = Scene.Active;
            }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// The layer setter stores any int in this stub, while Unity accepts only values from 0 to
        /// 31 and logs an error for any other value.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// The tag setter stores any string in this stub, while Unity throws if the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public Scene scene
        {
            get { return m_scene; }
        }

        // In a loaded scene (not an asset).
        internal bool live
        {
            get { return m_scene.IsValid(); }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_activeSelf && (m_transform.parentT == null || m_transform.parentT.go.activeInHierarchy); }
        }

        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            bool was = live && activeInHierarchy;
            m_activeSelf = value;
            if (was != (live && activeInHierarchy))
            {
                Lifecycle.Refresh(this);
            }
        }

        internal void SetActiveRaw(bool value)
        {
            m_activeSelf = value;
        }

        // This object and all below it, parents before children.
        internal List<GameObject> Hierarchy()
        {
            var result = new List<GameObject>();
            Collect(m_transform, result);
            return result;
        }

        static void Collect(Transform t, List<GameObject> result)
        {
            result.Add(t.go);
            foreach (var child in t.children)
            {
                Collect(child, result);
            }
        }

        internal void SetScene(Scene s)
        {
            foreach (var go in Hierarchy())
            {
                go.m_scene = s;
            }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform) || (componentType == typeof(RectTransform) && m_transform is RectTransform))
            {
                // This stub writes its add-component errors to the process's standard error
                // stream, while Unity reports them in its own console log.
                Console.Error.WriteLine("Can't add component '" + componentType.Name + "' to " + name + " because such a component is already added to the game object!");
                return null;
            }
            if (componentType == typeof(RectTransform))
            {
                return ReplaceTransform();
            }
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Console.Error.WriteLine("Can't add component '" + componentType.Name + "' to " + name + ".");
                return null;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && needed != componentType && GetComponent(needed) == null && !needed.IsAbstract)
                    {
                        AddComponent(needed);
                    }
                }
            }
            var c = AttachRaw(componentType);
            if (c is MonoBehaviour mb && live && activeInHierarchy)
            {
                Lifecycle.Enable(mb);
            }
            return c;
        }

        // A new component with no lifecycle call.
        internal Component AttachRaw(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        // Adding a RectTransform replaces the Transform, keeping its place, values and children.
        RectTransform ReplaceTransform()
        {
            var old = m_transform;
            var rt = new RectTransform();
            rt.go = this;
            var list = old.parentT != null ? old.parentT.children : Transform.roots;
            list[list.IndexOf(old)] = rt;
            rt.parentT = old.parentT;
            rt.children.AddRange(old.children);
            foreach (var child in rt.children)
            {
                child.parentT = rt;
            }
            components[components.IndexOf(old)] = rt;
            m_transform = rt;
            rt.CopyFrom(old);
            old.MarkDestroyed();
            return rt;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return GetComponents(typeof(T)).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(type.IsInstanceOfType).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T), false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return InChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return InChildren(typeof(T), false).Cast<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return InChildren(type, false).ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return InChildren(type, includeInactive).ToArray();
        }

        IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            foreach (var go in Hierarchy())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (var c in go.components.ToArray())
                {
                    if (type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        // As Unity 2019: only objects active in the hierarchy are searched, this one first.
        public Component GetComponentInParent(Type type)
        {
            for (var t = m_transform; t != null; t = t.parentT)
            {
                if (t.go.activeInHierarchy)
                {
                    var c = t.go.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        // Calls a method by name (any access) on every MonoBehaviour of this object, enabled or not (as physics messages go).
        internal void Message(string methodName, params object[] args)
        {
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Lifecycle.Call(mb, methodName, args);
                }
            }
        }

        // An active live object by name, or by a path with '/' ("/Root/Child" from a root, "A/B" anywhere).
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var root in Transform.roots.ToArray())
            {
                if (!root.go.live || !root.go.activeInHierarchy)
                {
                    continue;
                }
                foreach (var go in root.go.Hierarchy())
                {
                    if (go.activeInHierarchy && Matches(go.m_transform, parts, fromRoot))
                    {
                        return go;
                    }
                }
            }
            return null;
        }

        static bool Matches(Transform t, string[] parts, bool fromRoot)
        {
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.go.name != parts[i])
                {
                    return false;
                }
                t = t.parentT;
            }
            return !fromRoot || t == null;
        }
    }
}
