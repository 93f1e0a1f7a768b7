/*
 * Sets up a match scene. Awake initialises saved preferences, synchronized time, player info and
 * the daily missions tracker. The Start coroutine then resets GameInfo, initialises the map and
 * creates a unit for each teammate in TeamsInfo. It adds respawn, visibility, vision, camera,
 * fight UI and score systems, waits one frame, sets the time scale to 1, hides the loading screen
 * and finally sets IsInitialized. OnDestroy saves preferences and kills all tweens.
 */
using System.Collections;
using DG.Tweening;
using Game.FX;
using Game.UI;
using UnityEngine;
using UnityEngine.Events;
using Dordevel;
using Default;
using Default.Utils;

namespace Game {

    public class GameSceneInitializer : MonoBehaviour {
        private bool isInitialized;
        public bool IsInitialized {
            get { return isInitialized; }
            // The setter stores the value and raises OnInitialized with it in one step, so
            // listeners always receive the new state.
            private set {
                OnInitialized.Invoke(isInitialized = value);
            }
        }

        public readonly UnityEvent<bool> OnInitialized = new Event<bool>();

        private void Awake() {
            SavePrefs.Init();
            SynchronizedTime.Init();
            PlayerInfo.PlayerInfoInitializer.Init();
            Hangar.DailyMissions.DailyMissionsTracker.CheckInstance();
        }

        private IEnumerator Start() {
			SoundManager.PlayMusic("music_gameplay");

            // Static GameInfo outlives scene loads, so it is cleared before this match's units are
            // registered.
            GameInfo.Reset();
            ExplosionController.Init();
            BulletController.Init();
            GameInfo.RespDelay = 5f;

            var map = FindObjectOfType<MapInfo>();
            map.Init();

            for (int i = 0; i < TeamsInfo.Teams.Count; i++) {
                for (int j = 0; j < TeamsInfo.Teams[i].Count; j++) {
                    TeamsInfo.Teammate mate = TeamsInfo.Teams[i][j];
                    Unit.UnitObject unit = Unit.UnitObject.Create(mate.unitParams);
                    unit.UnitController.SetTeam(i);
                    unit.UnitController.SetName(mate.unitParams.PlayerName);
                    GameInfo.AddUnit(unit);

                    // The outer index i becomes the unit's team. The local teammate becomes
                    // GameInfo.PlayerUnit, which the vision, camera and UI steps below rely on;
                    // every other teammate gets an AI component.
                    if (mate.IsLocal) {
                        GameInfo.PlayerUnit = unit;
                    } else {
                        unit.gameObject.AddComponent<AI.TankDuelist2>().Init(unit, map);
                    }
                }
            }

            var resp = gameObject.AddComponent<RespController>();
            resp.Init(map);

            VisibilityController.Reset();
			VisibilityController.Start(GameInfo.Units);

			var playerVision = gameObject.AddComponent<PlayerVisionController>();
			playerVision.Init(GameInfo.PlayerUnit);

			var playerCamera = Instantiate(Resources.Load<PlayerCamera>("PlayerCamera"));
            playerCamera.Show(GameInfo.PlayerUnit.transform, 0, map.Center);

            var fightUI = new GameObject("FightUI").AddComponent<FightUI>();
            fightUI.Init(GameInfo.PlayerUnit);


            map.InitScore();

            yield return null;

            Time.timeScale = 1f;
            PlayerInfo.PlayerStatistics.Add(PlayerInfo.PlayerStatistics.ParamType.GameStart, 1);

            LoadLevel.Hide();

            PlayerCutMaterialUpdater.CheckInstance();

			IsInitialized = true;
		}

        private void OnDestroy() {
            SavePrefs.Save();
            DOTween.KillAll();
        }
    }
}
