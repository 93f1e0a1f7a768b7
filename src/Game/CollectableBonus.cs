/*
 * A pickup that adds its configured bonus to the collecting unit's parameters.
 */
using Game.Unit;
using UnityEngine;

namespace Game {
    public class CollectableBonus : CollectableObject {
        [SerializeField]
        private UnitParams.Bonus bonus;

		public override void Collect(UnitObject unit) {
			unit.UnitParams.AddBonus(bonus);
        }
    }
}
