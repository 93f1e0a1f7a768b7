// Stands in for UnityEngine.Events: UnityAction delegates, UnityEvent and UnityEvent<T0..T3> with runtime and persistent listeners.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    internal enum PersistentArgKind { None, Object, String, Number, Bool, Value }

    // A listener set in a scene or prefab file: the method is found by name on the target when the event is invoked.
    // Serializable with plain fields, so copying an object (Instantiate) copies it and points its target into the copy.
    [Serializable]
    internal sealed class PersistentCall
    {
        public Object target;
        public string method;
        public PersistentArgKind argKind;
        public Object objectArg;
        public string stringArg;
        public double numberArg;
        public bool boolArg;
        public object valueArg;

        public object Arg
        {
            get
            {
                switch (argKind)
                {
                    case PersistentArgKind.Object: return objectArg;
                    case PersistentArgKind.String: return stringArg;
                    case PersistentArgKind.Number: return numberArg;
                    case PersistentArgKind.Bool: return boolArg;
                    case PersistentArgKind.Value: return valueArg;
                    default: return null;
                }
            }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> runtimeCalls = new List<Delegate>();

        // For the asset/scene loader: a listener calling `method` on target (a GameObject: the first of its
        // components that has it, else the GameObject), with arg when hasArg, otherwise with the event's own arguments.
        internal void AddPersistent(Object target, string method, object arg, bool hasArg)
        {
            var call = new PersistentCall { target = target, method = method };
            if (hasArg)
            {
                // Unity keeps a persistent argument only as an Object, int, float, string or bool,
                // but this stub takes more. An enum is kept as its name and parsed back,
                // case-insensitively, into the parameter's enum type. Any numeric type is kept as
                // a double, and any other value is kept as it is.
                switch (arg)
                {
                    case null: call.argKind = PersistentArgKind.Object; break;
                    case Object o: call.argKind = PersistentArgKind.Object; call.objectArg = o; break;
                    case bool b: call.argKind = PersistentArgKind.Bool; call.boolArg = b; break;
                    case string s: call.argKind = PersistentArgKind.String; call.stringArg = s; break;
                    case Enum e: call.argKind = PersistentArgKind.String; call.stringArg = e.ToString(); break;
                    case IConvertible n when n.GetTypeCode() >= TypeCode.SByte && n.GetTypeCode() <= TypeCode.Decimal:
                        call.argKind = PersistentArgKind.Number; call.numberArg = Convert.ToDouble(arg, CultureInfo.InvariantCulture); break;
                    default: call.argKind = PersistentArgKind.Value; call.valueArg = arg; break;
                }
            }
            (persistentCalls ??= new List<PersistentCall>()).Add(call);
        }

        protected void AddCall(Delegate call)
        {
            if (call != null)
            {
                (runtimeCalls ??= new List<Delegate>()).Add(call);
            }
        }

        protected void RemoveCall(Delegate call)
        {
            runtimeCalls?.RemoveAll(d => d.Equals(call));
        }

        // Persistent listeners first, then a snapshot of the runtime ones (so listeners added or removed meanwhile
        // take effect from the next invoke).
        protected Delegate[] PrepareInvoke(Type[] argTypes, object[] args)
        {
            if (persistentCalls != null && persistentCalls.Count > 0)
            {
                foreach (var call in persistentCalls.ToArray())
                {
                    InvokePersistent(call, argTypes, args);
                }
            }
            return runtimeCalls == null || runtimeCalls.Count == 0 ? Array.Empty<Delegate>() : runtimeCalls.ToArray();
        }

        static void InvokePersistent(PersistentCall call, Type[] argTypes, object[] args)
        {
            if (call.target == null || string.IsNullOrEmpty(call.method))
            {
                return;
            }
            var receivers = new List<object>();
            // Unity calls a persistent method only on the target object itself. Here a GameObject
            // target first offers the call to its components, in their order, and the first one
            // with a fitting method takes it.
            if (call.target is GameObject go)
            {
                receivers.AddRange(go.GetComponents<Component>());
            }
            receivers.Add(call.target);
            foreach (object receiver in receivers)
            {
                if (receiver is Object o && o == null)
                {
                    continue;
                }
                MethodInfo method = FindMethod(receiver.GetType(), call, argTypes, out object[] callArgs, args);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(receiver, callArgs);
                    }
                    catch (TargetInvocationException e) when (e.InnerException != null)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                    return;
                }
            }
            Debug.LogWarning("UnityEvent: no method " + call.method + " on " + call.target.name);
        }

        static MethodInfo FindMethod(Type type, PersistentCall call, Type[] argTypes, out object[] callArgs, object[] eventArgs)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            MethodInfo parameterless = null;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != call.method || m.ContainsGenericParameters)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (call.argKind != PersistentArgKind.None)
                    {
                        if (ps.Length == 1 && TryConvert(call.Arg, ps[0].ParameterType, out object value))
                        {
                            callArgs = new[] { value };
                            return m;
                        }
                        continue;
                    }
                    if (ps.Length == 0)
                    {
                        parameterless ??= m;
                    }
                    else if (ps.Length == argTypes.Length && Matches(ps, argTypes))
                    {
                        callArgs = eventArgs;
                        return m;
                    }
                }
            }
            callArgs = Array.Empty<object>();
            return parameterless;
        }

        static bool Matches(ParameterInfo[] ps, Type[] argTypes)
        {
            for (int i = 0; i < ps.Length; i++)
            {
                if (!ps[i].ParameterType.IsAssignableFrom(argTypes[i]))
                {
                    return false;
                }
            }
            return true;
        }

        static bool TryConvert(object value, Type type, out object result)
        {
            result = value;
            if (value == null || (value is Object o && o == null))
            {
                result = null;
                return !type.IsValueType;
            }
            if (type.IsInstanceOfType(value))
            {
                return true;
            }
            if (value is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                result = Array.Find(go.GetComponents<Component>(), type.IsInstanceOfType);
                return result != null;
            }
            if (value is Component c && type == typeof(GameObject))
            {
                result = c.gameObject;
                return true;
            }
            try
            {
                if (type.IsEnum)
                {
                    result = value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    return true;
                }
                if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal))
                {
                    result = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        static readonly Type[] ArgTypes = Type.EmptyTypes;

        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            foreach (Delegate d in PrepareInvoke(ArgTypes, Array.Empty<object>()))
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        static readonly Type[] ArgTypes = { typeof(T0) };

        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in PrepareInvoke(ArgTypes, new object[] { arg0 }))
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        static readonly Type[] ArgTypes = { typeof(T0), typeof(T1) };

        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in PrepareInvoke(ArgTypes, new object[] { arg0, arg1 }))
            {
                ((UnityAction<T0, T1>)d)(arg0, arg1);
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        static readonly Type[] ArgTypes = { typeof(T0), typeof(T1), typeof(T2) };

        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (Delegate d in PrepareInvoke(ArgTypes, new object[] { arg0, arg1, arg2 }))
            {
                ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        static readonly Type[] ArgTypes = { typeof(T0), typeof(T1), typeof(T2), typeof(T3) };

        public void AddListener(UnityAction<T0, T1, T2, T3> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { RemoveCall(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            foreach (Delegate d in PrepareInvoke(ArgTypes, new object[] { arg0, arg1, arg2, arg3 }))
            {
                ((UnityAction<T0, T1, T2, T3>)d)(arg0, arg1, arg2, arg3);
            }
        }
    }
}
