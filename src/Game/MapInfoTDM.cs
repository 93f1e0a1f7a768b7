/*
 * Team deathmatch map mode. InitScore loads the two-team score counter and starts it with the
 * round time and ShowGameOver as the end callback.
 */
using Game.UI;
using UnityEngine;
using UnityEngine.Events;
using Dordevel;

namespace Game {
	public class MapInfoTDM : MapInfoTwoTeams {
		[SerializeField]
		private float roundTime = 150f;

		public override void InitScore() {
            var scoreCounter = Instantiate(Resources.Load("TwoTeamsScore") as GameObject).GetComponentInChildren<ScoreCounter>();
            scoreCounter.Init(roundTime, ShowGameOver);
		}
    }
}
