/*
 * Derives the player's level from the Experience held in Money, using thresholds from
 * PlayerLevelsList. Init computes it and re-runs the computation whenever Money reports an
 * Experience change.
 */
using UnityEngine;
using UnityEngine.Events;


namespace PlayerInfo
{
    public static class PlayerLevel
    {
        private static int level = 0;

        public static int Level
        {
            get
            {
                Recalc();
                return level;
            }
        }

        public static int ExpToLevelUp
        {
            get
            {
                return Data.PlayerLevelsList.ExpToLevel(level + 1);
            }
        }

        public static int CurrentExp
        {
            get
            {
                return Money.Get(Money.Param.Experience);
            }
        }

        /// <summary>
        /// Progress fraction within the current level: at level 1, with a threshold of 100 for
        /// level 2 and 40 experience, (40 - 0) / (100 - 0) = 0.4. Uses the cached level without
        /// recalculating.
        /// </summary>
        public static float ExpAmountToLevelUp
        {
            get
            {
                float from = Data.PlayerLevelsList.ExpToLevel(level);
                return (Money.Get(Money.Param.Experience) - from) / (ExpToLevelUp - from);
            }
        }


        private static bool initialized = false;
        public static void Init()
        {
            if (initialized)
                return;
            Recalc();
            Money.OnParamChanged.AddListener(Recalc);
            initialized = true;
        }

        private static void Recalc()
        {
            // Climbs from the cached level until a threshold exceeds experience, then steps back
            // one: with 0 experience and level 2 at 100, level goes 0, 1, 2 and settles at 1.
            while (Data.PlayerLevelsList.ExpToLevel(level) <= Money.Get(Money.Param.Experience))
                level++;
            level--;
        }
        private static void Recalc(Money.Param type, int value)
        {
            if (type == Money.Param.Experience)
                Recalc();
        }
    }
}
