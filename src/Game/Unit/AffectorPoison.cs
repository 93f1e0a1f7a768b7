/*
 * Treats the weapon's damage for the level as a rate, scaled by Time.deltaTime on each Apply call
 * while the target lives.
 */
using UnityEngine;

namespace Game.Unit
{
	public class AffectorPoison : Affector
	{
		protected override void Apply()
		{
			if (Target.IsAlive)
				Target.Hit(Weapon.GetDamage(Level) * Time.deltaTime, Sender);
		}
	}
}
