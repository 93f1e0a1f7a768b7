/*
 * Shows one daily mission as a button and pays out its reward when tapped. Init binds the button
 * to an index into Data.DailyMissions.Instance.Missions, subscribes to the shared OnMissionChanged
 * event and draws the current state at once. OnChanged then redraws only when the event names that
 * same index. Claim grants the case, money or unit experience, opens the matching screen, marks
 * the mission claimed and logs an analytics event. The title is localized from an ID that
 * OnChanged sets, and OnTitleLocalized fills the placeholders of the resulting text with the
 * mission's numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Data;
using PlayerInfo;
using Dordevel.UI;
using UnityEngine.UI;
using UnityEngine.Events;
using Hangar.CasePanel;
using Dordevel;
using Unit = PlayerInfo.Units.Unit;

namespace Hangar.DailyMissions
{
    public class DailyMissionButton : MonoBehaviour
    {
        [SerializeField] private Image iconFull;
        [SerializeField] private Image iconSmall;
        [SerializeField] private Image iconBackground;
        [SerializeField] private LocalizeText title;
        [SerializeField] private Slider progress;
        [SerializeField] private Text progressText;

        [SerializeField] private UIMoney[] rewardMoney;
        [SerializeField] private UICase[] rewardCase;
        [SerializeField] private UIUnitExperience[] rewardUnitExperience;

        /// <summary>
        /// The first group is shown only while the mission is complete but its reward has not been
        /// taken; the second is shown until the reward is taken.
        /// </summary>
        [SerializeField] private GameObject[] activeIfCompleteUnclaimed;
        [SerializeField] private GameObject[] activeIfUnclaimed;
        [SerializeField] private Button button;
        [SerializeField] private Sprite easySprite;
        [SerializeField] private Sprite hardSprite;

        /// <summary>
        /// -1 means no mission is bound yet, so Mission returns null and both Claim and OnChanged
        /// do nothing.
        /// </summary>
        private int missionIndex = -1;
        private Data.DailyMissions.Mission Mission => missionIndex < 0 ? null : Data.DailyMissions.Instance.Missions[missionIndex];

        public void Init(int index)
        {
            missionIndex = index;
            if (button)
                button.onClick.AddListener(Claim);
            Data.DailyMissions.Instance.OnMissionChanged.AddListener(OnChanged);
            // Draws the mission immediately instead of waiting for the next change event.
            OnChanged(missionIndex);
        }

        public void Claim()
        {
            Data.DailyMissions.Mission mission = Mission;
            // A reward is paid only for a complete, unclaimed mission, and IsClaimed is set only
            // after the payout below, so a second tap after claiming does nothing.
            if (mission != null && mission.IsComplete && !mission.IsClaimed)
            {
                switch (mission.Reward.Type)
                {
                    case LevelReward.RewardType.Case:
                        Case c = CaseList.GetCase(mission.Reward.Value);
                        // The loot is generated here and passed together with the case to the
                        // CaseOpen screen, which displays it.
                        ScreenController.Show<CaseOpen>(new object[] { PlayerCases.GenerateLoot(c), c });
                        break;

                    case LevelReward.RewardType.Money:
                        Money.Add(mission.Reward.Price);
                        ScreenController.Show<GainRewardPopup>(new object[] { mission.Reward });
                        break;

                    case LevelReward.RewardType.Unit:
                        mission.Reward.GetUnit(out Unit unit, out int exp);
                        // A unit reward without a resolved unit gets a random available one. Its
                        // name and the experience are written back into Reward.Value as
                        // "Name,exp", so the popup and the analytics event below show the unit
                        // that was chosen.
                        if (unit == null)
                        {
                            var units = Units.GetAllAvailable();
                            unit = units[UnityEngine.Random.Range(0, units.Count)];
                            mission.Reward.Value = $"{unit.Name},{exp}";
                        }
                        if (unit != null)
                            unit.VacantExperience += exp;
                        ScreenController.Show<GainRewardPopup>(new object[] { mission.Reward });
                        break;
                }

                mission.IsClaimed = true;

                Amplitude.Instance.logEvent("daily_missions_claim", new Dictionary<string, object>
                {
                    { "predefined", mission.IsPredefined },
                    { "hard", Data.DailyMissions.Instance.IsIndexHard(mission.Index) },
                    { "goal_type", mission.Type.ToString() },
                    { "goal_amount", mission.ProgressMax },
                    { "reward_type", mission.Reward.Type },
                    { "reward_value", mission.Reward.Value },
                });
            }
        }

        /// <summary>
        /// The event fires for any mission, and each button ignores indexes other than its own; a
        /// change to mission 2 leaves the buttons for 0 and 1 untouched.
        /// </summary>
        private void OnChanged(int missionIndex)
        {
            if (missionIndex != this.missionIndex)
                return;

            Data.DailyMissions.Mission mission = Mission;
            if (mission == null)
                return;

            if (button && button.image)
            {
                // The normal, highlighted and pressed sprites all use the difficulty sprite, so a
                // hard mission keeps its look when hovered or pressed.
                var spriteState = button.spriteState;
                var selectedSprite = mission.IsHard ? hardSprite : easySprite;
                button.image.sprite = selectedSprite;
                spriteState.highlightedSprite = selectedSprite;
                spriteState.pressedSprite = selectedSprite;
                button.spriteState = spriteState;
            }

            Data.DailyMissions.MissionInfo missionInfo = Data.DailyMissions.Instance[mission.Type];
            // Without display info for this goal type nothing further is drawn, and the icon,
            // rewards and progress keep what they showed before.
            if (missionInfo == null)
                return;

            if (iconBackground)
                iconBackground.color = missionInfo.IconBackgroundColor;

            // Only WinWithUnit missions use the large icon; every other goal uses the small one,
            // and the unused image is disabled.
            Image icon = mission.Type == Data.DailyMissions.Mission.Goal.WinWithUnit ? iconFull : iconSmall;
            if (icon)
            {
                iconFull.enabled = (icon == iconFull);
                iconSmall.enabled = (icon == iconSmall);
                icon.sprite = mission.Icon;
                icon.color = missionInfo.IconColor;
            }

            if (title)
                title.ID = $"daily_mission_{mission.Type}";

            // For each of the three handled reward types exactly one group of reward widgets is
            // active and the other two are hidden. Any other reward type leaves all three groups
            // as they were.
            if (mission.Reward.Type == LevelReward.RewardType.Money)
            {
                Price money = mission.Reward.Price;
                for (int i = 0; i < rewardMoney.Length; i++)
                {
                    rewardMoney[i].gameObject.SetActive(true);
                    rewardMoney[i].SetMoney(money);
                }
                for (int i = 0; i < rewardCase.Length; i++)
                {
                    rewardCase[i].gameObject.SetActive(false);
                }
                for (int i = 0; i < rewardUnitExperience.Length; i++)
                {
                    rewardUnitExperience[i].gameObject.SetActive(false);
                }
            }
            else if (mission.Reward.Type == LevelReward.RewardType.Case)
            {
                for (int i = 0; i < rewardMoney.Length; i++)
                {
                    rewardMoney[i].gameObject.SetActive(false);
                }
                for (int i = 0; i < rewardCase.Length; i++)
                {
                    rewardCase[i].gameObject.SetActive(true);
                    rewardCase[i].SetCase(mission.Reward.Value);
                }
                for (int i = 0; i < rewardUnitExperience.Length; i++)
                {
                    rewardUnitExperience[i].gameObject.SetActive(false);
                }
            }
            else if (mission.Reward.Type == LevelReward.RewardType.Unit)
            {
                mission.Reward.GetUnit(out Unit unit, out int experience);
                for (int i = 0; i < rewardMoney.Length; i++)
                {
                    rewardMoney[i].gameObject.SetActive(false);
                }
                for (int i = 0; i < rewardCase.Length; i++)
                {
                    rewardCase[i].gameObject.SetActive(false);
                }
                for (int i = 0; i < rewardUnitExperience.Length; i++)
                {
                    rewardUnitExperience[i].gameObject.SetActive(true);
                    rewardUnitExperience[i].SetExperience(experience);
                }
            }

            if (progress)
                progress.value = mission.ProgressNormalized;
            if (progressText)
                progressText.text = $"{mission.Progress}/{mission.ProgressMax}";

            for (int i = 0; i < activeIfCompleteUnclaimed.Length; i++)
            {
                // Claim-prompt objects need the mission complete and unclaimed, activeIfUnclaimed
                // objects only need it unclaimed, and the button stops taking clicks once the
                // reward is claimed.
                activeIfCompleteUnclaimed[i].SetActive(mission.IsComplete && !mission.IsClaimed);
            }
            for (int i = 0; i < activeIfUnclaimed.Length; i++)
            {
                activeIfUnclaimed[i].SetActive(!mission.IsClaimed);
            }
            if (button)
                button.interactable = !mission.IsClaimed;
        }

        /// <summary>
        /// The localized title is used as a format string: {0} is the goal amount, {1} is the
        /// localized condition and {2} is the word for "times" that matches the amount.
        /// </summary>
        private void OnTitleLocalized()
        {
            Data.DailyMissions.Mission mission = Mission;
            if (title && title.Text && mission != null)
            {
                title.Text.text = string.Format(title.Text.text, mission.ProgressMax, mission.ConditionLocalizedString, GetTimesText(mission.ProgressMax));
            }
        }

        private string GetTimesText(int value)
        {
            // Russian uses one word form for 2, 3 and 4 and another for every other value, so 3
            // gives the first and 5 the second. Any other language gets one fixed string.
            if (Localizator.GetLanguage() == SystemLanguage.Russian)
            {
                if (value > 1 && value < 5)
                    return "раза";
                return "раз";
            }
            return "次";
        }

        private void Awake()
        {
            // Every localization of the title goes through OnTitleLocalized, so its placeholders
            // are filled each time the text changes.
            if (title)
                title.OnLocalized.AddListener(OnTitleLocalized);
        }

        private void OnDestroy()
        {
            // Unsubscribes from the singleton's event so a destroyed button is no longer called on
            // mission changes.
            Data.DailyMissions.Instance.OnMissionChanged.RemoveListener(OnChanged);
        }
    }
}
