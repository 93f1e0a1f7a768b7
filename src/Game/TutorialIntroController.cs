/*
 * Runs the intro tutorial as a sequence of serialized stages, started only once the game scene
 * reports it is initialized. TutorialRoutine hides the score and complete UI, deactivates every
 * other unit found, subscribes to the player's shots and then walks the stages in order. For each
 * stage it sets the hint, shows or hides weapon buttons, highlights a UI object, enables the stage
 * trigger and spawns dummy enemies. It then polls every frame until one of three things happens:
 * the dummies die, the trigger is touched, or the required weapon was fired. The last shot's
 * weapon ID is shared state written by OnPlayerShoot and read by that poll. Completion is
 * persisted through SavePrefs via IsComplete.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Dordevel;

namespace Game
{
    public class TutorialIntroController : MonoBehaviour
    {
        /// <summary>
        /// Preference key under which IsComplete stores 1 for done and 0 for not done.
        /// </summary>
        private const string keyIntroComplete = "Tutorial_Intro_Complete";

        [SerializeField] private GameObject unitSpawnFxPrefab;
        [SerializeField] private Stage[] stages;
        [SerializeField] private LocalizeText hintText;
        [SerializeField] private string completeHintText;
        [SerializeField] private GameObject completeUI;
        [SerializeField] private TutorialHighlight highlight;

        /// <summary>
        /// Starts at int.MinValue, so no stage's requireUseWeaponId (which must be 0 or more to
        /// count) can match before the player's first shot.
        /// </summary>
        private int lastShootWeaponId = int.MinValue;

        public static bool IsComplete
        {
            // Only a stored 1 counts as complete.
            get { return SavePrefs.GetInt(keyIntroComplete) == 1; }
            set
            {
                SavePrefs.SetInt(keyIntroComplete, value ? 1 : 0);
                // Written out on every set, so the flag is kept even if no later save happens.
                SavePrefs.Save();
            }
        }

        private void Start()
        {
            var gameSceneInitializer = FindObjectOfType<GameSceneInitializer>();
            if (gameSceneInitializer == null)
            {
                // With no initializer in the scene the component disables itself and the tutorial
                // routine never starts.
                enabled = false;
                return;
            }

            // Either starts now or waits for the initializer's event, so it works whichever of the
            // two Start methods runs first.
            if (gameSceneInitializer.IsInitialized)
                Init();
            else
                gameSceneInitializer.OnInitialized.AddListener(_ => { Init(); });
        }

        private void Init()
        {
            StartCoroutine(TutorialRoutine());
        }

        public static void Show()
        {
            TeamsInfo.GenerateTeamsTutorial();
            SceneManager.LoadScene("Tutorial_scene");
        }

        public void Complete()
        {
            IsComplete = true;
            Facebook.Unity.FB.LogAppEvent("tutorial_complete");
            // Kills all running tweens before the scene change so none keep driving objects that
            // the load destroys.
            DOTween.KillAll();
            SceneManager.LoadScene("Menu_scene");
        }

        private IEnumerator TutorialRoutine()
        {
            Amplitude.Instance.logEvent("tutorial_intro_start");

            // Скрытие игрового контента
            var score = FindObjectOfType<UI.ScoreCounter>();
            if (score) score.gameObject.SetActive(false);
            if (completeUI) completeUI.gameObject.SetActive(false);

            // Отключение юнитов
            var units = FindObjectsOfType<Unit.UnitObject>();
            var player = GameInfo.PlayerUnit;
            var playerWeapon = player.GetWeapon(Weapon.Purpose.Basic);
            // Basic-weapon damage is read once here; every dummy except those in the
            // "shoot_ability" stage gets its health scaled from this value.
            var playerDamage = playerWeapon.GetDamage();

            // Feeds lastShootWeaponId, which the weapon-use stage condition compares against.
            player.WeaponController.OnWeaponShoot.AddListener(OnPlayerShoot);

            // Заправка ультимейта
            player.WeaponController.AddCooldown(Weapon.Purpose.Ultimate, player.WeaponController.Weapons[Weapon.Purpose.Ultimate].GetComboMax());

            foreach (var unit in units)
            {
                if (unit != player) unit.gameObject.SetActive(false);
            }

            var dummies = new List<Unit.UnitObject>();

            // Выключаем триггеры этапов
            for (int i = 0; i < stages.Length; ++i)
            {
                // Every trigger starts inactive and is switched on only while its own stage runs,
                // so a later stage cannot be tripped early.
                if (stages[i].trigger) stages[i].trigger.gameObject.SetActive(false);
            }

            // Основная последовательность событий
            Stage previousStage = null;
            for (int i = 0; i < stages.Length; ++i)
            {
                var stage = stages[i];

                // A stage with an empty name continues the previous named stage: it logs no finish
                // event and keeps the hint. With stages "move", "" and "shoot",
                // "tutorial_intro_move_finished" is logged only when "shoot" begins. The last
                // named stage never gets a _finished event; only "tutorial_intro_finish" follows
                // it.
                if (!stage.continuePrevious || previousStage == null)
                {
                    if (previousStage != null)
                    {
                        Amplitude.Instance.logEvent(previousStage.EventName + "_finished");
                        Debug.Log(previousStage.EventName + "_finished");
                    }
                    previousStage = stage;
                }

                if (!stage.continuePrevious) hintText.ID = stage.HintId;

                // Показываем/скрываем кнопки
                var inputs = FindObjectOfType<UI.InputWeapon>();
                if (inputs)
                {
                    foreach (Weapon.Purpose purpose in Enum.GetValues(typeof(Weapon.Purpose)))
                    {
                        // Every weapon purpose is shown unless it is listed in the stage's
                        // hideWeaponUI.
                        inputs.Show(purpose, !stage.hideWeaponUI.Contains(purpose));
                    }
                }

                // Выделяем объект
                if (!string.IsNullOrEmpty(stage.highlightObjectPath))
                {
                    var go = GameObject.Find(stage.highlightObjectPath);
                    // If the path is set but no object is found, the highlight keeps whatever
                    // state the previous stage left it in.
                    if (go) highlight.Show(go.GetComponent<RectTransform>());
                }
                else highlight.enabled = false;

                // Включаем триггер
                if (stage.trigger) stage.trigger.gameObject.SetActive(true);

                // Генерация юнитов-манекенов
                if (stage.unit.Length > 0 && stage.unitPlaces && stage.unitPlaces.childCount > 0)
                {
                    for (int u = 0; u < stage.unitPlaces.childCount; ++u)
                    {
                        var pos = stage.unitPlaces.GetChild(u);
                        var dummy = Unit.UnitObject.Create(new Unit.UnitCreateParams(u.ToString(), Data.UnitsInfo.GetUnit(stage.unit), stage.unitLevel, 0));
                        dummy.UnitController.SetTeam(1);
                        dummy.UnitController.SetName(string.Empty);
                        dummy.transform.SetPositionAndRotation(pos.position, pos.rotation);
                        // The "shoot_ability" stage sizes dummy health from the ultimate's damage
                        // instead of the basic weapon's.
                        if (stage.name == "shoot_ability")
                        {
                            dummy.UnitParams.SetMultiplier(Unit.UnitParams.ParamType.Health, player.GetWeapon(Weapon.Purpose.Ultimate).GetDamage() * stage.unitHitsCount / dummy.UnitParams[Unit.UnitParams.ParamType.Health]);
                        }
                        else
                        {
                            // The multiplier is damage × unitHitsCount ÷ the dummy's Health param,
                            // for example 20 × 3 ÷ 100.
                            dummy.UnitParams.SetMultiplier(Unit.UnitParams.ParamType.Health, playerDamage * stage.unitHitsCount / dummy.UnitParams[Unit.UnitParams.ParamType.Health]);
                        }
                        dummy.UnitController.Init(dummy);
                        dummy.UnitController.Init();
                        // Dummy weapons aim at the player.
                        dummy.WeaponController.Target = player.transform;
                        GameInfo.AddUnit(dummy);
                        dummies.Add(dummy);
                        if (stage.unitShotsCount > 0)
                            StartCoroutine(ShootDelayed(dummy, Weapon.Purpose.Basic, UnityEngine.Random.value * 0.5f, stage.unitShotsCount));
                        // The spawn effect is parented to the spawn point.
                        if (unitSpawnFxPrefab) Instantiate(unitSpawnFxPrefab, pos);
                    }
                }

                // Ждём условия завершения этапа
                bool stageComplete = false;
                while (!stageComplete)
                {
                    // Yielding before the check means a stage can finish no earlier than the frame
                    // after it starts.
                    yield return null;
                    // The Count check matters because All on an empty list is true, and without it
                    // a stage with no dummies would end at once.
                    var unitDeath = dummies.Count > 0 && dummies.All(unit => !unit.UnitController.IsAlive);
                    var triggerTouched = stage.trigger && stage.trigger.IsTriggered;
                    // The default requireUseWeaponId of -1 switches this condition off.
                    var weaponUsed = stage.requireUseWeaponId >= 0 && stage.requireUseWeaponId == lastShootWeaponId;
                    stageComplete = unitDeath || triggerTouched || weaponUsed;
                    // Clearing the dead dummies keeps the next stage's death check limited to the
                    // dummies that stage spawns.
                    if (unitDeath) dummies.Clear();
                }

                // Выключаем триггер
                if (stage.trigger) stage.trigger.gameObject.SetActive(false);
            }

            // Used as the hint ID as it stands, without the stage prefix.
            hintText.ID = completeHintText;

            Amplitude.Instance.logEvent("tutorial_intro_finish");

            // Uses real time, so the one-second pause is unaffected by Time.timeScale.
            yield return new WaitForSecondsRealtime(1f);

            // Without a complete screen assigned, Complete runs straight away and loads the menu.
            if (completeUI) completeUI.gameObject.SetActive(true);
            else Complete();
        }

        /// <summary>
        /// First waits until the weapon's cooldown reaches 1, then for the delay, then before each
        /// shot waits for the cooldown to reach 1 again. With shotCount 3 the unit fires three
        /// times, each on a full cooldown.
        /// </summary>
        private IEnumerator ShootDelayed(Unit.UnitObject unit, Weapon.Purpose purpose, float delay, int shotCount = 1)
        {
            yield return new WaitWhile(() => unit.WeaponController.GetCooldown(purpose) < 1f);
            yield return new WaitForSeconds(delay);
            for (int i = 0; i < shotCount; ++i)
            {
                yield return new WaitWhile(() => unit.WeaponController.GetCooldown(purpose) < 1f);
                unit.WeaponController.Shoot(purpose, Vector3.zero);
            }
        }

        private void OnPlayerShoot(DestroyableObject player, Weapon weapon)
        {
            lastShootWeaponId = weapon.ID;
        }

        [Serializable]
        private class Stage
        {
            /// <summary>
            /// Shared by HintId and EventName, so a stage named "move" uses "tutorial_intro_move"
            /// for both.
            /// </summary>
            public const string prefix = "tutorial_intro_";

            [SerializeField] public string name;
            public string HintId { get { return prefix + name; } }
            [SerializeField] public string unit;
            [SerializeField] public Transform unitPlaces;
            [SerializeField, Range(1, 25)] public int unitHitsCount = 1;
            [SerializeField, Range(1, 100)] public int unitLevel = 1;
            [SerializeField, Range(0, 25)] public int unitShotsCount = 0;
            [SerializeField] public TutorialPlayerTrigger trigger;
            [SerializeField] public Weapon.Purpose[] hideWeaponUI;
            [SerializeField] public string highlightObjectPath;
            [SerializeField] public int requireUseWeaponId = -1;

            public string EventName
            {
                get { return prefix + name; }
            }

            public bool continuePrevious
            {
                // An empty name marks the stage as a continuation of the one before it.
                get { return name.Length == 0; }
            }
        }

        /// <summary>
        /// Editor context-menu commands that set the stored completion flag directly.
        /// </summary>
        [ContextMenu("Mark Complete")]
        private void DebugSetComplete()
        {
            IsComplete = true;
        }

        [ContextMenu("Mark Incomplete")]
        private void DebugSetIncomplete()
        {
            IsComplete = false;
        }
    }
}
