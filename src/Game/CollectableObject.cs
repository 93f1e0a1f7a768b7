using Default.Utils;
using Game.Unit;
using UnityEngine;

namespace Game {
    /// <summary>
    /// A pickup on the map: a living unit that enters its trigger while it is shown collects it.
    /// </summary>
    public abstract class CollectableObject : MonoBehaviour {
        public readonly Event<CollectableObject, UnitObject> OnCollect = new Event<CollectableObject, UnitObject>();

        public abstract void Collect(UnitObject unit);

        public void Show() {
            gameObject.SetActive(true);
        }

        public void Hide() {
            gameObject.SetActive(false);
        }

        private void OnTriggerEnter(Collider other) {
            // A unit reaching it through two colliders at once collects it only once.
            UnitController unit = DestroyableObjectCollider.Find(other) as UnitController;
            if (!isActiveAndEnabled || unit == null || !unit.IsAlive) {
                return;
            }

            UnitObject unitObject = unit.GetComponent<UnitObject>();
            Collect(unitObject);
            OnCollect.Invoke(this, unitObject);
        }
    }
}
