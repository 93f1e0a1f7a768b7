/*
 * Crystal-collection map mode. InitScore loads a crystal score counter from resources and passes
 * it the win delay, the crystal spawner and ShowGameOver as the end callback. UnitsWithCrystals
 * and TeamScore read from that counter, so they are valid only after InitScore.
 */
using System.Collections.Generic;
using Game.UI;
using Game.Unit;
using UnityEngine;

namespace Game {
	public class MapInfoCrystals : MapInfoTwoTeams {
		[SerializeField]
		private CrystalSpawner crystalSpawner;
		[SerializeField]
		private float winDelay = 15f;

		private CrystalScoreCounter scoreCounter;

		public List<CollectableObject> Crystals { get { return crystalSpawner.Crystals; } }
		public Dictionary<DestroyableObject, int> UnitsWithCrystals { get { return scoreCounter.UnitCrystals; } }
		public int[] TeamScore { get { return scoreCounter.TeamScore; } }
		public Vector3 CrystalSpawnerPosition { get { return crystalSpawner.transform.position; } }

		public override void InitScore() {
			scoreCounter = Instantiate(Resources.Load("CrystalsScore") as GameObject).GetComponentInChildren<CrystalScoreCounter>();
			scoreCounter.Init(winDelay, crystalSpawner, ShowGameOver);
		}
	}
}
