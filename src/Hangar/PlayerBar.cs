/*
 * Player header bar in the hangar. Refresh copies level, shortened nickname, experience, progress
 * fill, level frame and next-level reward from the player data into the UI. Both Show paths
 * refresh before the base animation runs, and Init sets up the player level data before base
 * initialisation.
 */
using UnityEngine;
using UnityEngine.UI;
using Default.Utils;
using Dordevel;
using Dordevel.UI;
using PlayerInfo;
using Hangar.LevelRewards;
using DG.Tweening;

namespace Hangar
{
	public class PlayerBar : AnimatorHolder
	{
		[SerializeField]
		private Text levelText;
		[SerializeField]
		private Text nickname;
		[SerializeField]
		private Text experienceText;
		[SerializeField]
		private SlicedProgressBar experienceBar;
		[SerializeField]
		private Image levelFrame;
        [SerializeField]
        private NextLevelReward nextLevelReward;

		private void Refresh()
		{
			levelText.text = PlayerInfo.PlayerLevel.Level.ToString();
			// Shows at most 11 characters, the same limit NameEdit uses.
			nickname.text = PlayerStatistics.Name.Length <= 11 ? PlayerStatistics.Name : PlayerStatistics.Name.Substring(0, 11);
			experienceText.text = PlayerInfo.PlayerLevel.CurrentExp.ToString();
			// ExpAmountToLevelUp is used directly as the bar's fill amount.
			experienceBar.fillAmount = PlayerInfo.PlayerLevel.ExpAmountToLevelUp;
			
			levelFrame.sprite = Data.PlayerLevelsList.GetFrame(PlayerInfo.PlayerLevel.Level);
            nextLevelReward.Show();

		}

        public override void Show()
        {
            // Refreshes before the base show so the bar appears with current values.
            Refresh();
            base.Show();
        }

        public override void InstantShow()
        {
            Refresh();
            base.InstantShow();
        }

        public void ShowRewards()
        {
            // Clicking the bar opens the level rewards screen, plays the click sound and logs an
            // analytics event.
            ScreenController.Show<LevelRewards.LevelRewards>();
            SoundManager.PlayClick();
            Amplitude.Instance.logEvent("playerbar_click");
        }


        public override void Init()
        {
            // Player level data is set up before the base Init runs.
            PlayerInfo.PlayerLevel.Init();
            base.Init();
        }
    }
}
