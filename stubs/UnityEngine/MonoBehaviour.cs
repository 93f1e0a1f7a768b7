// Stand-in for Unity's UnityEngine.MonoBehaviour: lifecycle messages found by name, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onEnabled;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (destroyed || (object)go == null || !go.live || !go.activeInHierarchy)
            {
                // This stub writes the message to standard error. Unity reports the same failure
                // as an error in its own console log. The Invoke and StartCoroutine(string)
                // failures below follow the same pattern.
                Console.Error.WriteLine("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Lifecycle.Find(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Console.Error.WriteLine("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var co = StartCoroutine((IEnumerator)m.Invoke(this, null));
            if (co != null)
            {
                co.method = methodName;
            }
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                Coroutines.Stop(routine);
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in Coroutines.running.ToArray())
            {
                if (co.owner == this && co.routine == routine)
                {
                    Coroutines.Stop(co);
                }
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var co in Coroutines.running.ToArray())
            {
                if (co.owner == this && co.method == methodName)
                {
                    Coroutines.Stop(co);
                }
            }
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        // Calls the parameterless method after time seconds of game time (also while the object is inactive).
        public void Invoke(string methodName, float time)
        {
            if (Lifecycle.Find(GetType(), methodName, 0) == null)
            {
                Console.Error.WriteLine("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Host.invokes.Add(new Invocation { owner = this, method = methodName, due = Time.timeD + time });
        }

        public void CancelInvoke()
        {
            Host.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
        }

        public void CancelInvoke(string methodName)
        {
            Host.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
        }
    }

    internal sealed class Invocation
    {
        internal MonoBehaviour owner;
        internal string method;
        internal double due;
    }

    // The MonoBehaviour messages and the order they come in.
    internal static class Lifecycle
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        // Awoken, not destroyed, in Awake order: the update order.
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();

        // The most derived method of that name (any access) taking argc parameters, else one taking none.
        internal static MethodInfo Find(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methods.TryGetValue(key, out var found))
            {
                return found;
            }
            MethodInfo fallback = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int n = m.GetParameters().Length;
                    if (n == argc)
                    {
                        found = m;
                        break;
                    }
                    if (n == 0 && fallback == null)
                    {
                        fallback = m;
                    }
                }
            }
            found = found ?? fallback;
            methods[key] = found;
            return found;
        }

        // Calls the message if the behaviour has it; an exception is logged as Unity does and the frame goes on.
        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            var m = Find(mb.GetType(), name, args.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>
        /// The exception text goes to standard error. Unity would report it through its console log
        /// as an exception entry.
        /// </summary>
        internal static void Log(Exception e)
        {
            Console.Error.WriteLine(e.ToString());
        }

        // The object became live and active (or the behaviour was enabled): Awake once, then OnEnable if enabled.
        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.dying || !mb.go.live || !mb.go.activeInHierarchy)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                Call(mb, "Awake");
            }
            if (mb.enabledRaw && !mb.onEnabled && !mb.destroyed && !mb.dying && mb.go.live && mb.go.activeInHierarchy)
            {
                mb.onEnabled = true;
                if (!mb.started)
                {
                    pendingStart.Add(mb);
                }
                Call(mb, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (mb.onEnabled)
            {
                mb.onEnabled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void Destroyed(MonoBehaviour mb)
        {
            Coroutines.StopAll(mb);
            Host.invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
            if (mb.awoken)
            {
                Call(mb, "OnDestroy");
            }
            behaviours.Remove(mb);
        }

        // After the object's activity changed: every behaviour below it is woken/enabled or disabled to match.
        internal static void Refresh(GameObject root)
        {
            foreach (var go in root.Hierarchy())
            {
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed)
                    {
                        continue;
                    }
                    if (go.live && go.activeInHierarchy)
                    {
                        Enable(mb);
                    }
                    else
                    {
                        Disable(mb);
                        Coroutines.StopAll(mb);
                    }
                }
            }
        }

        // Start for every behaviour enabled since the last call, before its first Update.
        internal static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var mb in batch)
                {
                    if (mb.started || mb.destroyed || !mb.onEnabled)
                    {
                        continue;
                    }
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine && mb.onEnabled && !mb.destroyed)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
        }

        // FixedUpdate, Update or LateUpdate on every started, enabled behaviour of an active object.
        internal static void Run(string message)
        {
            RunStarts();
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.started && mb.onEnabled && !mb.destroyed && Find(mb.GetType(), message, 0) != null)
                {
                    Call(mb, message);
                }
            }
        }

        // A message to every behaviour of an active live object (OnApplicationQuit).
        internal static void Broadcast(string message)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.go.live && mb.go.activeInHierarchy)
                {
                    Call(mb, message);
                }
            }
        }
    }
}
