/*
 * Builds and shows the end-of-battle results panel. Show ranks every unit by kills and fills rows:
 * the player's team goes on the left and all other teams on the right. It highlights the player's
 * own row, fades the panel in while slowing game time to a stop, and grants experience, plus a
 * case on a win. It then records statistics and sends an analytics event. Hangar is meant to run
 * after Show, because it reads the experience and case that Show stored, and then either opens the
 * reward screen or goes straight to the menu.
 */
using Default.Utils;

using DG.Tweening;

using Game.Unit;

using Hangar;

using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System.Linq;

using Dordevel;

namespace Game.UI
{
	public class GameOverWindow : AnimatorHolder
	{
		[SerializeField]
		private CanvasGroup canvasGroup;

		[SerializeField]
		private Transform leftTeam, rightTeam;

		[SerializeField]
		private GameObject winTitle, loseTitle;

		[SerializeField]
		private Sprite playerSelect;

		[SerializeField]
		private Color playerText;

		/// <summary>
		/// Row lists for each side, rebuilt from the team containers' children on every Init.
		/// </summary>
		private List<PlayerResultRow> leftTeamRows, rightTeamRows;

		private Sequence showSequence;

		/// <summary>
		/// Three experience parts: base, kills, damage. Show fills them and Hangar passes them on
		/// to the reward screen.
		/// </summary>
		private int[] expGained;
		private Case caseReward;

		private bool winState;


		/// <summary>
		/// Show calls Init on every showing, so the row lists are always re-read from the children
		/// before rows are filled.
		/// </summary>
		public override void Init()
		{
			if (canvasGroup == null)
			{
				canvasGroup = GetComponent<CanvasGroup>();
			}

			leftTeamRows = leftTeam.GetComponentsInChildren<PlayerResultRow>().ToList();
			rightTeamRows = rightTeam.GetComponentsInChildren<PlayerResultRow>().ToList();

			base.Init();
		}

		/// <summary>
		/// Stores the outcome before Show, which reads winState for the sound, title, rewards and
		/// analytics.
		/// </summary>
		public void Show(bool win)
		{
			winState = win;
			Show();
		}

		public override void Show()
		{
			Init();
			base.Show();

			SoundManager.Play(winState ? "win" : "lose", false);

			winTitle.gameObject.SetActive(winState);
			loseTitle.gameObject.SetActive(!winState);

			int leftCount = 0, rightCount = 0;
			PlayerResultRow playerRow = null;
			// Sorts highest kills first, so row order within each side follows the kill ranking.
			List<UnitObject> tanks = GameInfo.Units.OrderByDescending(x => GameInfo.Kills[x.UnitController]).ToList();
			for (int i = 0; i < tanks.Count; i++)
			{
				bool local = tanks[i].UnitController.Team == GameInfo.PlayerUnit.UnitController.Team;

				var rows = local ? leftTeamRows : rightTeamRows;
				// Post-increment gives each side a zero-based running index: the first local tank
				// takes row 0 and leftCount becomes 1.
				var count = local ? leftCount++ : rightCount++;
				var row = rows.GetElementOrClone(count);

				if (tanks[i] == GameInfo.PlayerUnit)
				{
					playerRow = row;
				}

				row.Show(tanks[i]);
			}
			if (playerRow)
			{
				playerRow.SetPlayer(playerSelect, playerText);
			}

			// Stops any earlier show sequence so two tweens don't drive the alpha and timeScale at
			// once.
			if (showSequence != null)
			{
				showSequence.Kill(false);
			}

			canvasGroup.alpha = 0.0f;
			gameObject.SetActive(true);
			showSequence = DOTween.Sequence();
			showSequence.Append(canvasGroup.DOFade(1f, 1f));
			// Runs alongside the fade and takes timeScale from 1 to 0 over one second.
			showSequence.Join(DOVirtual.Float(1f, 0f, 1f, val => 
			{
				Time.timeScale = val;
			}));
			// Unscaled updating is required here, because timeScale reaches 0 and a scaled tween
			// would freeze partway.
			showSequence.SetUpdate(true);

			// Example: a win with 3 kills and 950 damage gives {20, 3, 950/200 = 4}, for 27
			// experience in total.
			expGained = new int[] { winState ? 20 : 10, 0, 0 };
			expGained[1] += GameInfo.Kills[GameInfo.PlayerUnit.UnitController];
			// The cast applies to the damage before the division, so this is integer division and
			// drops the remainder.
			expGained[2] += (int)GameInfo.DamageDone[GameInfo.PlayerUnit.UnitController] / 200;
			PlayerInfo.Money.Add(PlayerInfo.Money.Param.Experience, expGained.Sum());
			
			if (winState)
			{
				// Only a win grants a case, always the one at index 0. A loss clears caseReward so
				// Hangar skips it.
				caseReward = Data.CaseList.GetCase(0);
				PlayerInfo.PlayerCases.AddCase(caseReward);
			}
			else
			{
				caseReward = null;
			}

			SendAnalitics(winState, expGained.Sum());
		}

