/*
 * Init hooks into the crystal spawner's pick callback and each unit's death, so that the per-unit
 * and per-team counts move together: a pick adds one to both, and a death takes the carrier's
 * crystals off its team and drops them back into the world. Update checks the scores every frame
 * and runs the win countdown shown by winTimer. Init must run before the first Update, because
 * Update reads TeamScore. When the countdown ends, the onGameOver callback from Init and
 * ScoreCounter.OnGameFinish are each invoked once, with true if the player's team won.
 */
using System;
using System.Collections.Generic;
using Game.Unit;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Crystal mode's score: the crystals each unit carries and each team's total. A team holding
    /// at least crystalsToWin, and more than the other, wins once that has held for winDelay
    /// seconds.
    /// </summary>
    public class CrystalScoreCounter : MonoBehaviour
    {
        [SerializeField] private Text leftText;
        [SerializeField] private Text rightText;
        [SerializeField] private GameObject winTimer;
        [SerializeField] private Text winTimerText;
        [SerializeField] private int crystalsToWin = 10;

        public int[] TeamScore { get; private set; }
        public Dictionary<DestroyableObject, int> UnitCrystals { get; private set; }

        private float winDelay;
        private float winTimeLeft;
        /// <summary>
        /// -1 means that no team is counting down; otherwise it holds the team whose countdown
        /// winTimeLeft is running.
        /// </summary>
        private int leadingTeam = -1;
        private bool gameOver;
        private CrystalSpawner spawner;
        private Action<bool> onGameOver;

        private int playerTeam;
        private int enemyTeam;

        public void Init(float winDelay, CrystalSpawner spawner, Action<bool> onGameOver)
        {
            this.winDelay = winDelay;
            this.spawner = spawner;
            this.onGameOver = onGameOver;

            // Team indices are 0 and 1; the other team is the remaining index.
            playerTeam = GameInfo.PlayerUnit.UnitController.Team;
            enemyTeam = playerTeam == 0 ? 1 : 0;
            TeamScore = new int[2];
            UnitCrystals = new Dictionary<DestroyableObject, int>();
            foreach (UnitObject unit in GameInfo.Units)
            {
                // Keys are the UnitControllers of the units listed at Init, and a unit's count
                // rises by picks and falls to zero on death.
                UnitCrystals.Add(unit.UnitController, 0);
                unit.UnitController.OnDie.AddListener(OnUnitDie);
            }

            spawner.Init(OnCrystalPick);
            winTimer.SetActive(false);
            Refresh();
        }

        private void OnCrystalPick(UnitObject unit)
        {
            UnitCrystals[unit.UnitController]++;
            TeamScore[unit.UnitController.Team]++;
            Refresh();
        }

        /// <summary>
        /// A carrier's crystals fall around the place it dies, for anyone to pick up.
        /// </summary>
        private void OnUnitDie(DestroyableObject who, DestroyableObject from)
        {
            int crystals = UnitCrystals[who];
            UnitCrystals[who] = 0;
            // A team's score is the sum of what its units carry, so it drops by exactly the dead
            // unit's share: a team at 4 whose unit held 3 falls to 1, and 3 crystals are spawned
            // at the body.
            TeamScore[who.Team] -= crystals;
            for (int i = 0; i < crystals; i++)
            {
                spawner.SpawnCrystal(who.Center);
            }

            Refresh();
        }

        private void Update()
        {
            if (gameOver)
            {
                return;
            }

            // A tie gives -1: scores 10 and 10 have no leader, while 11 and 9 give team 0.
            int leader = TeamScore[0] > TeamScore[1] ? 0 : TeamScore[1] > TeamScore[0] ? 1 : -1;
            // A tie or a lead below crystalsToWin clears the countdown, so a win needs the lead
            // held without a break for the whole winDelay.
            if (leader < 0 || TeamScore[leader] < crystalsToWin)
            {
                leadingTeam = -1;
                winTimer.SetActive(false);
                return;
            }

            // A new leader starts the count from the beginning.
            if (leader != leadingTeam)
            {
                leadingTeam = leader;
                winTimeLeft = winDelay;
                winTimer.SetActive(true);
            }

            winTimeLeft -= Time.deltaTime;
            // The display rounds up and never goes below zero: 2.3 seconds left shows 3.
            winTimerText.text = Mathf.CeilToInt(Mathf.Max(0f, winTimeLeft)).ToString();
            if (winTimeLeft <= 0f)
            {
                // Setting gameOver makes every later Update return at once, so the end of the game
                // is reported only once.
                gameOver = true;
                spawner.Stop();
                onGameOver?.Invoke(leader == playerTeam);
                ScoreCounter.OnGameFinish.Invoke(leader == playerTeam);
            }
        }

        private void Refresh()
        {
            // The left text always shows the player's team, whichever index that team has.
            leftText.text = TeamScore[playerTeam].ToString();
            rightText.text = TeamScore[enemyTeam].ToString();
        }
    }
}
