// Stand-in for Unity's UnityEngine.Object: names, ids, null-when-destroyed, Destroy, Instantiate and object lookup.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        // Every Object not yet destroyed, in creation order.
        internal static readonly SortedDictionary<int, Object> all = new SortedDictionary<int, Object>();

        int id;
        string objectName = "";
        internal bool destroyed;
        internal bool dying;

        public Object()
        {
            id = ++nextId;
            all.Add(id, this);
        }

        public string name
        {
            get
            {
                var c = this as Component;
                return c != null && (object)c.go != null ? c.go.name : objectName;
            }
            set
            {
                var c = this as Component;
                if (c != null && (object)c.go != null)
                {
                    c.go.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public int GetInstanceID()
        {
            return id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (o == null && other != null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return id;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        // ---- destruction ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        // Happens at the end of the frame once t seconds of game time have passed.
        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                Host.destroyQueue.Add((obj, Time.timeD + Math.Max(0f, t)));
            }
        }

        internal static void Kill(Object obj)
        {
            if (obj.destroyed || obj.dying)
            {
                return;
            }
            if (obj is Transform t)
            {
                Console.Error.WriteLine("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            if (obj is GameObject go)
            {
                KillGameObject(go);
            }
            else if (obj is Component c)
            {
                KillComponent(c);
            }
            else
            {
                obj.MarkDestroyed();
            }
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            all.Remove(id);
        }

        static void KillGameObject(GameObject go)
        {
            var objects = go.Hierarchy();
            foreach (var o in objects)
            {
                o.dying = true;
            }
            foreach (var o in objects)
            {
                foreach (var c in o.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        Lifecycle.Disable(mb);
                    }
                }
            }
            foreach (var o in objects)
            {
                foreach (var c in o.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        Lifecycle.Destroyed(mb);
                    }
                }
            }
            go.m_transform.Unlink();
            foreach (var o in objects)
            {
                foreach (var c in o.components)
                {
                    c.MarkDestroyed();
                }
                o.MarkDestroyed();
            }
        }

        static void KillComponent(Component c)
        {
            c.dying = true;
            if (c is MonoBehaviour mb)
            {
                Lifecycle.Disable(mb);
                Lifecycle.Destroyed(mb);
            }
            if ((object)c.go != null)
            {
                c.go.components.Remove(c);
            }
            c.MarkDestroyed();
        }

        // ---- instantiation ----

        public static Object Instantiate(Object original)
        {
            return Clone(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Clone(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Clone(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, true, position, rotation);
        }

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var sourceGo = original as GameObject ?? (original as Component)?.go;
            if (sourceGo == null)
            {
                return CloneAsset(original);
            }

            // Copy the hierarchy as an asset first (no lifecycle), then fill fields, then place it and make it live.
            var map = new Dictionary<Object, Object>();
            var root = CopyObject(sourceGo, null, map);
            root.name = sourceGo.name + "(Clone)";
            Func<Object, Object> remap = o => (object)o != null && map.TryGetValue(o, out var copy) ? copy : o;
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(pair.Key is Transform))
                {
                    var to = (Component)pair.Value;
                    foreach (var field in Serialization.CloneFields(from.GetType()))
                    {
                        field.SetValue(to, Serialization.Copy(field.GetValue(from), field.FieldType, remap));
                    }
                }
            }

            var t = root.m_transform;
            if (parent != null)
            {
                bool stays = worldStays && !position.HasValue;
                if (stays)
                {
                    t.localPosition = sourceGo.m_transform.position;
                    t.localRotation = sourceGo.m_transform.rotation;
                    t.localScale = sourceGo.m_transform.lossyScale;
                }
                t.Link(parent, stays);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            var scene = parent != null && parent.go.live ? parent.go.scene : parent != null ? default(Scene) : Scene.Active;
            if (scene.IsValid())
            {
                root.SetScene(scene);
                Lifecycle.Refresh(root);
            }
            return map[original];
        }

        static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, true);
            map[source] = go;
            go.SetActiveRaw(source.activeSelf);
            go.layer = source.layer;
            go.tag = source.tag;
            if (source.m_transform is RectTransform)
            {
                go.AddComponent<RectTransform>();
            }
            var t = go.m_transform;
            if (parent != null)
            {
                t.Link(parent, false);
            }
            t.CopyFrom(source.m_transform);
            foreach (var c in source.components)
            {
                if (c is Transform)
                {
                    map[c] = t;
                    continue;
                }
                var copy = go.AttachRaw(c.GetType());
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabledRaw = b.enabledRaw;
                }
                map[c] = copy;
            }
            foreach (var child in source.m_transform.children.ToArray())
            {
                CopyObject(child.go, t, map);
            }
            return go;
        }

        static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = ScriptableObject.CreateAsset(original.GetType());
                foreach (var field in Serialization.Fields(original.GetType()))
                {
                    field.SetValue(copy, Serialization.Copy(field.GetValue(original), field.FieldType, o => o));
                }
                copy.name = original.name + "(Clone)";
                ScriptableObject.Loaded((ScriptableObject)copy);
                return copy;
            }
            // A non-ScriptableObject asset gets a memberwise copy, so its reference-type fields
            // still point at the original's objects. Unity's Instantiate gives the clone its own
            // copy of the serialized data.
            copy = (Object)original.MemberwiseClone();
            copy.Renew();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // A memberwise copy gets its own id.
        void Renew()
        {
            id = ++nextId;
            destroyed = false;
            dying = false;
            all.Add(id, this);
        }

        // ---- lookup ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return Live(type, false).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Live(typeof(T), false).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Live(type, false).ToArray();
        }

        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            return Live(type, includeInactive).ToArray();
        }

        // GameObjects and components in loaded scenes (DontDestroyOnLoad too), never assets.
        static IEnumerable<Object> Live(Type type, bool includeInactive)
        {
            foreach (var o in all.Values.ToArray())
            {
                if (o.destroyed || !type.IsInstanceOfType(o))
                {
                    continue;
                }
                var go = o as GameObject ?? (o as Component)?.go;
                if ((object)go != null && go.live && (includeInactive || go.activeInHierarchy))
                {
                    yield return o;
                }
            }
        }

        // Every Object not destroyed: assets (prefabs and their parts, data, art) and live objects, inactive ones too.
        internal static IEnumerable<Object> AllObjects()
        {
            return all.Values.ToArray();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.go;
            if (!go || !go.live)
            {
                return;
            }
            go.m_transform.root.go.SetScene(Scene.DontDestroyOnLoad);
        }

        // ---- scene hooks (see Host.cs) ----

        // Makes asset-built roots live in the scene: Awake/OnEnable in hierarchy order now, Start before their first Update.
        internal static void Activate(IList<GameObject> roots, Scene scene)
        {
            foreach (var root in roots)
            {
                root.SetScene(scene);
            }
            foreach (var root in roots)
            {
                if (root)
                {
                    Lifecycle.Refresh(root);
                }
            }
        }

        // Unity's scene unload: every live object of the scene is destroyed now (OnDisable, OnDestroy).
        internal static void DestroySceneObjects(Scene scene)
        {
            foreach (var t in Transform.roots.ToArray())
            {
                if (t.go.scene == scene && t.go)
                {
                    Kill(t.go);
                }
            }
        }
    }
}

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
