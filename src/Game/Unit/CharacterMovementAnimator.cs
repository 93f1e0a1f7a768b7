/*
 * Each SetMovement call turns a world-space movement vector into the Animator's Forward, Side and
 * Speed floats.
 */
using UnityEngine;

namespace Game.Unit
{
	/// <summary>
	/// Feeds the body's movement to its Animator, in the body's own axes.
	/// </summary>
	[RequireComponent(typeof(Animator))]
	public class CharacterMovementAnimator : MonoBehaviour
	{
		private static readonly int PropForward = Animator.StringToHash("Forward");
		private static readonly int PropSide = Animator.StringToHash("Side");
		private static readonly int PropSpeed = Animator.StringToHash("Speed");

		private Animator animator;

		private void Awake()
		{
			animator = GetComponent<Animator>();
		}

		public void SetMovement(Vector3 movement)
		{
			// The inverse rotation expresses the movement in the body's own axes: moving along the
			// body's facing gives Forward equal to the speed and Side 0.
			Vector3 local = Quaternion.Inverse(transform.rotation) * movement;
			animator.SetFloat(PropForward, local.z);
			animator.SetFloat(PropSide, local.x);
			animator.SetFloat(PropSpeed, movement.magnitude);
		}
	}
}
