/*
 * Physics-driven grenade that explodes after enough bounces, on touching an enemy destroyable, or
 * when its timer runs out. LaunchInit resets the pooled object, schedules the timed Explode and
 * hands motion to the Rigidbody. Collisions then count bounces and may call Explode early. Explode
 * either spawns the damage zone or deals area damage itself, and both paths end with Hit(null,
 * position).
 */
using UnityEngine;
using Game.Unit;

namespace Game
{
    [RequireComponent(typeof(Rigidbody))]
    public class BulletGrenade : BulletBase
    {
        [SerializeField] private ZoneObject damageObject;
        [SerializeField, Range(0, 100)] private int bouncesToExplode = 1;
        [SerializeField, Range(0f, 30f)] private float timeToExplode = 5f;
        [SerializeField, Range(1f, 10f)] private float explosionRadius = 1f;
        [SerializeField] private Affector affectorPrefab;


        Rigidbody body;
        int bouncesCount;


        protected override void LaunchInit (Vector3 startPos, int level, int senderTeam, float speed, float range, DestroyableObject sender = null)
        {
            body = GetComponent<Rigidbody> ();

            bouncesCount = 0;
            // Cancels any Explode still pending from an earlier launch of this pooled grenade
            // before the new timer is set.
            CancelInvoke ();

            IsActive = true;
            this.sender = sender;
            this.speed = speed;
            this.level = level;
            this.senderTeam = senderTeam;
            this.range = range;
            startPosition = startPos;

            Invoke ("Explode", timeToExplode);

            transform.position = startPos;
            transform.rotation = Random.rotation;

            body.velocity = velocity;
            body.angularVelocity = new Vector3 (Random.Range (-90, 90), Random.Range (-90, 90), Random.Range (-90, 90));

            trail.Clear ();
            trail.transform.position = startPos;
            trail.gameObject.SetActive (true);
            gameObject.SetActive (true);

            firstMove = true;
        }

        protected override void FixedUpdate ()
        {
            // base.FixedUpdate is not called, so the Rigidbody moves the grenade and this only
            // keeps the trail on it.
            trail.transform.position = transform.position;
        }

        void OnCollisionEnter (Collision collision)
        {
            if (!IsActive)
            {
                return;
            }

            DestroyableObject tnk = collision.gameObject.GetComponent<DestroyableObject> ();

            if (tnk == null)
            {
                DestroyableObjectCollider col = collision.gameObject.GetComponent<DestroyableObjectCollider> ();

                if (col)
                {
                    tnk = col.Object;
                }
            }

            // Any contact except one with the sender counts as a bounce. With bouncesToExplode 1,
            // the first wall hit makes the count 1 and the second makes it 2, which exceeds the
            // limit.
            if (tnk == null || tnk != sender)
            {
                ++bouncesCount;
            }

            // Touching a destroyable of another team explodes at once. When senderTeam is -1,
            // touching any destroyable does, the sender included.
            if (bouncesCount > bouncesToExplode || (tnk && (this.senderTeam == -1 || this.senderTeam != tnk.Team)))
            {
                Explode ();
            }
        }




        protected virtual void Explode()
        {
            // Stops the timed Explode from firing a second time.
            CancelInvoke();

            if (damageObject)
            {
                // With a damage zone set, the zone does the damaging and the sphere check below is
                // skipped.
                ZoneObject obj = Instantiate(damageObject, transform.position, Quaternion.identity);
                obj.Init(transform.position, Vector3.zero, 1, level, weapon, sender);

                Hit(null, transform.position);

                return;
            }

            Collider[] targets = Physics.OverlapSphere(transform.position, explosionRadius, Data.HitMasks.BulletHit);

            for(int i = 0; i < targets.Length; ++i)
            {
                RaycastHit hit;
                // The ray aims at the collider's closest point and deals damage only if that
                // collider is the first thing it hits. Another BulletHit collider in between
                // therefore shields the target, and each overlapping collider is checked on its
                // own.
                if(Physics.Raycast(transform.position, targets[i].ClosestPoint(transform.position) - transform.position,
                    out hit, explosionRadius, Data.HitMasks.BulletHit))
                {

                    if(hit.collider == targets[i])
                    {
                        DestroyableObject obj;
                        bool exist = ColliderToTarget(targets[i], out obj);
                        // Same-team targets take no damage and get no affector; a grenade of team -1
                        // hits every target.
                        if(exist && obj != null && (senderTeam == -1 || obj.Team != senderTeam))
                        {
                            obj.Hit(weapon.GetDamage(level), sender);

                            if(affectorPrefab) Instantiate(affectorPrefab, obj.transform).Init(obj, level, weapon, sender);
                        }
                    }
                }
            }

            Hit(null, transform.position);
        }
    }
}
