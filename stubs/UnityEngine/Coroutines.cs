// Stand-in for Unity's coroutine scheduler and yield instructions (Coroutine, WaitForSeconds, WaitUntil, AsyncOperation...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal object wait;
        internal double until;
        internal Coroutine child;
        internal bool done;
        internal int stepFrame;

        internal Coroutine()
        {
        }
    }

    // Scaled game time.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    // Unscaled time; the wait starts when it is first asked, so one instance can be yielded again.
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float waitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (waitUntil < 0f)
                {
                    waitUntil = Time.realtimeSinceStartup + waitTime;
                }
                // The wait ends once real time is within 1e-5 seconds of the deadline, whereas
                // Unity's own check has no such margin and waits for the deadline itself.
                bool wait = Time.realtimeSinceStartup < waitUntil - 1e-5f;
                if (!wait)
                {
                    waitUntil = -1f;
                }
                return wait;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    // Something a coroutine can yield that another stand-in finishes (WWW, AsyncOperation): waited on while KeepWaiting.
    internal interface IPendingYield
    {
        bool KeepWaiting { get; }
    }

    public class AsyncOperation : YieldInstruction, IPendingYield
    {
        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;

        bool IPendingYield.KeepWaiting
        {
            get { return !isDone; }
        }

        // step runs once a frame (at its start) until it returns 1 or more; its result is the progress.
        internal void Run(Func<float> step)
        {
            Host.asyncOps.Add((this, step));
        }
    }

    internal static class Coroutines
    {
        internal const int Fixed = 0;
        internal const int Update = 1;

        internal static readonly List<Coroutine> running = new List<Coroutine>();

        // Runs the routine at once up to its first yield.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var co = new Coroutine { owner = owner, routine = routine, method = method };
            running.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                co.stepFrame = Time.frameCount;
                co.wait = null;
                co.child = null;
                bool more;
                try
                {
                    more = co.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Lifecycle.Log(e);
                    more = false;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    Finish(co);
                    return;
                }
                var y = co.routine.Current;
                if (y is WaitForSeconds w)
                {
                    co.wait = w;
                    co.until = Time.timeD + w.seconds;
                    return;
                }
                if (y is Coroutine c)
                {
                    if (c.done)
                    {
                        continue;
                    }
                    co.wait = c;
                    return;
                }
                if (y is CustomYieldInstruction || y is IPendingYield)
                {
                    if (!KeepWaiting(y))
                    {
                        continue;
                    }
                    co.wait = y;
                    return;
                }
                if (y is IEnumerator nested)
                {
                    var child = Start(co.owner, nested, null);
                    if (child.done)
                    {
                        continue;
                    }
                    co.wait = child;
                    co.child = child;
                    return;
                }
                co.wait = y;
                return;
            }
        }

        static bool KeepWaiting(object y)
        {
            try
            {
                return y is CustomYieldInstruction custom ? custom.keepWaiting : ((IPendingYield)y).KeepWaiting;
            }
            catch (Exception e)
            {
                Lifecycle.Log(e);
                return false;
            }
        }

        // A finished coroutine resumes the ones waiting for it at once.
        static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
            foreach (var waiter in running.ToArray())
            {
                if (!waiter.done && waiter.wait == co)
                {
                    Step(waiter);
                }
            }
        }

        internal static void Stop(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
            if (co.child != null)
            {
                Stop(co.child);
            }
        }

        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (var co in running.ToArray())
            {
                if (ReferenceEquals(co.owner, mb))
                {
                    Stop(co);
                }
            }
        }

        // Resumes what waits for this point of the frame: Fixed after FixedUpdate, Update after Update.
        internal static void Resume(int point)
        {
            foreach (var co in running.ToArray())
            {
                if (!co.done && Ready(co, point))
                {
                    Step(co);
                }
            }
        }

        static bool Ready(Coroutine co, int point)
        {
            var y = co.wait;
            if (point == Fixed)
            {
                return y is WaitForFixedUpdate;
            }
            if (y is WaitForFixedUpdate || co.stepFrame == Time.frameCount)
            {
                return false;
            }
            if (y is WaitForSeconds)
            {
                return Time.timeD + 1e-6 >= co.until;
            }
            if (y is Coroutine c)
            {
                return c.done;
            }
            if (y is CustomYieldInstruction || y is IPendingYield)
            {
                return !KeepWaiting(y);
            }
            return true;
        }

        internal static void Reset()
        {
            foreach (var co in running)
            {
                co.done = true;
            }
            running.Clear();
        }
    }
}
