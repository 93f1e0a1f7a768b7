/*
 * Feeds a unit's state into the character animators. Start finds the parent UnitObject and
 * disables this component if there is no physics body. It hooks each weapon's shoot start to put
 * that gun in hand and play a shot, and hooks death and init to the Death parameter. Update passes
 * the scaled rigidbody velocity to the movement animator.
 */
using UnityEngine;

namespace Game.Unit
{
	[RequireComponent(typeof(CharacterMovementAnimator), typeof(CharacterWeaponAnimator))]
	[RequireComponent(typeof(Animator))]
	public class BodyAnimator : MonoBehaviour
	{
		[SerializeField] Animator animator;

		private readonly int PropDeath = Animator.StringToHash("Death");

		/// <summary>
		/// Scales velocity for the movement animator; for example, 10 m/s becomes 3.
		/// </summary>
		const float moveNormalizeRatio = 0.3f;

		CharacterMovementAnimator movementAnimator;
		CharacterWeaponAnimator weaponAnimator;
		UnitObject unit;
		Rigidbody body;
		[SerializeField]
		int diesCount = 5;

		void Start()
		{
			movementAnimator = GetComponent<CharacterMovementAnimator>();
			weaponAnimator = GetComponent<CharacterWeaponAnimator>();
			unit = GetComponentInParent<UnitObject>();
			if (unit == null || unit.UnitPhysics == null || unit.UnitPhysics.Body == null)
			{
				enabled = false;
				return;
			}
			body = unit.UnitPhysics.Body;
			foreach (var weaponObject in unit.WeaponController.WeaponObjects)
			{
				// Copying the id to a local gives each listener its own weapon id.
				int capturedWeaponId = weaponObject.Value.Id;
				weaponObject.Value.OnShootStart.AddListener(() => OnWeaponShoot(capturedWeaponId));
			}
			unit.UnitController.OnDie.AddListener((_, __) => SetDied(true));
			unit.UnitController.OnInit.AddListener(_ => SetDied(false));
			SetDied(false);
			weaponAnimator.SetGunInHand(true, unit.GetWeapon(Weapon.Purpose.Basic).ID);
			weaponAnimator.SetAimDirection(transform.forward);
		}

		void Update()
		{
			if (movementAnimator && body)
				movementAnimator.SetMovement(body.velocity * moveNormalizeRatio);
		}

		void OnWeaponShoot(int weaponId)
		{
			weaponAnimator.SetGunInHand(true, weaponId);
			weaponAnimator.Shoot();
		}

		/// <summary>
		/// Random.Range with int bounds excludes the maximum, so diesCount 5 picks 1 to 5; -1 marks
		/// the unit as alive.
		/// </summary>
		private void SetDied(bool died)
		{
			if (animator)
				animator.SetInteger(PropDeath, died ? Random.Range(1, diesCount + 1) : -1); // death randomize
		}
	}
}
