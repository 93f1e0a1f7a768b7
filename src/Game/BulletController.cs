using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Pools bullets per type. Each type's prefab is loaded from Resources/Bullets by the type's
	/// name; a bullet in flight is active, and an inactive one is reused by the next launch.
	/// </summary>
	public class BulletController : MonoBehaviour
	{
		public enum BulletsType
		{
			Bullet,
			Grenade,
			PoisonBullet,
			SlowBullet,
			StunBullet
		}

		static BulletController instance;

		readonly Dictionary<BulletsType, List<BulletBase>> pools = new Dictionary<BulletsType, List<BulletBase>>();

		/// <summary>
		/// Creates the controller for the scene once, and stops every bullet still flying.
		/// </summary>
		public static void Init()
		{
			if (instance == null)
			{
				instance = new GameObject("BulletController").AddComponent<BulletController>();
			}

			foreach (List<BulletBase> pool in instance.pools.Values)
			{
				foreach (BulletBase bullet in pool)
				{
					bullet.gameObject.SetActive(false);
				}
			}
		}

		public static void Launch(BulletsType type, Vector3 position, Vector3 direction, int level, int team, float speed, float range, Weapon weapon, DestroyableObject sender)
		{
			if (instance == null)
			{
				Init();
			}

			instance.GetBullet(type).Launch(position, direction, level, team, speed, range, weapon, sender);
		}

		BulletBase GetBullet(BulletsType type)
		{
			List<BulletBase> pool;
			if (!pools.TryGetValue(type, out pool))
			{
				pool = new List<BulletBase>();
				pools.Add(type, pool);
			}

			foreach (BulletBase bullet in pool)
			{
				if (!bullet.gameObject.activeSelf)
				{
					return bullet;
				}
			}

			BulletBase newBullet = Instantiate(Resources.Load<BulletBase>("Bullets/" + type), transform);
			newBullet.gameObject.SetActive(false);
			pool.Add(newBullet);
			return newBullet;
		}

		void OnDestroy()
		{
			instance = null;
		}
	}
}
