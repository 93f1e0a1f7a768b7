using UnityEngine;

namespace Game {
    /// <summary>
    /// The battle camera: it follows its target from a fixed offset, looking from the target's
    /// side of the map towards the centre.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class PlayerCamera : MonoBehaviour {
        [SerializeField]
        private Vector3 offset = new Vector3(0f, 12f, -8f);

        private Transform target;
        private Quaternion turn = Quaternion.identity;

        /// <summary>
        /// The view faces mapCenter from where the target stands now, turned a further angle
        /// degrees about the up axis.
        /// </summary>
        public void Show(Transform target, int angle, Vector3 mapCenter) {
            this.target = target;

            Vector3 toCenter = mapCenter - target.position;
            toCenter.y = 0f;
            turn = Quaternion.Euler(0f, angle, 0f) * (toCenter.sqrMagnitude > 0.01f ? Quaternion.LookRotation(toCenter) : Quaternion.identity);

            gameObject.SetActive(true);
            LateUpdate();
        }

        private void LateUpdate() {
            if (target == null) {
                return;
            }

            transform.position = target.position + turn * offset;
            transform.rotation = Quaternion.LookRotation(target.position - transform.position);
        }
    }
}
