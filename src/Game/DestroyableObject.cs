using Default.Utils;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Anything with health that weapons can hit: units and placed zones. Health runs from
	/// maxHealth down to zero; reaching zero kills the object once and tells its killer.
	/// </summary>
	public class DestroyableObject : MonoBehaviour
	{
		public readonly Event<DestroyableObject> OnInit = new Event<DestroyableObject>();
		public readonly Event<DestroyableObject, DestroyableObject, float> OnHit = new Event<DestroyableObject, DestroyableObject, float>();
		public readonly Event<DestroyableObject, DestroyableObject> OnDie = new Event<DestroyableObject, DestroyableObject>();

		protected bool initialized;
		protected float maxHealth = 1f;
		protected bool isActive;

		private float health;

		public int Team { get; private set; }
		public string Name { get; private set; }

		/// <summary>
		/// An inactive object is still hit and killed, but does not move or act (stun).
		/// </summary>
		public bool IsActive
		{
			get { return isActive; }
			set { isActive = value; }
		}

		public bool IsAlive => health > 0f;

		public float HealthAmount => health / maxHealth;

		public Vector3 Center => transform.position;

		/// <summary>
		/// Brings the object to life with full health; called again on each respawn.
		/// </summary>
		public virtual void Init()
		{
			health = maxHealth;
			isActive = true;
			initialized = true;
			OnInit.Invoke(this);
		}

		public void SetTeam(int team)
		{
			Team = team;
		}

		public void SetName(string name)
		{
			Name = name;
		}

		public virtual void Hit(float damage, DestroyableObject from)
		{
			if (!IsAlive)
			{
				return;
			}

			health = Mathf.Max(0f, health - damage);
			OnHit.Invoke(this, from, damage);

			if (!IsAlive)
			{
				Die(from);
			}
		}

		/// <summary>
		/// Restores health up to the maximum, with the heal effect when showEffect is set. A shield
		/// heals from inside OnHit, before a hit to zero health is counted as a death.
		/// </summary>
		public virtual void Heal(float amount, DestroyableObject from, bool showEffect)
		{
			health = Mathf.Min(maxHealth, health + amount);

			if (showEffect)
			{
				ExplosionController.Show(ExplosionController.ExplosionType.PickHeal, transform, true);
			}
		}

		protected virtual void Die(DestroyableObject killer)
		{
			health = 0f;
			isActive = false;
			OnDie.Invoke(this, killer);
		}
	}
}
