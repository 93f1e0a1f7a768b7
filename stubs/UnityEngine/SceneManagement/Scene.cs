// Stand-in for Unity's UnityEngine.SceneManagement.Scene: a handle to a loaded scene (the default value is no scene: assets).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        static readonly List<string> names = new List<string> { "" };
        static Scene active;
        static Scene dontDestroy;

        readonly int id;

        Scene(int id)
        {
            this.id = id;
        }

        public int handle
        {
            get { return id; }
        }

        public string name
        {
            get { return id < names.Count ? names[id] : ""; }
        }

        public bool IsValid()
        {
            return id > 0;
        }

        // The live root objects of this scene, in sibling order.
        public GameObject[] GetRootGameObjects()
        {
            var result = new List<GameObject>();
            foreach (var t in Transform.roots)
            {
                if (t.go.scene == this)
                {
                    result.Add(t.go);
                }
            }
            return result.ToArray();
        }

        // The scene new objects go to: the last one opened (a blank "Untitled" one until then).
        internal static Scene Active
        {
            get
            {
                if (!active.IsValid())
                {
                    active = Create("Untitled");
                }
                return active;
            }
            set { active = value; }
        }

        // Where DontDestroyOnLoad moves objects.
        internal static Scene DontDestroyOnLoad
        {
            get
            {
                if (!dontDestroy.IsValid())
                {
                    dontDestroy = Create("DontDestroyOnLoad");
                }
                return dontDestroy;
            }
        }

        // A new loaded scene (not made active).
        internal static Scene Create(string name)
        {
            names.Add(name);
            return new Scene(names.Count - 1);
        }

        // A new loaded scene that becomes the active one; the old active scene counts as unloaded (single-scene load).
        internal static Scene Open(string name)
        {
            active = Create(name);
            return active;
        }

        internal static void Reset()
        {
            names.RemoveRange(1, names.Count - 1);
            active = default(Scene);
            dontDestroy = default(Scene);
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.id == b.id;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.id != b.id;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.id == id;
        }

        public override int GetHashCode()
        {
            return id;
        }
    }
}
