/*
 * Lazily loads one level-table asset from Resources and answers per-level queries from it:
 * experience threshold, frame sprite and reward. Table entry i describes level i + 2, so level 1
 * and below use fixed values, and levels past the table reuse the last entry or extrapolate from
 * it.
 */
using UnityEngine;

namespace Data
{
    [System.Serializable]
    public class PlayerLevelInfo
    {
        public int ExpToLevel;
        public Sprite Frame;
    }

    [CreateAssetMenu(fileName = "Assets/Resources/PlayerLevelsList", menuName = "GameConfigs/Base/PlayerLevelsList", order = 1)]
    public class PlayerLevelsList : ScriptableObject
    {
        public PlayerLevelInfo[] levelInfos;
        public Sprite firstLevelFrame;

        public LevelReward[] rewards;

        private static PlayerLevelsList instance;

        public static void Init()
        {
            if (instance != null)
                return;
            instance = Resources.Load<PlayerLevelsList>("PlayerLevelsList");
        }


        /// <summary>
        /// Level 1 and below need 0. Past the table the last step repeats: with thresholds 100,
        /// 250, 450, level 5 gives 450 + (5 - 1 - 3) * 200 = 650. Extrapolating reads the last two
        /// entries, so the table needs at least two.
        /// </summary>
        public static int ExpToLevel(int level)
        {
            if (level < 2)
                return 0;

            Init();
            if (level - 2 < instance.levelInfos.Length)
                return instance.levelInfos[level - 2].ExpToLevel;
            else
            {
                int diffToNext = instance.levelInfos[instance.levelInfos.Length - 1].ExpToLevel - instance.levelInfos[instance.levelInfos.Length - 2].ExpToLevel;
                return instance.levelInfos[instance.levelInfos.Length - 1].ExpToLevel + (level - 1 - instance.levelInfos.Length) * diffToNext;
            }
        }

        public static Sprite GetFrame(int level)
        {
            Init();
            if (level < 2)
                return instance.firstLevelFrame;

            if (level - 2 < instance.levelInfos.Length)
                return instance.levelInfos[level - 2].Frame;
            else
                return instance.levelInfos[instance.levelInfos.Length - 1].Frame;
        }

        /// <summary>
        /// The bound comes from the levelInfos length but the index goes into rewards, so rewards
        /// needs an entry for each levelInfos entry; other levels get null.
        /// </summary>
        public static LevelReward GetReward(int level)
        {
            Init();
            if (level >= 2 && level - 2 < instance.levelInfos.Length)
                return instance.rewards[level - 2];
            else
                return null;
        }

        public static LevelReward[] GetAllRewards()
        {
            Init();
            return instance.rewards;
        }
    }
}
