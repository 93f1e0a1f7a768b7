using UnityEngine.Events;

namespace Default.Utils
{
    /// <summary>
    /// Concrete UnityEvents, so code-side events need no subclass of their own for each signature.
    /// </summary>
    public class Event<T0> : UnityEvent<T0>
    {
    }

    public class Event<T0, T1> : UnityEvent<T0, T1>
    {
    }

    public class Event<T0, T1, T2> : UnityEvent<T0, T1, T2>
    {
    }
}
