using UnityEngine;

namespace Default.Utils
{
    /// <summary>
    /// A behaviour with no logic of its own: static code hosts its coroutines on it.
    /// </summary>
    public class EmptyBehaviour : MonoBehaviour
    {
    }
}
