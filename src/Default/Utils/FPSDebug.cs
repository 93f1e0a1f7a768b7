/*
 * Debug component that deactivates its own GameObject on Start and gives the Linq mean of its FPS
 * sample array through AvgFPS.
 */
using UnityEngine.UI;
using System.Linq;
using UnityEngine;

namespace Default.Utils
{
    public class FPSDebug : MonoBehaviour
    {
        private int counter;
        private float[] FPS;
        private float lastFpsCheck;
        private Text text;

        private void Start()
        {
            gameObject.SetActive(false);
        }

        public float AvgFPS
        {
            get
            {
                return FPS.Average();
            }
        }
    }
}
