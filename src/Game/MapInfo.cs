/*
 * Base class for a map. Init runs only once: it activates the respawn points and the optional
 * navigation, initialises every CollectablePlace under the collectable parent and gathers the bush
 * colliders. Subclasses supply per-team respawn points and the score setup. They can also show the
 * game-over window, which is loaded on first use and reused after that.
 */
using Game.AI;
using Game.Unit;
using Game.UI;
using UnityEngine;

namespace Game {

    public abstract class MapInfo : MonoBehaviour {
		[SerializeField]
		protected Transform respPointsParent;
		[SerializeField]
		private StaticNavigation navigation;
		[SerializeField]
		private Transform collectableParent;
		[SerializeField]
		private Transform center;
		[SerializeField]
		private Transform bushesParent;

		public StaticNavigation Navigation { get { return navigation; } }
		public Collider[] Bushes { get { return bushes; } }
		public Vector3 Center { get { return center.position; } }
		public CollectablePlace[] CollectablePlaces { get { return collectablePlaces; } }

		protected bool initialized;

		private CollectablePlace[] collectablePlaces;
		private GameOverWindow gameOverWindow;
		private Collider[] bushes;

		public virtual void Init() {
			// This guard lets subclasses call base.Init after their own setup without repeating
			// the work.
			if (initialized) {
				return;
			}

			respPointsParent.gameObject.SetActive(true);
			if (navigation) {
				navigation.gameObject.SetActive(true);
			}

			collectablePlaces = collectableParent.GetComponentsInChildren<CollectablePlace>();

			for (int i = 0; i < collectablePlaces.Length; i++) {
				collectablePlaces[i].Init();
			}

			bushes = bushesParent.GetComponentsInChildren<Collider>();

			initialized = true;
		}

		public abstract void InitScore();

		public abstract Transform[] GetRespPoints(int team);

		protected void ShowGameOver(bool win) {
			if (gameOverWindow == null) {
				gameOverWindow = Instantiate(Resources.Load("GameOverTwoTeams") as GameObject).GetComponentInChildren<GameOverWindow>();
			}

			gameOverWindow.Show(win);
		}
    }
}
