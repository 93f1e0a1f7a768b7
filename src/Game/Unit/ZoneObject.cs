using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Unit
{
	/// <summary>
	/// A zone placed by a weapon: a trigger that lasts the weapon's PlaceTime. Each object that
	/// enters it is a new target once; by default an enemy target takes the weapon's damage.
	/// </summary>
	public class ZoneObject : DestroyableObject
	{
		protected readonly UnityEvent<DestroyableObject> onNewTarget = new Default.Utils.Event<DestroyableObject>();

		protected DestroyableObject sender;

		private readonly HashSet<DestroyableObject> targets = new HashSet<DestroyableObject>();

		private float dieTime;

		protected virtual bool FriendlyTarget { get { return false; } }
		protected virtual bool EnemyTarget { get { return true; } }

		protected int Level { get; private set; }
		protected Weapon Weapon { get; private set; }

		public void Init(Vector3 position, Vector3 eulerAngles, float scale, int level, Weapon weapon, DestroyableObject sender)
		{
			transform.position = position;
			transform.eulerAngles = eulerAngles;
			transform.localScale = Vector3.one * scale;

			Level = level;
			Weapon = weapon;
			this.sender = sender;
			SetTeam(sender != null ? sender.Team : -1);
			dieTime = Time.fixedTime + weapon.PlaceTime;

			targets.Clear();
			Init();
		}

		private void FixedUpdate()
		{
			if (IsAlive && Time.fixedTime >= dieTime)
			{
				Die(null);
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			if (!IsAlive)
			{
				return;
			}

			DestroyableObject target = DestroyableObjectCollider.Find(other);
			if (target == null || target == this || !target.IsAlive || targets.Contains(target))
			{
				return;
			}

			bool friendly = target.Team == Team;
			if (friendly ? !FriendlyTarget : !EnemyTarget)
			{
				return;
			}

			targets.Add(target);
			onNewTarget.Invoke(target);
		}

		/// <summary>
		/// The base zone damages each new target; a subclass with an Awake of its own replaces
		/// this, as Unity calls only the most derived Awake.
		/// </summary>
		private void Awake()
		{
			onNewTarget.AddListener(target => target.Hit(Weapon.GetDamage(Level), sender));
		}

		protected override void Die(DestroyableObject killer)
		{
			base.Die(killer);
			Destroy(gameObject);
		}
	}
}
