/*
 * Drives the hangar's right-side bar: each button handler opens a screen through ScreenController,
 * plays a click sound and logs an Amplitude event, and BuyNoAds starts the "no_ads" purchase.
 * Start subscribes to daily-mission changes to toggle the missions badge, and every Show calls
 * Refresh.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using Dordevel;
using Dordevel.UI;

namespace Hangar
{
	using UnitsSelector;
	using DailyMissions;
	using Purchases;

    public class RightBar : AnimatorHolder
    {
		[SerializeField] GameObject heroesNote;
		[SerializeField] GameObject dailyMissionsNote;
		[SerializeField] Button noAdsButton;

		void Start()
		{
			// The changed mission is ignored; the badge is recomputed from the overall claim
			// state.
			Data.DailyMissions.Instance.OnMissionChanged.AddListener((_) =>
			{
				UpdateDailyMissionsNote();
			});
		}

		public override void Show()
		{
			base.Show();

			// Runs on every Show, so the no-ads button is hidden again each time the bar appears.
			Refresh();
		}

		public void Refresh()
		{
			noAdsButton.gameObject.SetActive(false);
		}

		void UpdateHeroesNote()
		{
			if (heroesNote)
			{
				// The badge turns on if any available unit can level up; with no units it stays
				// off.
				var state = false;
				var units = PlayerInfo.Units.GetAllAvailable();
				for (var i = 0; i < units.Count; i++)
				{
					if (units[i].CanLevelUp)
					{
						state = true;
						break;
					}
				}
				heroesNote.SetActive(state);
			}
		}

		void UpdateDailyMissionsNote()
		{
			if (dailyMissionsNote)
			{
				// The badge stays visible until every mission is claimed.
				dailyMissionsNote.SetActive(!Data.DailyMissions.Instance.IsAllMissionClaimed);
			}
		}

		public void Settings()
		{
			ScreenController.Show<SettingsWindow> ();
			SoundManager.PlayClick();
			Amplitude.Instance.logEvent("settings_click");
		}

		public void Heroes()
		{
			ScreenController.Show<UnitsSelectorScreen> ();
			SoundManager.PlayClick();
			Amplitude.Instance.logEvent("units_click", new Dictionary<string, object>{{"from", "bar"}});
		}

		public void DailyMissions()
		{
			ScreenController.Show<DailyMissionsScreen> ();
			SoundManager.PlayClick();
			Amplitude.Instance.logEvent("daily_missions_click");
		}

		public void Statistic()
		{
		}

		public void BuyNoAds()
		{
			Amplitude.Instance.logEvent("purchase", new Dictionary<string, object>{{"no_ads", "click"}});
			// The click is logged before the purchase starts, so it is recorded whatever the
			// purchase outcome.
			PurchasesManager.Buy("no_ads");
		}
    }
}
