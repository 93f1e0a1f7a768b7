/*
 * Turns game events into daily mission progress and keeps the missions checked on time. A single
 * persistent instance, created by CheckInstance, watches experience gains and game finishes and
 * adds progress to every mission whose goal and condition match. It also schedules
 * Data.DailyMissions.Instance.CheckMissions shortly before the refresh is due, and one second
 * after any mission change.
 */
using System.Linq;
using UnityEngine;
using PlayerInfo;
using Dordevel;

namespace Hangar.DailyMissions
{
    public class DailyMissionsTracker : MonoBehaviour
    {
        private static DailyMissionsTracker instance;
        public static void CheckInstance()
        {
            if (instance == null)
                instance = new GameObject(typeof(DailyMissionsTracker).Name).AddComponent<DailyMissionsTracker>();
        }

        /// <summary>
        /// Last seen experience total, so that only the gain since the previous change counts.
        /// </summary>
        private int oldExperience;

        private void Awake()
        {
            DontDestroyOnLoad(this.gameObject);

            oldExperience = Money.Get(Money.Param.Experience);
            Money.OnParamChanged.AddListener(OnMoneyChanged);
            Game.UI.ScoreCounter.OnGameFinish.AddListener(OnGameFinish);
            // A mission change replaces the pending check with one due a second later.
            Data.DailyMissions.Instance.OnMissionChanged.AddListener((int _) => CheckMissionsTimeOut(1f));
            CheckMissionsTimeOut(0f);
        }

        private void CheckMissionsTimeOut(float delay = 0f)
        {
            if (delay > 0f)
            {
                // Cancelling first keeps a single pending check, because the new delay replaces
                // the old one.
                CancelInvoke("CheckMissionsTimeOut");
                Invoke("CheckMissionsTimeOut", delay);
                return;
            }
            
            Data.DailyMissions.Instance.CheckMissions();
            // The next check comes at 95% of the remaining time plus one second: 1000 s left gives
            // 951 s, and with no time left it rechecks after 1 s. The delay is at least 1 s, so
            // the call below only reschedules and never runs a check itself.
            float timeoutSeconds = Mathf.Max(0f, (float) Data.DailyMissions.TimeToRefresh.TotalSeconds) * 0.95f + 1f;
            CheckMissionsTimeOut(timeoutSeconds);
        }

        /// <summary>
        /// The scheduled check: Invoke calls only parameterless methods.
        /// </summary>
        private void CheckMissionsTimeOut()
        {
            CheckMissionsTimeOut(0f);
        }

        private void OnMoneyChanged(Money.Param type, int curValue)
        {
            if (type == Money.Param.Experience)
            {
                // Spending experience counts as 0. Going from 100 to 130 adds 30, while going from
                // 130 to 90 adds nothing and moves the baseline to 90.
                DispatchMissions(Data.DailyMissions.Mission.Goal.EarnExperience, Mathf.Max(0, curValue - oldExperience));
                oldExperience = curValue;
            }
        }

        private void OnGameFinish(bool win)
        {
            if (win)
            {
                // A win also counts toward map- and unit-specific goals, with the map id and the
                // selected unit name as conditions. Every finish, won or lost, counts for Finish.
                DispatchMissions(Data.DailyMissions.Mission.Goal.WinMode, 1, Game.LoadParams.MapId.ToString());
                DispatchMissions(Data.DailyMissions.Mission.Goal.WinWithUnit, 1, PlayerInfo.Units.SelectedUnit.Name);
            }
            DispatchMissions(Data.DailyMissions.Mission.Goal.Finish, 1);
        }

        private void DispatchMissions(Data.DailyMissions.Mission.Goal type, int delta, string missionCondition = null)
        {
            var missions = Data.DailyMissions.Instance.Missions;
            for (int i = 0; i < missions.Length; i++)
            {
                // Each mission of this goal whose condition matches gets the same delta, so two
                // matching missions both advance.
                if (missions[i].Type == type && missions[i].MatchCondition(missionCondition))
                    missions[i].Progress += delta;
            }
        }
    }
}
