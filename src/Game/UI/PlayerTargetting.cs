/*
 * Chooses the player's target. A tap ray-casts into the scene and selects an enemy hit by the ray
 * that the team can see, then blocks auto-targeting for 5 seconds. Update drops a target that is
 * inactive, farther than SeekDistance, or no longer seen. When auto-targeting is on and its lock
 * has run out, it picks the closest alive, visible enemy in range, then locks for 1 second. The
 * static counters clicks and targetSelected are shared across instances and cleared by Init.
 */
using Game.Unit;

using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.UI
{
	public class PlayerTargetting : MonoBehaviour, IPointerClickHandler
	{
		public const float SeekDistance = 22f;

		/// <summary>
		/// Static counts of taps and of taps that selected a target.
		/// </summary>
		public static int clicks = 0;
		public static int targetSelected = 0;

		[SerializeField]
		private TargetLocker3D targetLocker, playerLocker;
		private UnitObject tank;
		private DestroyableObject currentTarget;

		private bool autotarget;
		/// <summary>
		/// Seconds left before auto-targeting may choose again. Update counts it down every frame.
		/// </summary>
		private float lockAutotarget;


		public void Init(UnitObject tank, bool autotarget)
		{
			this.tank = tank;
			this.autotarget = autotarget;

			targetLocker.Init(() => 0);
			targetLocker.InstantHide();
			playerLocker.Init(() => 0);
			playerLocker.Show(GameInfo.PlayerUnit.UnitController);


			lockAutotarget = 0f;
			clicks = targetSelected = 0;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			// Taps are ignored while the player's unit is inactive.
			if (!tank.UnitController.IsActive)
			{
				return;
			}

			RaycastHit hit;
			var ray = Camera.main.ScreenPointToRay(eventData.position);
			DestroyableObject target = null;

			// Every tap that gets this far is counted, whether or not it selects anything.
			clicks++;

			// The targeting mask limits the ray to one layer; the hit must carry a
			// DestroyableObjectCollider.
			if (Physics.Raycast(ray, out hit, 100, Data.HitMasks.TargettingHit))
			{
				var visionTarget = hit.collider.GetComponent<DestroyableObjectCollider>();
				if (visionTarget != null)
					target = visionTarget.Object;
			}

			if (target != null)
			{
				// This list holds the enemies the player's team sees, and a tap selects only a unit
				// in that list.
				var visibleEnemies = VisibilityController.GetTeamVisible(tank.UnitController.Team);
				for (int i = 0; i < visibleEnemies.Count; i++)
				{
					if (visibleEnemies[i].UnitController == target)
					{
						SelectTarget(target);
						lockAutotarget = 5f;
						targetSelected++;
						return;
					}
				}
			}

		}


		/// <summary>
		/// A null target clears the weapon's target and hides the marker.
		/// </summary>
		private void SelectTarget(DestroyableObject target)
		{
			currentTarget = target;
			if (target)
			{
				tank.WeaponController.Target = target.transform;
				targetLocker.Show(target);
			}
			else
			{
				tank.WeaponController.Target = null;
				targetLocker.Hide();
			}
		}

		private void Update()
		{
			lockAutotarget -= Time.deltaTime;

			if (currentTarget != null)
			{
				if (!currentTarget.IsActive || (currentTarget.transform.position - tank.UnitController.Center).magnitude > SeekDistance)
				{
					// A destroyed target clears the lock so a new one is picked at once. A target
					// that drifts out of range leaves the lock running.
					if (!currentTarget.IsActive)
						lockAutotarget = 0f;
					SelectTarget(null);
				}
				else
				{
					// The visibility check applies only when the target is a unit controller.
					Game.Unit.UnitController enemyUnitController = currentTarget as Game.Unit.UnitController;
					if (enemyUnitController != null)
					{
						bool visible = false;
						var visibleEnemies = VisibilityController.GetTeamVisible(tank.UnitController.Team);
						for (int i = 0; i < visibleEnemies.Count; i++)
						{
							if (visibleEnemies[i].UnitController == enemyUnitController)
							{
								visible = true;
								break;
							}
						}

						if (!visible)
						{
							SelectTarget(null);
						}
					}
				}
			}
			if (autotarget && lockAutotarget <= 0f)
			{
				var visibleEnemies = VisibilityController.GetTeamVisible(tank.UnitController.Team);
				if (visibleEnemies.Count > 0)
				{
					// The start value only seeds the search, because the range test admits at most
					// SeekDistance. Example: enemies at 15 and 30 give 15, since 30 is out of
					// range.
					float distance = 10000;
					int closestEnemy = -1;
					for (int i = 0; i < visibleEnemies.Count; i++)
					{
						if (!visibleEnemies[i].UnitController.IsAlive)
							continue;
						Vector3 direction = visibleEnemies[i].UnitController.Center - tank.UnitController.Center;
						float magnitude = direction.magnitude;
						if (magnitude <= SeekDistance)
						{
							if (magnitude < distance)
							{
								distance = magnitude;
								closestEnemy = i;
							}
						}
					}

					// When no enemy qualifies, the current target is kept and the lock stays
					// expired.
					if (closestEnemy >= 0)
					{
						SelectTarget(visibleEnemies[closestEnemy].UnitController);
						lockAutotarget = 1f;
					}
				}
			}
		}
	}
}
