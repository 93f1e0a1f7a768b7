/*
 * Attaches an affector to each new target that enters the zone and initialises it with the zone's
 * level, weapon and sender. With affectOnce set, the zone then dies on that first target. On death
 * it spawns the explosion prefab, if one is set, at its own position with a random yaw.
 */
using Game.Unit;
using UnityEngine;
using Dordevel;

namespace Game {

    public class AffectorZoneObject : ZoneObject {
        [SerializeField]
        private Affector affector;
        [SerializeField]
        private GameObject explosionPrefab;
        [SerializeField]
        private bool affectOnce = true;
        [SerializeField]
        private bool friendlyTarget = true;
        [SerializeField]
        private bool enemyTarget = true;

        protected override bool FriendlyTarget { get { return friendlyTarget; } }
        protected override bool EnemyTarget { get { return enemyTarget; } }

        private void Awake() {
            onNewTarget.AddListener(OnNewTarget);
			OnDie.AddListener(OnDieExplosion);
		}

		private void OnNewTarget(DestroyableObject target) {
			// The affector is parented to the target's transform, so it follows the target.
			var ef = Instantiate(affector, target.transform);
			ef.Init(target, Level, Weapon, sender);

            if (affectOnce) {
                Die(target);
            }
        }

        private void OnDieExplosion(DestroyableObject victim, DestroyableObject killer) {
			if (explosionPrefab) {
				Instantiate(explosionPrefab, transform.position, Quaternion.Euler(0, UnityEngine.Random.Range(-180, 180), 0));
			}
		}
    }
}
