/*
 * Draws the level-reward track and grants the rewards that belong to reached levels. Refresh lays
 * out one point and one reward field per reward along a horizontal line. It fills the line up to
 * the player's progress and then scrolls the container so the next level's point is centred.
 * Reward index i always stands for player level i + 2. CheckRewards is static and works without
 * the screen: it walks the rewards up to the given level. Case and money rewards are recorded by
 * level number in a saved list, so each is paid once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Data;
using Default.Utils;
using DG.Tweening;
using PlayerInfo;
using UnityEngine;
using Dordevel;
using Dordevel.UI;

namespace Hangar.LevelRewards {
	public class LevelRewards : AbstractScreen {
		/// <summary>
		/// Horizontal distance between two reward points in the track's units.
		/// </summary>
		[SerializeField] private float rewardInterval = 300f;
		/// <summary>
		/// Offset, in intervals, of the first point from the line start.
		/// </summary>
		[SerializeField] private float secondLevelStart = 0.2f;
		/// <summary>
		/// Extra width added before the line and to the container.
		/// </summary>
		[SerializeField] private float containerOverSize = 200f;
		[SerializeField] private RectTransform fillLine;
		[SerializeField] private RectTransform line;
		[SerializeField] private List<RewardPoint> rewardPoints;
		[SerializeField] private List<RewardFieldCase> rewardCases;
		[SerializeField] private List<RewardFieldUnit> rewardUnits;
		[SerializeField] private List<RewardFieldMap> rewardMaps;
		[SerializeField] private List<RewardFieldMoney> rewardMoney;
		
		[SerializeField] private RectTransform container;
		
		private Tween nextRewardAnimation;

		public override void Show(object[] args = null) {
			base.Show(args);
			Refresh();
		}

		[ContextMenu("RefreshLine")]
		private void Refresh() {
			// Example with 10 rewards and the defaults 300, 0.2, 200: line width = (10 - 0.5 +
			// 0.2) * 300 + 1200 = 4110, and container width = 4110 - 1200 + 200 = 3110.
			LevelReward[] rewards = PlayerLevelsList.GetAllRewards();
			line.sizeDelta = new Vector2((rewards.Length - 0.5f + secondLevelStart) * rewardInterval + 1200f, line.sizeDelta.y);

			line.anchoredPosition = new Vector2(containerOverSize, line.anchoredPosition.y);
			container.sizeDelta = new Vector2(line.sizeDelta.x - 1200f + containerOverSize , container.sizeDelta.y);

			// Each reward type has its own counter, so each type's list of fields is indexed on
			// its own.
			int casesCount = 0;
			int unitsCount = 0;
			int mapsCount = 0;
			int moneyCount = 0;

			float nextPosition = 0f;
			for(int i = 0; i < rewards.Length; i++) {
				RewardPoint point = rewardPoints.GetElementOrClone(i);
				// Point i sits at (i + 0.2) * 300, so at 60, 360, 660 and so on.
				float position = (i + secondLevelStart) * rewardInterval;
				point.Show(position, PlayerLevelsList.ExpToLevel(i + 2));
				// Stores the point of the level after the current one. For example, at level 3
				// that is i = 2, position 660.
				if(i + 2 == PlayerLevel.Level + 1) {
					nextPosition = position;
				}

				RewardField field = null;
				switch(rewards[i].Type) {
					case LevelReward.RewardType.Case:
						field = rewardCases.GetElementOrClone(casesCount++);
						break;
					case LevelReward.RewardType.Map:
						field = rewardMaps.GetElementOrClone(mapsCount++);
						break;
					case LevelReward.RewardType.Unit:
						field = rewardUnits.GetElementOrClone(unitsCount++);
						break;
					case LevelReward.RewardType.Money:
						field = rewardMoney.GetElementOrClone(moneyCount++);
						break;
				}
				field.Show(position, rewards[i]);
			}

			float pointerPosition = 0f;
			if(PlayerLevel.Level < 2) {
				// Below level 2 the fill only covers the 0.2-interval gap before the first point,
				// scaled by ExpAmountToLevelUp.
				pointerPosition = PlayerLevel.ExpAmountToLevelUp * rewardInterval * 0.2f;
			} else {
				// The fill starts at the current level's point and adds ExpAmountToLevelUp
				// intervals. Example: level 4 with 0.5 gives (4 - 2 + 0.2 + 0.5) * 300 = 810.
				pointerPosition = (PlayerLevel.Level - 2 + 0.2f + PlayerLevel.ExpAmountToLevelUp) * rewardInterval;
			}
			fillLine.sizeDelta = new Vector2(pointerPosition, line.sizeDelta.y);

			// Snaps back to the start, then kills any running scroll so two tweens never fight
			// over the position.
			container.anchoredPosition = new Vector2(0f, container.anchoredPosition.y);
			if(nextRewardAnimation != null) {
				nextRewardAnimation.Kill();
			}
			StartCoroutine(MoveToNextReward(nextPosition));
		}

		private IEnumerator MoveToNextReward(float position) {
			// Waits one frame before reading the parent's width, so the width used is the one
			// after this frame's layout.
			yield return null;
			RectTransform parent = container.parent.GetComponent<RectTransform>();
			// The line is offset by containerOverSize, so subtracting it and adding half the
			// parent width centres the point. Example: 660, 200 and width 1000 give -360.
			nextRewardAnimation = container.DOAnchorPosX(-position - containerOverSize + parent.rect.width * 0.5f, 0.2f);
		}

		/// <summary>
		/// Can be called every time: paid levels are skipped, and unit rewards only raise the level
		/// to a minimum of 1.
		/// </summary>
		public static void CheckRewards(int level) {
			LevelReward[] rewards = PlayerLevelsList.GetAllRewards();
			if(rewards == null || rewards.Length == 0) {
				return;
			}
			List<int> casesGain = SavePrefs.Get<int[]>("LevelRewards_casesGain", new int[0], true).ToList();

			for(int i = 0; i < rewards.Length; i++) {
				LevelReward reward = rewards[i];
				// Rewards are in level order, so the first one above the given level ends the
				// loop.
				if(level < i + 2) {
					break;
				}
				switch(reward.Type) {
					case LevelReward.RewardType.Case:
						if(casesGain.Contains(i + 2)) {
							break;
						}
						// The level is recorded only when the case is actually added, so a failed
						// add is tried again on the next call.
						if(!PlayerCases.AddCase(CaseList.GetCase(reward.Value))) {
							break;
						}
						casesGain.Add(i + 2);
						SavePrefs.Set("LevelRewards_casesGain", casesGain.ToArray(), true);
						break;
					case LevelReward.RewardType.Map:
						break;
					case LevelReward.RewardType.Unit:
						Units.Unit unit = Units.Get(reward.Value);
						if(unit.Level < 1) {
							unit.Level = 1;
						}
						break;
					case LevelReward.RewardType.Money:
						// Money shares the same saved list as cases, keyed by level number.
						if(casesGain.Contains(i + 2)) {
							break;
						}
						Money.Add(reward.Price);
						casesGain.Add(i + 2);
						SavePrefs.Set("LevelRewards_casesGain", casesGain.ToArray(), true);
						break;
				}
			}
		}

		/// <summary>
		/// Kills the scroll tween and hides every reward field of every type, including fields left
		/// over from a longer list.
		/// </summary>
		public override void Hide(Action onHideCallback) {
			if(nextRewardAnimation != null) {
				nextRewardAnimation.Kill();
			}
			base.Hide(onHideCallback);
			for(int i = 0; i < rewardCases.Count; i++) {
				rewardCases[i].Hide();
			}
			for(int i = 0; i < rewardUnits.Count; i++) {
				rewardUnits[i].Hide();
			}
			for(int i = 0; i < rewardMaps.Count; i++) {
				rewardMaps[i].Hide();
			}
			for(int i = 0; i < rewardMoney.Count; i++) {
				rewardMoney[i].Hide();
			}
		}
	}
}
