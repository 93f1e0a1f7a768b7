/*
 * Lists the daily missions in a popup, one DailyMissionButton per mission, with a countdown to the
 * next refresh. Init collects the buttons placed under missionsPlace. Refresh binds each non-null
 * mission to the button at the same index and clones more buttons when needed. A persisted show
 * counter and the predefined flag are sent to analytics on each show and hide.
 */
using System;
using System.Collections.Generic;
using Default.Utils;
using UnityEngine;
using Game;
using Game.UI;
using PlayerInfo;
using UnityEngine.UI;
using Dordevel.UI;

namespace Hangar.DailyMissions
{
    public class DailyMissionsScreen : AbstractPopup
    {
        [SerializeField] private Transform missionsPlace;
        [SerializeField] private GameObject timer;
        [SerializeField] private Text timerLabel;

        private List<DailyMissionButton> missionButtons = new List<DailyMissionButton>();

        /// <summary>
        /// ShowCount is stored through SavePrefs under this key, so it counts shows across
        /// sessions, starting from 0.
        /// </summary>
        private const string KeyShowCount = "DailyMissionsScreen_ShowCount";
        public static int ShowCount
        {
            get => Dordevel.SavePrefs.Get(KeyShowCount, 0);
            private set => Dordevel.SavePrefs.Set(KeyShowCount, value);
        }

        public override void Init()
        {
            base.Init();

            if (missionsPlace)
                missionButtons.AddRange(missionsPlace.GetComponentsInChildren<DailyMissionButton>());
            Data.DailyMissions.Instance.OnMissionChanged.AddListener(OnMissionChanged);
            // The argument is ignored; the call only sets the timer's initial visibility.
            OnMissionChanged(0);

            Refresh();
        }

        public override void Show(object[] args = null)
        {
            base.Show(args);
            Refresh();

            Amplitude.Instance.logEvent("daily_missions_show", new Dictionary<string, object>
            {
                { "predefined", Data.DailyMissions.Instance.IsAllMissionPredifined },
                { "show_count", ++ShowCount },
            });
        }

        private void Refresh()
        {
            var missions = Data.DailyMissions.Instance.Missions;
            for (int i = 0; i < missions.Length; i++)
            {
                // A null mission is skipped without shifting indexes, so later missions still map
                // to their own button index.
                if (missions[i] == null)
                    continue;
                DailyMissionButton missionButton = Utils.GetElementOrClone(missionButtons, i);
                missionButton.Init(i);
            }
        }

        private void OnMissionChanged(int index)
        {
            if (timer)
                timer.SetActive(!Data.DailyMissions.Instance.IsAllMissionPredifined || Data.DailyMissions.Instance.IsAnyMissionClaimed);
        }

        private void Update()
        {
            if (timerLabel)
            {
                TimeSpan time = Data.DailyMissions.TimeToRefresh;
                // For 1 h 5 min 3 s this shows 1:05:03; minutes and seconds are zero-padded, hours
                // are not.
                timerLabel.text = $"{time.Hours}:{time.Minutes:00}:{time.Seconds:00}";
            }
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();

            Amplitude.Instance.logEvent("daily_missions_hide", new Dictionary<string, object>
            {
                { "predefined", Data.DailyMissions.Instance.IsAllMissionPredifined },
                { "show_count", ShowCount },
            });
        }

        private void OnDestroy()
        {
            Data.DailyMissions.Instance.OnMissionChanged.RemoveListener(OnMissionChanged);
        }
    }
}