		static private int adCounter = 0;
		private void ShowAd()
		{
			DordevelLocator.getPlugin().ShowInterstitial();
			adCounter++;
		}

		/// <summary>
		/// Opens the reward screen when there is a case or positive experience, with GotoMenu as
		/// its callback. Otherwise it goes to the menu directly.
		/// </summary>
		public void Hangar()
		{
			if ((caseReward != null) || (expGained.Sum() > 0))
			{
				BattleReward.Show(caseReward, winState, expGained, GotoMenu);
			}
			else
			{
				GotoMenu();
			}
		}

		/// <summary>
		/// Shows an interstitial and calls ShowQQ, then loads the menu scene.
		/// </summary>
		private void GotoMenu()
		{
			ShowAd();
			DordevelLocator.getPlugin().ShowQQ();

			Default.LoadLevel.Show("Menu_scene", false);
		}

		/// <summary>
		/// Adds this battle to the saved totals and logs one "battle_over" event with the battle's
		/// figures.
		/// </summary>
		private void SendAnalitics(bool win, int exp)
		{
			PlayerInfo.PlayerStatistics.Add(PlayerInfo.PlayerStatistics.ParamType.GameOver, 1);

			// The check is for equality, so the event fires only on the battle that brings the
			// count to exactly 5.
			if (PlayerInfo.PlayerStatistics.Get(PlayerInfo.PlayerStatistics.ParamType.GameOver) == 5)
			{
				Facebook.Unity.FB.LogAppEvent("gameend_fivetimes");
			}

			var parameters = new Dictionary<string, object>();

			DestroyableObject player = GameInfo.PlayerUnit.UnitController;
			// Team 0 is opposed by team 1, and any other team is opposed by team 0.
			int team = player.Team, enemyTeam = team == 0 ? 1 : 0;

			string st = "draw";
			if (win)
			{
				st = "won";
				PlayerInfo.PlayerStatistics.Add(PlayerInfo.PlayerStatistics.ParamType.GameWon, 1);
			}
			else
			{
				st = "lose";
			}
			parameters.Add("state", st);

			PlayerInfo.PlayerStatistics.Add(PlayerInfo.PlayerStatistics.ParamType.Kill, GameInfo.Kills[player]);
			parameters.Add("kill", GameInfo.Kills[player]);

			// The saved total takes the damage cast to int, while the event gets the raw value.
			PlayerInfo.PlayerStatistics.Add(PlayerInfo.PlayerStatistics.ParamType.Damage, (int)GameInfo.DamageDone[player]);
			parameters.Add("damage", GameInfo.DamageDone[player]);

			PlayerInfo.PlayerStatistics.Add(PlayerInfo.PlayerStatistics.ParamType.Death, GameInfo.Deaths[player]);
			parameters.Add("death", GameInfo.Deaths[player]);

			parameters.Add("team_score", GameInfo.TeamKills[team]);
			parameters.Add("enemy_score", GameInfo.TeamKills[enemyTeam]);
			parameters.Add("exp", exp);
			parameters.Add("damage_taken", GameInfo.DamageTaken[player]);

			PlayerInfo.PlayerStatistics.Add(PlayerInfo.PlayerStatistics.ParamType.Shots, GameInfo.Shots[player]);
			parameters.Add("shots", GameInfo.Shots[player]);

			PlayerInfo.PlayerStatistics.Add(PlayerInfo.PlayerStatistics.ParamType.Hits, GameInfo.Hits[player]);
			parameters.Add("hits", GameInfo.Hits[player]);

			parameters.Add("map", Data.MapList.GetMap(LoadParams.MapId).Name);
			parameters.Add("unit", PlayerInfo.Units.SelectedUnit.Name);

			Amplitude.Instance.logEvent("battle_over", parameters);
		}
	}
}
