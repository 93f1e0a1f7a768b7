/*
 * Serves as the base MonoBehaviour for AI drivers. Each Init call refreshes difficulty from player
 * statistics. The first Init also stores the unit and map info and hands the unit's controller the
 * subclass's MoveDirection as its steering source. Freeze sets a flag that subclasses read.
 */
using Default;
using Game.Unit;
using UnityEngine;

namespace Game.AI
{
    public abstract class Bot : MonoBehaviour
    {
        [SerializeField] protected float difficulty = 0.0f;

        /// <summary>
        /// Adds kills/(deaths+2) and wins/(starts+5), each capped at 1, plus jitter of ±0.1, then
        /// halves the sum and clamps it to 0–1. For 4 kills and 2 deaths the first term is 1; for 3
        /// wins and 10 starts the second is 0.2; the result is about 0.6. The jitter is drawn again
        /// on each read.
        /// </summary>
        public static float Difficulty { get { return Mathf.Clamp01((Mathf.Min(1, (float)PlayerInfo.PlayerStatistics.Get(PlayerInfo.PlayerStatistics.ParamType.Kill) / (PlayerInfo.PlayerStatistics.Get(PlayerInfo.PlayerStatistics.ParamType.Death) + 2)) +
                                                   Mathf.Min(1, (float)PlayerInfo.PlayerStatistics.Get(PlayerInfo.PlayerStatistics.ParamType.GameWon) / (PlayerInfo.PlayerStatistics.Get(PlayerInfo.PlayerStatistics.ParamType.GameStart) + 5)) +
                                                   Random.Range(-0.1f, 0.1f)) * 0.5f); } }

        protected UnitObject unit;
        protected bool freeze;

        protected bool initialized;

        protected MapInfo mapInfo;

        public virtual void Init(UnitObject unit, MapInfo mapInfo)
        {
            // This runs before the initialized guard, so difficulty is refreshed even when Init is
            // called again.
            difficulty = Difficulty;

            if (initialized) return;

            this.unit = unit;
            this.mapInfo = mapInfo;
            unit.UnitController.SetControl(MoveDirection);

            initialized = true;
        }

        protected abstract Vector3 MoveDirection();

        public virtual void Freeze(bool state)
        {
            freeze = state;
        }
    }
}
