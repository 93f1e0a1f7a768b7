/*
 * Turns movement requests into rigidbody velocity: Move sums the requested velocities during a
 * step while the unit is active and alive, and FixedUpdate sets the body velocity to that sum
 * times the MoveSpeed param, then clears it. Look eases the rotation toward a direction with a
 * fixed offset, and enabling or disabling the component toggles kinematic mode and every child
 * collider.
 */
using UnityEngine;

namespace Game.Unit {
    public class UnitPhysics : MonoBehaviour {
        /// <summary>
        /// Rotates transform.forward by +10 degrees about Y, which cancels the -10 degree offset
        /// that Look applies.
        /// </summary>
        public Vector3 Forward => Quaternion.Euler(0f, -forwardOffsetAngle, 0f) * transform.forward;

        private const float defaultBodyMass = 50f;
        private const float forwardOffsetAngle = -10f;
        
        public Rigidbody Body { get; private set; } = null;

        private UnitObject unit;

        private Vector3 accumulatedVelocity;

        public void Init(UnitObject unit) {
            this.unit = unit;

            Body = GetComponent<Rigidbody>();
            if (Body == null) {
                Body = gameObject.AddComponent<Rigidbody>();
            }

            Body.mass = defaultBodyMass;
            Body.drag = 0.1f;
            Body.angularDrag = 0.2f;
            Body.useGravity = true;
            Body.interpolation = RigidbodyInterpolation.Interpolate;
            Body.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;
            // Y position is frozen, so gravity cannot change the height and only horizontal motion
            // remains.
            Body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;

            Enable(true);
        }

        public void Move(Vector3 velocity) {
            if (unit.UnitController.IsActive == false || unit.UnitController.IsAlive == false) return;
            
            accumulatedVelocity += velocity;
        }

        public void Look(Vector3 direction) {
            var look = Quaternion.Euler(0, forwardOffsetAngle, 0) * Quaternion.LookRotation(direction);
            // A lerp factor of deltaTime * 10 covers a fifth of the remaining angle in each 0.02 s
            // step.
            Body.MoveRotation(Quaternion.Lerp(Body.rotation, look, Time.deltaTime * 10f));
        }

        private void FixedUpdate() {
            // The velocity is replaced each step, so the unit stops when nothing calls Move; one
            // Move of (1,0,0) with MoveSpeed 5 gives (5,0,0).
            Body.velocity = accumulatedVelocity * unit.UnitParams[UnitParams.ParamType.MoveSpeed];
            accumulatedVelocity = Vector3.zero;
        }

        private void OnEnable() {
            Enable(true);
        }

        private void OnDisable() {
            Enable(false);
        }

        private void Enable(bool value) {
            if (Body) Body.isKinematic = !value;
            var colliders = GetComponentsInChildren<Collider>();
            foreach (var x in colliders) {
                x.enabled = value;
            }
        }

        private void OnDrawGizmosSelected() {
            Gizmos.color = unit != GameInfo.PlayerUnit ? Color.blue : Color.white;

            Gizmos.DrawLine(Vector3.up + unit.UnitController.Center,
                Vector3.up + unit.UnitController.Center + Body.velocity);
        }
    }
}
