/*
 * A crystal pickup whose Collect only plays the collect sound.
 */
using Game.Unit;
using UnityEngine;
using Dordevel;

namespace Game {
    public class CollectableCrystal : CollectableObject {
        public override void Collect(UnitObject unit) {
            SoundManager.Play("Shine Collect");
        }
    }
}
