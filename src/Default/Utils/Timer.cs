using UnityEngine;

namespace Default.Utils
{
    /// <summary>
    /// A countdown label; the case views keep it hidden.
    /// </summary>
    public class Timer : MonoBehaviour
    {
        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
