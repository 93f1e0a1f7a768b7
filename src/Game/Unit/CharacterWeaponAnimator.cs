using UnityEngine;

namespace Game.Unit
{
	/// <summary>
	/// Feeds the body's weapon state to its Animator: which gun is in hand, where it aims, and
	/// each shot.
	/// </summary>
	[RequireComponent(typeof(Animator))]
	public class CharacterWeaponAnimator : MonoBehaviour
	{
		private static readonly int PropGunInHand = Animator.StringToHash("GunInHand");
		private static readonly int PropWeaponId = Animator.StringToHash("WeaponId");
		private static readonly int PropAimAngle = Animator.StringToHash("AimAngle");
		private static readonly int PropShoot = Animator.StringToHash("Shoot");

		private Animator animator;

		private void Awake()
		{
			animator = GetComponent<Animator>();
		}

		public void SetGunInHand(bool inHand, int weaponId)
		{
			animator.SetBool(PropGunInHand, inHand);
			animator.SetInteger(PropWeaponId, weaponId);
		}

		/// <summary>
		/// The aim as an angle from the body's facing, in degrees around the vertical axis.
		/// </summary>
		public void SetAimDirection(Vector3 direction)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * direction;
			animator.SetFloat(PropAimAngle, Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg);
		}

		public void Shoot()
		{
			animator.SetTrigger(PropShoot);
		}
	}
}
