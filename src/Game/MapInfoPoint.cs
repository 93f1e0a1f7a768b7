/*
 * Hold-point map mode. Init adds the hold point's collider after the base setup. InitScore loads a
 * point score counter from resources and hands it the overtime, hold and dispute times, the hold
 * point and ShowGameOver. Score, control and on-point counts are read from that counter, so they
 * need InitScore first.
 */
using Game.UI;
using UnityEngine;
using UnityEngine.Events;

namespace Game {
	public class MapInfoPoint : MapInfoTwoTeams {
		[SerializeField]
		private HoldPointController holdPoint;
		[SerializeField]
		private float overtime = 10f;
		[SerializeField]
		private float holdTime = 90;
		[SerializeField]
		private float disputTime = 10f;

		private PointScoreCounter scoreCounter;

		private Collider holdPointCollider;

		public float[] TeamScore { get { return scoreCounter.TeamScore; } }
		public int PointControlled { get { return scoreCounter.PointControlled; } }
		public int[] TeamsOnPoint { get { return scoreCounter.TeamsOnPoint; } }
		public Collider HoldPoint { get { return holdPointCollider; } }

		public override void Init() {
			base.Init();
			holdPointCollider = holdPoint.GetComponent<Collider>();
		}

		public override void InitScore() {
			scoreCounter = Instantiate(Resources.Load("HoldPointScore") as GameObject).GetComponentInChildren<PointScoreCounter>();
			scoreCounter.Init(overtime, holdTime, disputTime, holdPoint, ShowGameOver);
		}
    }
}
