// Stand-in for the Unity player loop: the stand-in's own entry (not a Unity name) that runs frames, passes input in (keys,
// taps, drags, typed text), prints the screen and resets state.
//
// Internal hooks for the other stand-ins:
//   new GameObject(string name, bool asset)           asset == true: built outside any scene (scene.name ""), no lifecycle calls;
//                                                      components added and fields set freely, SetActive/SetParent too.
//   Object.Activate(IList<GameObject> roots, Scene s)  moves asset-built roots into s and makes them live: Awake/OnEnable now
//                                                      in hierarchy order, Start before their first Update.
//   Object.DestroySceneObjects(Scene s)                destroys every live object of s now (OnDisable, OnDestroy); not DontDestroyOnLoad ones.
//   Object.FindObjectsOfType(Type, bool includeInactive)  live objects only (never assets).
//   Object.AllObjects()                                every Object not destroyed: assets and live ones, inactive too.
//   Scene.Active { get; set; }, Scene.Create(name), Scene.Open(name) (new scene made active, old one unloaded),
//   Scene.DontDestroyOnLoad.
//   ScriptableObject.CreateAsset(Type) (no messages), ScriptableObject.Loaded(so) (Awake, OnEnable).
//   Serialization.Fields(Type): Unity's serialized fields; Serialization.Copy(value, type, remap): their deep copy.
//   Instantiate copies Serialization.CloneFields(Type): Fields plus every other field declared by a stand-in class (this
//   assembly) unless [NonSerialized] or of a type Unity can't serialize, so stand-in components keep their state.
//   AsyncOperation.Run(Func<float> step): step runs at the start of each frame until it returns >= 1 (then isDone).
//   IPendingYield { bool KeepWaiting }: a coroutine yielding such an object waits while KeepWaiting.
//   GameObject.Message(name, args...): calls a method by name on every MonoBehaviour of the object (physics messages).
//   Time.LevelLoaded(), Input.mousePosition (internal set).
//   Host.OnReset (clear static state), Host.Quitting (after OnApplicationQuit), Host.FixedStep (after FixedUpdate, before
//   WaitForFixedUpdate resumes), Host.UpdateStep (after Update and its coroutines, before LateUpdate; tweens).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameStep = 0.02f;

        internal static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
        internal static readonly List<(AsyncOperation op, Func<float> step)> asyncOps = new List<(AsyncOperation, Func<float>)>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();

        public static event Action FixedStep;
        public static event Action UpdateStep;
        internal static event Action OnReset;
        internal static event Action Quitting;

        // Set once Quit has run (Application.Quit).
        public static bool HasQuit { get; private set; }

        // One frame: async operations, fixed steps (FixedUpdate, physics, WaitForFixedUpdate), Update, coroutines,
        // LateUpdate, Invoke timers, end-of-frame coroutines, then the destroys that are due.
        public static void Frame()
        {
            Input.BeginFrame();
            Time.Advance(FrameStep);
            RunAsyncOps();
            while (Time.NextFixedStep())
            {
                Time.inFixedStep = true;
                Lifecycle.Run("FixedUpdate");
                Raise(FixedStep);
                Coroutines.Resume(Coroutines.Fixed);
                Time.inFixedStep = false;
            }
            Lifecycle.Run("Update");
            Coroutines.Resume(Coroutines.Update);
            Raise(UpdateStep);
            Lifecycle.Run("LateUpdate");
            RunInvokes();
            RunDestroys();
            Input.EndFrame();
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        // Enough frames for s seconds of real time.
        public static void Seconds(float s)
        {
            Frames((int)Math.Ceiling(s / FrameStep - 1e-4));
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        // A tap on the active object whose path ends with the given one (see UI/ScreenText.cs): false if there is none.
        public static bool Click(string path)
        {
            var go = UI.ScreenText.Find(path);
            if (go == null)
            {
                return false;
            }
            EventSystems.Pointer.Click(go);
            return true;
        }

        public static bool Drag(string path, float dx, float dy)
        {
            var go = UI.ScreenText.Find(path);
            if (go == null)
            {
                return false;
            }
            EventSystems.Pointer.Drag(go, dx, dy);
            return true;
        }

        // Enters the text into the object's InputField and ends the edit.
        public static bool Type(string path, string text)
        {
            var go = UI.ScreenText.Find(path);
            var field = go?.GetComponent<UI.InputField>();
            if (go != null && field == null)
            {
                Console.WriteLine("error: no input field at " + path);
            }
            else if (field != null)
            {
                field.text = text;
                field.onEndEdit.Invoke(field.text);
            }
            return field != null;
        }

        // What the screen shows, a line an object.
        public static string ScreenText()
        {
            return UI.ScreenText.Describe();
        }

        // OnApplicationQuit on every active behaviour, then, as in Unity, every live object is destroyed (OnDisable,
        // OnDestroy), then the Quitting hook (PlayerPrefs saves).
        public static void Quit()
        {
            Lifecycle.Broadcast("OnApplicationQuit");
            foreach (var t in Transform.roots.ToArray())
            {
                if (t.go.live && t.go)
                {
                    Object.Kill(t.go);
                }
            }
            Raise(Quitting);
            HasQuit = true;
        }

        // Forgets every object (they all compare equal to null) and all static stand-in state.
        public static void Reset()
        {
            foreach (var o in Object.all.Values.ToArray())
            {
                o.destroyed = true;
            }
            Object.all.Clear();
            Transform.roots.Clear();
            Lifecycle.behaviours.Clear();
            Lifecycle.pendingStart.Clear();
            Coroutines.Reset();
            invokes.Clear();
            destroyQueue.Clear();
            asyncOps.Clear();
            Scene.Reset();
            Time.Reset();
            Input.Reset();
            HasQuit = false;
            Raise(OnReset);
        }

        static void Raise(Action hook)
        {
            if (hook == null)
            {
                return;
            }
            foreach (Action a in hook.GetInvocationList())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Lifecycle.Log(e);
                }
            }
        }

        static void RunAsyncOps()
        {
            foreach (var (op, step) in asyncOps.ToArray())
            {
                try
                {
                    op.progress = step();
                }
                catch (Exception e)
                {
                    Lifecycle.Log(e);
                    op.progress = 1f;
                }
                if (op.progress >= 1f)
                {
                    op.isDone = true;
                    asyncOps.Remove((op, step));
                }
            }
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.OrderBy(i => i.due).ToArray())
            {
                if (inv.due > Time.timeD + 1e-6 || !invokes.Contains(inv))
                {
                    continue;
                }
                invokes.Remove(inv);
                if (!inv.owner.destroyed)
                {
                    Lifecycle.Call(inv.owner, inv.method);
                }
            }
        }

        static void RunDestroys()
        {
            var due = destroyQueue.Where(d => d.at <= Time.timeD + 1e-6).ToArray();
            destroyQueue.RemoveAll(d => d.at <= Time.timeD + 1e-6);
            foreach (var (obj, at) in due)
            {
                if (obj)
                {
                    Object.Kill(obj);
                }
            }
        }
    }
}
