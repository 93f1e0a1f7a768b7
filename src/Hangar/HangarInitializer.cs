/*
 * Sets up the hangar scene and decides whether the player enters the tutorial or the hangar. Awake
 * initialises saved preferences, synchronised time, player info, daily missions and purchases
 * before any Start runs. Start then either hands off to the tutorial, or plays music, checks
 * level-up, sets up the camera, spawns the selected unit and shows the money bar. After that it
 * waits frame by frame to hide the loading screen and open daily missions. SpawnUnit runs once on
 * entry and again on every unit-selection event until OnDestroy unsubscribes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data;
using DG.Tweening;
using Dordevel;
using Dordevel.UI;
using Game;
using Game.Unit;
using PlayerInfo;
using UnityEngine;
using UnityEngine.Purchasing;
using Random = UnityEngine.Random;
using Hangar.DailyMissions;
using Hangar.LevelRewards;

namespace Hangar {
    public class HangarInitializer : MonoBehaviour {
        [SerializeField] private HangarCamera camera;
        [SerializeField] private Transform tankPlace;
        [SerializeField] private TestButtons testButtons;
        [SerializeField] private UnitRotation unitRotation;
        
        private static bool sessionStarted;

        private void Awake() {
            SavePrefs.Init();
            Default.Utils.SynchronizedTime.Init();
            PlayerInfoInitializer.Init();
            DailyMissionsTracker.CheckInstance();
            Purchases.PurchasesManager.Init();
        }

        /// <summary>
        /// Runs as a coroutine so the loading screen and the note popup can be handled on later
        /// frames.
        /// </summary>
        private IEnumerator Start() {
            // A new player is taken into the tutorial first.
            if(!TutorialIntroController.IsComplete && !Default.Utils.ExperimentTracker.GetExperiment(Default.Utils.ExperimentTracker.ExperimentType.NoTutorial)) {
                // Ending here skips all hangar setup, so no unit is spawned and no listener is
                // added on this path.
                TutorialIntroController.Show();
                yield break;
            }

            SoundManager.PlayMusic("SampleArtist_-_Unreached");

            // Passing null means nothing runs when the level-up window closes; the call also
            // grants any pending level rewards.
            LevelUp.Show(null);

            if(camera != null) {
                camera.Init();
                HangarInfo.Camera = camera;
            }
            
            // Subscribing before the direct call means later selections replace the unit that is
            // spawned now.
            Units.OnUnitSelected.AddListener(SpawnUnit);
            SpawnUnit(Units.SelectedUnit);
            
            ScreenController.Show<MoneyBar>();
            // Resets the time scale to normal speed on entering the hangar.
            Time.timeScale = 1f;

            testButtons.Init();
            if(unitRotation) {
                unitRotation.Init(tankPlace);
            }

            yield return null;

            // Runs one frame after setup, so the loading screen is hidden only after the hangar
            // objects exist.
            Default.LoadLevel.Hide();
            // The popup is shown far off-screen with empty text for one frame, then hidden on the
            // next frame.
            NotePopup.Show(Vector3.zero, Vector3.up * 10000f, NotePopup.Allow.Center, string.Empty);

            yield return null;

            NotePopup.HideStatic();
            // Opens the daily missions screen only while its show counter is still zero.
            if(DailyMissionsScreen.ShowCount == 0) {
                ScreenController.Show<DailyMissionsScreen>();
            }
        }

        /// <summary>
        /// Replaces the displayed unit: the old one is destroyed first, so only one hangar unit
        /// exists at a time.
        /// </summary>
        private void SpawnUnit(Units.Unit unit) {
            if(HangarInfo.Unit) {
                Destroy(HangarInfo.Unit.gameObject);
            }

            HangarInfo.Unit = UnitHangar.Create(new UnitCreateParams("Local", unit.Info, unit.Level, unit.SelectedSkin));

            // Resetting the local position, rotation and scale makes the unit sit exactly on
            // tankPlace whatever the prefab's own transform was.
            HangarInfo.Unit.transform.SetParent(tankPlace);
            HangarInfo.Unit.transform.localPosition = Vector3.zero;
            HangarInfo.Unit.transform.localEulerAngles = Vector3.zero;
            HangarInfo.Unit.transform.localScale = Vector3.one;
        }

        private void OnDestroy() {
            // Pairs with the AddListener in Start so a destroyed initializer is not called on
            // later selections.
            Units.OnUnitSelected.RemoveListener(SpawnUnit);
            SavePrefs.Save();
        }

        /// <summary>
        /// Sends a snapshot of player stats and currency to Amplitude as user properties.
        /// </summary>
        private void SetAmplitudeUserProperties() {
            // The static flag makes the session counter grow once per process, even if the hangar
            // scene is loaded many times.
            if(!sessionStarted) {
                PlayerStatistics.Add(PlayerStatistics.ParamType.Session, 1);
                sessionStarted = true;
            }

            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("session", PlayerStatistics.Get(PlayerStatistics.ParamType.Session));
            data.Add("level", PlayerLevel.Level);
            data.Add("game_start", PlayerStatistics.Get(PlayerStatistics.ParamType.GameStart));
            data.Add("game_over", PlayerStatistics.Get(PlayerStatistics.ParamType.GameOver));
            data.Add("game_won", PlayerStatistics.Get(PlayerStatistics.ParamType.GameWon));
            data.Add("cases_open", PlayerStatistics.Get(PlayerStatistics.ParamType.CasesOpen));

            data.Add("money", Money.Get(Money.Param.Money));
            data.Add("crystals", Money.Get(Money.Param.PremiumMoney));
            data.Add("kill", PlayerStatistics.Get(PlayerStatistics.ParamType.Kill));
            data.Add("death", PlayerStatistics.Get(PlayerStatistics.ParamType.Death));
            Amplitude.Instance.setUserProperties(data);
        }
    }
}
