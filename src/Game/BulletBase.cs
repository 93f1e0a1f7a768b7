using Game.Unit;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A pooled projectile: flies straight each physics step, damages the first object of another
	/// team in its way, and ends on a hit or past its range.
	/// </summary>
	public class BulletBase : MonoBehaviour
	{
		[SerializeField] protected TrailRenderer trail;

		protected DestroyableObject sender;
		protected Weapon weapon;
		protected float speed;
		protected int level;
		protected int senderTeam;
		protected float range;
		protected Vector3 startPosition;
		protected Vector3 velocity;
		protected bool firstMove;

		public bool IsActive { get; protected set; }

		public void Launch(Vector3 position, Vector3 direction, int level, int team, float speed, float range, Weapon weapon, DestroyableObject sender)
		{
			this.weapon = weapon;
			velocity = direction.normalized * speed;
			LaunchInit(position, level, team, speed, range, sender);
		}

		protected virtual void LaunchInit(Vector3 startPos, int level, int senderTeam, float speed, float range, DestroyableObject sender = null)
		{
			IsActive = true;
			this.sender = sender;
			this.speed = speed;
			this.level = level;
			this.senderTeam = senderTeam;
			this.range = range;
			startPosition = startPos;

			transform.position = startPos;
			if (velocity.sqrMagnitude > 0f)
			{
				transform.rotation = Quaternion.LookRotation(velocity);
			}

			trail.Clear();
			gameObject.SetActive(true);

			firstMove = true;
		}

		protected virtual void FixedUpdate()
		{
			if (!IsActive)
			{
				return;
			}

			// The trail starts from the muzzle, not from where the pooled bullet was last seen.
			if (firstMove)
			{
				trail.Clear();
				firstMove = false;
			}

			Vector3 position = transform.position;
			float step = speed * Time.fixedDeltaTime;
			RaycastHit[] hits = Physics.RaycastAll(position, velocity, step, Data.HitMasks.BulletHit);
			Default.Utils.Utils.SortRaycastResult(hits);

			for (int i = 0; i < hits.Length; i++)
			{
				DestroyableObject target;
				// The sender and its teammates are flown through; anything else stops the bullet.
				if (ColliderToTarget(hits[i].collider, out target) && (target == sender || (senderTeam != -1 && target.Team == senderTeam)))
				{
					continue;
				}

				transform.position = hits[i].point;
				Hit(target, hits[i].point);
				return;
			}

			transform.position = position + velocity.normalized * step;

			if ((transform.position - startPosition).magnitude >= range)
			{
				Hit(null, transform.position);
			}
		}

		/// <summary>
		/// Ends the bullet with a hit effect at point. A live target of another team takes the
		/// weapon's damage for the bullet's level; the result tells whether it did.
		/// </summary>
		protected virtual bool Hit(DestroyableObject target, Vector3 point)
		{
			bool damaged = false;

			if (target != null && target.IsAlive && (senderTeam == -1 || target.Team != senderTeam))
			{
				target.Hit(weapon.GetDamage(level), sender);
				damaged = true;
			}

			ExplosionController.Show(ExplosionController.ExplosionType.Bullet, point);

			IsActive = false;
			gameObject.SetActive(false);

			return damaged;
		}

		protected bool ColliderToTarget(Collider collider, out DestroyableObject target)
		{
			target = DestroyableObjectCollider.Find(collider);
			return target != null;
		}
	}
}
