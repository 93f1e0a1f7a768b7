/*
 * Manages one collectable on the map. It shows the collectable at start or after an initial delay,
 * hides it when collected, and shows it again after respDelay. One coroutine handle is kept so
 * that starting a new timer always stops the pending one first.
 */
using System.Collections;
using UnityEngine;

namespace Game
{
    public class CollectablePlace : MonoBehaviour
    {
        [SerializeField]
        private float respDelay = 0;
        [SerializeField]
        private float firstRespTime = 0;
        [SerializeField]
        public CollectableObject Object;

        private Coroutine respCoroutine;
        private bool initialized;

        /// <summary>
        /// Runs only once, so the collect listener is never added twice. Example: firstRespTime 0
        /// shows the object at once; firstRespTime 3 hides it and shows it after 3 seconds.
        /// </summary>
        public void Init() {
            if (initialized) {
                return;
            }

            Object.OnCollect.AddListener(OnCollect);

            if (respCoroutine != null) {
                StopCoroutine(respCoroutine);
            }

            if (firstRespTime <= 0) {
                 Object.Show();
            } else {
                Object.Hide();
                StartRespTimer(firstRespTime);
            }

            initialized = true;
        }

        private void StartRespTimer(float delay) {
            if (respCoroutine != null) {
                StopCoroutine(respCoroutine);
            }

            respCoroutine = StartCoroutine(RespCoroutine(delay));
        }
        private IEnumerator RespCoroutine(float delay) {
            yield return new WaitForSeconds(delay);

            Resp();
        }

        private void Resp() {
            Object.Show();
        }

        private void OnCollect(CollectableObject obj, Unit.UnitObject unit) {
            // The handler receives the collected object, and it ignores any collectable other than
            // the one this place owns.
            if (obj != Object) {
                return;
            }

            Object.Hide();

            StartRespTimer(respDelay);
        }
    }
}
