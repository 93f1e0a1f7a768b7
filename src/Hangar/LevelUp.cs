/*
 * Shows the level-up window when the player's level has changed since the last check. A single
 * instance is found in the scene or loaded from Resources on first use. Show always grants level
 * rewards first, then either calls the close callback at once or opens the window with a
 * light-scale animation. Close takes two steps: the first press while the animation plays only
 * finishes it. The next press hides the window, runs the callback and opens the reward popup if
 * the level has a reward.
 */
using System;
using Data;
using DG.Tweening;
using Hangar.LevelRewards;
using UnityEngine;
using Dordevel.UI;

namespace Hangar {
	public class LevelUp : AnimatorHolder {
		[SerializeField] private Transform levelTransform;
		[SerializeField] private UnityEngine.UI.Text levelText;
		[SerializeField] private UnityEngine.UI.Image levelIcon;
		[SerializeField] private Transform light;

		private static LevelUp instance;
		/// <summary>
		/// Zero until the first Show, so the first check in a process only records the level and
		/// never opens the window.
		/// </summary>
		private static int lastLevel;

		private Action onClose;
		private Sequence showSequence;
		private Data.LevelReward reward;
		
		private static void Init() {
			if(instance != null) {
				return;
			}
			instance = FindObjectOfType<LevelUp>();
			if(instance == null) {
				// Falls back to the prefab when no instance is in the scene, and hides it at once
				// so it starts closed.
				instance = Instantiate(Resources.Load<LevelUp>("LevelUp"));
				((AnimatorHolder)instance).Init();
				instance.InstantHide();
			}
		}

		public static void Show(Action onClose) {
			LevelRewards.LevelRewards.CheckRewards(PlayerInfo.PlayerLevel.Level);
			if(lastLevel == 0 || lastLevel == PlayerInfo.PlayerLevel.Level) {
				lastLevel = PlayerInfo.PlayerLevel.Level;
				if(onClose != null) {
					onClose();
				}
				return;
			}

			Init();
			instance.ShowWindow(onClose);
		}

		private void ShowWindow(Action onClose) {
			this.onClose = onClose;
			levelText.text = PlayerInfo.PlayerLevel.Level.ToString();
			levelIcon.sprite = PlayerLevelsList.GetFrame(PlayerInfo.PlayerLevel.Level);
			reward = PlayerLevelsList.GetReward(PlayerInfo.PlayerLevel.Level);
			// Recorded here so a later Show at the same level does not reopen the window.
			lastLevel = PlayerInfo.PlayerLevel.Level;
			base.Show();
			Dordevel.SoundManager.Play("level-up-01");

			if(showSequence != null) {
				showSequence.Kill();
			}

			light.localScale = Vector3.zero;

			showSequence = DOTween.Sequence();
			showSequence.AppendInterval(0.3f);
			showSequence.Append(light.DOScale(1.1f, 0.3f));
			showSequence.Append(light.DOScale(1f, 0.1f));
			showSequence.OnComplete(() => {
				light.localScale = Vector3.one;
			});
			// Makes the animation ignore Time.timeScale.
			showSequence.SetUpdate(true);
		}

		public void Close() {
			if(showSequence != null && showSequence.IsActive() && showSequence.IsPlaying()) {
				// Completes the sequence at once, so the light ends at full scale, and keeps the
				// window open.
				showSequence.Kill(true);
				return;
			}

			Hide();
			
			if(onClose != null) {
				onClose();
			}

			if(reward != null) {
				ScreenController.Show<GainRewardPopup>(new object[]{reward});
			}
		}
	}
}
