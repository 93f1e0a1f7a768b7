/*
 * Keeps the player's daily missions: a config asset loaded from Resources holds the slot count, a
 * predefined list, reward pools and per-goal settings, and a slot array of Mission objects is
 * built from it and persisted. Reading Missions runs CheckMissions, which loads saved slots on
 * first use, clears finished or untouched slots once a refresh is due, and fills empty slots first
 * from the predefined list in order, then with randomly generated missions. A persistent counter,
 * MissionIndex, records how many missions have been handed out; it decides whether the next one is
 * predefined and which slots count as hard. When a live mission's progress or claim state changes,
 * OnMissionChanged is raised, and its listener saves that slot as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Dordevel;
using Default.Utils;
using Data;
using PlayerInfo;

namespace Data
{
    /// <summary>
    /// The asset must sit in a Resources folder under the name in AssetName for Instance to find
    /// it.
    /// </summary>
    [CreateAssetMenu(fileName = "Assets/Resources/DailyMissions", menuName = "GameConfigs/Base/DailyMissions", order = 1)]
    public class DailyMissions : ScriptableObject
    {
        private const string AssetName = "DailyMissions";

        /// <summary>
        /// Cached after the first successful load; if the asset is missing, Resources.Load returns
        /// null and every access tries again.
        /// </summary>
        private static DailyMissions _instance;

        /// <summary>
        /// Raised with a slot index whenever the progress or claim state of the mission in that slot
        /// changes, or a slot is refilled; every raise re-saves that slot. The asset's predefined
        /// entries raise nothing.
        /// </summary>
        public readonly UnityEvent<int> OnMissionChanged = new Event<int>();

        /// <summary>
        /// Number of mission slots; half of it, rounded down, is also the boundary IsIndexHard uses
        /// to split easy from hard slots.
        /// </summary>
        [SerializeField, Range(1, 5)] private int missionsPerDay = 2;
        /// <summary>
        /// Handed out in array order before any generated mission; OnValidate keeps these marked
        /// predefined, unclaimed and at zero progress.
        /// </summary>
        [SerializeField] private Mission[] predefinedMissions;

        /// <summary>
        /// Reward pools for generated missions, chosen by the slot's difficulty; one entry is drawn
        /// at random and cloned.
        /// </summary>
        [SerializeField] private LevelReward[] rewardsEasy;
        [SerializeField] private LevelReward[] rewardsHard;

        /// <summary>
        /// Per-goal icon and target amounts; OnEnable copies them into typedMissionInfos by goal,
        /// and a later entry for the same goal replaces an earlier one.
        /// </summary>
        [SerializeField] private MissionInfo[] missionInfos;

        private Dictionary<Mission.Goal, MissionInfo> typedMissionInfos = new Dictionary<Mission.Goal, MissionInfo>();

        /// <summary>
        /// Live slots, indexed by slot number; null until the first CheckMissions, and a null entry
        /// marks a slot that still needs filling.
        /// </summary>
        private Mission[] missions;

        private const string keyMissionIndex = "DailyMissions_MissionIndex";
        private const string keyTimeOfRefresh = "DailyMissions_TimeOfRefresh";

        public static DailyMissions Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Resources.Load<DailyMissions>(AssetName);
                }

                return _instance;
            }
        }

        public int MissionsPerDay => missionsPerDay;

        /// <summary>
        /// Null for a goal that has no MissionInfo entry.
        /// </summary>
        public MissionInfo this[Mission.Goal goal] => typedMissionInfos.TryGetValue(goal, out var missionInfo) ? missionInfo : null;

        public Mission[] Missions
        {
            get
            {
                // Every read runs CheckMissions, so merely reading can refill slots, save them and
                // raise OnMissionChanged.
                CheckMissions();

                return missions;
            }
        }

        /// <summary>
        /// Running count of missions handed out, kept across days; while it is below
        /// predefinedMissions.Length it also selects the next predefined entry.
        /// </summary>
        public static int MissionIndex
        {
            get { return SavePrefs.GetInt(keyMissionIndex, 0, false); }
            set { SavePrefs.SetInt(keyMissionIndex, value, false); }
        }

        /// <summary>
        /// True when the most recently handed-out mission came from the predefined list: with 3
        /// predefined entries, MissionIndex 3 gives 2 &lt; 3 (true) and MissionIndex 4 gives 3 &lt;
        /// 3 (false).
        /// </summary>
        public bool IsLastMissionPredifined => MissionIndex - 1 < predefinedMissions.Length;
        public bool IsAllMissionPredifined => Missions.All(mission => mission.IsPredefined);

        public bool IsAllMissionClaimed => Missions.All(mission => mission.IsClaimed);
        public bool IsAnyMissionClaimed => Missions.Any(mission => mission.IsClaimed);

        public static DateTime TimeOfRefresh
        {
            // Stored as DateTime.ToString text; missing or unparseable text reads as MinValue,
            // which makes NeedRefresh true.
            get { return DateTime.TryParse(SavePrefs.GetString(keyTimeOfRefresh, string.Empty, true), out DateTime time) ? time : DateTime.MinValue; }
            set { SavePrefs.SetString(keyTimeOfRefresh, value.ToString(), true); }
        }

        /// <summary>
        /// CheckMissions stores Today, which is midnight, so this goes negative at the next local
        /// midnight after the last refresh.
        /// </summary>
        public static TimeSpan TimeToRefresh => TimeOfRefresh.AddDays(1) - System.DateTime.Now;
        public static bool NeedRefresh => TimeToRefresh < TimeSpan.Zero;

        /// <summary>
        /// Example: with missionsPerDay 2 the boundary is 1, so after a predefined mission slot 0
        /// is hard and otherwise slot 1 is; with 5 the boundary is 2, giving hard slots 0–1 or 2–4.
        /// </summary>
        public bool IsIndexHard(int i) => IsLastMissionPredifined ? i < missionsPerDay / 2 : i >= missionsPerDay / 2;

        public void CheckMissions()
        {
            // Any slot that Load leaves null is filled further down.
            if (missions == null || missions.Length == 0)
            {
                missions = new Mission[missionsPerDay];

                for (int i = 0; i < missions.Length; i++)
                {
                    missions[i] = Mission.Load(i);
                }
            }

            // The refresh date is stamped first. Then slots are emptied if their mission is
            // claimed, or is generated and still at zero progress; unclaimed predefined missions,
            // and generated ones with some progress, carry over.
            if (NeedRefresh)
            {
                TimeOfRefresh = System.DateTime.Today;

                for (int i = 0; i < missions.Length; i++)
                {
                    if (missions[i] != null)
                    {
                        if ((!missions[i].IsPredefined && missions[i].Progress == 0) || missions[i].IsClaimed)
                        {
                            missions[i] = null;
                        }
                    }
                }
            }

            // Goals not yet used in this call: each generated mission takes one at random and
            // removes it, so missions created together get different goals until all four are
            // used, after which goals repeat at random.
            var types = Enum.GetValues(typeof(Mission.Goal));
            var typeList = new List<Mission.Goal>(3);

            foreach (Mission.Goal type in types)
            {
                typeList.Add(type);
            }

            var updatedIndeces = new List<int>();

            for (int i = 0; i < missions.Length; i++)
            {
                if (missions[i] == null)
                {
                    // The predefined entry is cloned shallowly, so the reward object stays shared
                    // with the asset, and the clone takes its slot as Index.
                    if (MissionIndex < predefinedMissions.Length)
                    {
                        missions[i] = predefinedMissions[MissionIndex].Clone;
                        missions[i].Index = i;
                        MissionIndex++;
                    }
                    else
                    {
                        // The counter goes up before IsIndexHard runs, so hardness already counts
                        // this generated mission; past the predefined list IsLastMissionPredifined
                        // is false, and the upper half of the slots is hard.
                        MissionIndex++;

                        var isHard = IsIndexHard(i);
                        var rewards = isHard ? rewardsHard : rewardsEasy;

                        // Setting Type below also sets HasCondition, which picks a random map or
                        // unit condition for that goal.
                        missions[i] = new Mission(i);

                        if (typeList.Count > 0)
                        {
                            var j = UnityEngine.Random.Range(0, typeList.Count);
                            missions[i].Type = typeList[j];
                            typeList.RemoveAt(j);
                        }
                        else
                        {
                            missions[i].Type = types.OfType<Mission.Goal>().ElementAtOrDefault(UnityEngine.Random.Range(0, types.Length));
                        }

                        var missionInfo = this[missions[i].Type];

                        // The target comes from the goal's MissionInfo according to difficulty;
                        // ProgressMax raises it to at least 1.
                        missions[i].ProgressMax = isHard ? missionInfo.AmountHard : missionInfo.AmountEasy;

                        missions[i].Reward = rewards[UnityEngine.Random.Range(0, rewards.Length)].Clone;
                    }

                    updatedIndeces.Add(i);

                    // Each newly filled slot is reported to analytics with its goal, target and
                    // reward.
                    Amplitude.Instance.logEvent("daily_missions_new", new Dictionary<string, object>
                    {
                        { "predefined", missions[i].IsPredefined },
                        { "hard", missions[i].IsHard },
                        { "goal_type", missions[i].Type.ToString() },
                        { "goal_amount", missions[i].ProgressMax },
                        { "reward_type", missions[i].Reward.Type },
                        { "reward_value", missions[i].Reward.Value }
                    });
                }
            }

            // Saving and events wait until every slot is filled. The listener added in OnEnable
            // reads Missions and so re-enters CheckMissions, which by then finds no empty slot and
            // adds nothing.
            for (int i = 0; i < updatedIndeces.Count; i++)
            {
                missions[updatedIndeces[i]].Save(updatedIndeces[i]);
                OnMissionChanged.Invoke(updatedIndeces[i]);
            }
        }

        private void OnEnable()
        {
            for (int i = 0; i < missionInfos.Length; i++)
            {
                typedMissionInfos[missionInfos[i].Type] = missionInfos[i];
            }

            OnMissionChanged.AddListener(i => Missions[i].Save(i));
        }

        private void OnValidate()
        {
            // Each predefined entry gets its array position as Index and is reset to a fresh
            // state, so the clones made from it start unclaimed and at zero.
            for (int i = 0; i < predefinedMissions.Length; i++)
            {
                predefinedMissions[i].Index = i;
                predefinedMissions[i].Progress = 0;
                predefinedMissions[i].IsClaimed = false;
                predefinedMissions[i].IsPredefined = true;
            }
        }

        /// <summary>
        /// One mission: goal, optional condition text, progress toward ProgressMax, claim flag and
        /// reward; Save serializes the whole object to JSON.
        /// </summary>
        [Serializable]
        public class Mission
        {
            public enum Goal
            {
                WinMode,
                WinWithUnit,
                Finish,
                EarnExperience
            }

            [SerializeField] private int index;
            [SerializeField] private Goal type;
            [SerializeField] private int progress;
            [SerializeField] private bool isClaimed;

            /// <summary>
            /// Holds a map ID as text for WinMode and a unit name for WinWithUnit; otherwise null
            /// or empty.
            /// </summary>
            [SerializeField] private string condition;

            [SerializeField] private LevelReward reward;

            [SerializeField] private bool isPredefined;

            private const string keyMission = "DailyMissions_Mission_";

            public Mission(int index)
            {
                this.index = index;
            }

            public int Index
            {
                get { return index; }
                set { index = value; }
            }

            /// <summary>
            /// Not stored: it is derived from the slot index and the current MissionIndex, so it
            /// can change as more missions are handed out.
            /// </summary>
            public bool IsHard => Instance.IsIndexHard(index);

            public Goal Type
            {
                get { return type; }
                set
                {
                    type = value;
                    // Assigning a goal always picks a fresh random condition for it.
                    HasCondition = true;
                }
            }

            [SerializeField, Range(0, 1000)] private int progressMax = 1;

            public int ProgressMax
            {
                get
                {
                    // Never below 1, so Progress clamping and IsComplete always have a positive
                    // bound.
                    return Mathf.Max(1, progressMax);
                }
                set { progressMax = Mathf.Max(1, value); }
            }

            public int Progress
            {
                get { return Mathf.Clamp(progress, 0, ProgressMax); }
                set
                {
                    progress = Mathf.Clamp(value, 0, ProgressMax);

                    // The live array is read from the field, so CheckMissions does not run; the
                    // event fires only when this exact object occupies its slot, which leaves
                    // asset entries and unplaced clones silent.
                    if (DailyMissions.Instance && DailyMissions.Instance.missions?.ElementAtOrDefault(Index) == this)
                    {
                        DailyMissions.Instance.OnMissionChanged.Invoke(Index);
                    }
                }
            }

            /// <summary>
            /// Uses the raw field: progress 3 of 10 gives 0.3, and a stored progressMax of 0 or
            /// less gives 1.
            /// </summary>
            public float ProgressNormalized => progressMax <= 0 ? 1f : (float)Progress / progressMax;
            public bool IsComplete => Progress >= ProgressMax;

            public bool IsClaimed
            {
                get { return isClaimed; }
                set
                {
                    isClaimed = value;

                    if (DailyMissions.Instance && DailyMissions.Instance.missions?.ElementAtOrDefault(Index) == this)
                    {
                        DailyMissions.Instance.OnMissionChanged.Invoke(Index);
                    }
                }
            }

            public bool HasCondition
            {
                get { return !string.IsNullOrEmpty(condition); }
                set
                {
                    if (!value)
                    {
                        condition = null;
                        return;
                    }

                    // WinMode stores the ID of a random map the player's level allows, or null if
                    // there is none; WinWithUnit stores the name of a random available unit; other
                    // goals keep no condition.
                    switch (Type)
                    {
                        case Goal.WinMode:
                            var maps = MapList.GetAllMaps().Where(map => map.IsAvailable);
                            ConditionMap = maps.ElementAtOrDefault(UnityEngine.Random.Range(0, maps.Count()));
                            break;
                        case Goal.WinWithUnit:
                            var units = PlayerInfo.Units.GetAllAvailable();
                            ConditionUnit = units[UnityEngine.Random.Range(0, units.Count)].Info;
                            break;
                        default:
                            condition = null;
                            break;
                    }
                }
            }

            public UnitsInfo.Unit ConditionUnit
            {
                get { return UnitsInfo.GetUnit(condition); }
                set { condition = value == null ? null : value.Name; }
            }

            public MapInfo ConditionMap
            {
                get { return MapList.GetMap(Convert.ToInt32(condition)); }
                set { condition = value == null ? null : value.ID.ToString(); }
            }

            public string ConditionLocalizedString
            {
                get
                {
                    switch (Type)
                    {
                        case Goal.WinMode:
                            return Localizator.s(ConditionMap.Name);
                        case Goal.WinWithUnit:
                            return Localizator.s(ConditionUnit.Name);
                        default:
                            return string.Empty;
                    }
                }
            }

            public bool MatchCondition(string condition)
            {
                // Null and empty count as equal; otherwise the strings must match exactly.
                return (string.IsNullOrEmpty(this.condition) && string.IsNullOrEmpty(condition)) || this.condition == condition;
            }

            public LevelReward Reward
            {
                get { return reward; }
                set { reward = value; }
            }

            public Sprite Icon
            {
                get
                {
                    switch (Type)
                    {
                        case Goal.WinMode:
                            return MapList.GetMapTypeIcon(ConditionMap.Type);
                        case Goal.WinWithUnit:
                            return ConditionUnit.Icon;
                        default:
                            // Goals without a condition use the icon from the asset's MissionInfo
                            // for that goal.
                            return Instance[Type].Icon;
                    }
                }
            }

            public bool IsPredefined
            {
                get { return isPredefined; }
                set { isPredefined = value; }
            }

            public void Save(int slotIndex)
            {
                // The whole mission, including reward and condition, is written as JSON under a
                // per-slot key, and the store is flushed right away.
                SavePrefs.SetString(
                    keyMission + slotIndex,
                    JsonUtility.ToJson(this),
                    true);

                SavePrefs.Save();
            }

            public static Mission Load(int slotIndex)
            {
                // Reads the same per-slot key that Save writes, with an empty default when nothing
                // has been saved.
                return JsonUtility.FromJson<Mission>(SavePrefs.GetString(keyMission + slotIndex, string.Empty, true));
            }

            /// <summary>
            /// Shallow copy: the reward reference is shared with the source.
            /// </summary>
            public Mission Clone => MemberwiseClone() as Mission;
        }

        /// <summary>
        /// Per-goal display settings and targets; AmountEasy or AmountHard becomes a generated
        /// mission's ProgressMax, depending on its difficulty.
        /// </summary>
        [Serializable]
        public class MissionInfo
        {
            [SerializeField] private Mission.Goal type;
            [SerializeField] private Sprite icon;
            [SerializeField] private Color iconColor;
            [SerializeField] private Color iconBackgroundColor;

            [SerializeField, Range(1, 1000)] private int amountEasy = 10;
            [SerializeField, Range(1, 1000)] private int amountHard = 10;

            public Mission.Goal Type => type;
            public Sprite Icon => icon;

            public Color IconColor => iconColor;
            public Color IconBackgroundColor => iconBackgroundColor;

            public int AmountEasy => amountEasy;
            public int AmountHard => amountHard;
        }
    }
}
