/*
 * Initializes player subsystems once, in a fixed order; Money comes before PlayerLevel, which
 * reads experience and subscribes to Money changes.
 */
using UnityEngine;

namespace PlayerInfo
{
    public static class PlayerInfoInitializer
    {
        private static bool initialized = false;
        public static void Init()
        {
            if (initialized)
                return;
            Money.Init();
            Units.Init();
            PlayerCases.Init();
            PlayerStatistics.Init();
            PlayerLevel.Init();
            initialized = true;
        }
    }
}
