/*
 * Sets the target unit's move-speed multiplier when the effect starts and sets it back to 1 when
 * it finishes. It does nothing if the target has no UnitObject.
 */
using UnityEngine;

namespace Game.Unit
{
	public class AffectorSpeed : Affector
	{
		[SerializeField, Range(0.1f, 10f)] float speedMultiplier = 1;
		UnitObject targetUnit;

		void Awake()
		{
			// Listeners are added in Awake, before the base Start coroutine fires OnStart.
			OnStart.AddListener(DoStart);
			OnFinish.AddListener(DoStop);
		}
		void DoStart()
		{
			targetUnit = Target.GetComponent<UnitObject>();
			if (targetUnit)
				targetUnit.UnitParams.SetMultiplier(UnitParams.ParamType.MoveSpeed, speedMultiplier);
		}
		void DoStop()
		{
			if (targetUnit)
				targetUnit.UnitParams.SetMultiplier(UnitParams.ParamType.MoveSpeed, 1);
		}
	}
}
