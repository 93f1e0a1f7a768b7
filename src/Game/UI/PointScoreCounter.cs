/*
 * Runs a capture-point round and shows its progress on the HUD. Init wires the
 * HoldPointController's unit-count event into teamsOnPoint and resets all timers. Update must not
 * run before Init, because Init creates the arrays it reads. Each frame, Update adds hold time to
 * the owning team's score. It advances or decays the dispute timer that moves ownership between
 * teams. It ends the game once the owner's score passes holdTime while the other team is off the
 * point, or once overtime runs out. The left text shows the player's team and the right text shows
 * the enemy team.
 */
using UnityEngine;
using UnityEngine.UI;
using Default.Utils;

namespace Game.UI
{
	public class PointScoreCounter : MonoBehaviour
	{

		[SerializeField] Text leftText;
		[SerializeField] Text rightText;
		[SerializeField] Image point;
		[SerializeField] Image progress;
		[SerializeField] GameObject overtime;
		[SerializeField] SlicedProgressBar overtimeProgress;

		[SerializeField] Color[] teamColors;

		float maxOvertime;
		System.Action<bool> onTimeEnd;

		/// <summary>
		/// Units standing on the point, indexed by team 0 and 1, copied in by RefreshUnits.
		/// </summary>
		int[] teamsOnPoint;

		float holdTime;
		float[] teamScore;
		/// <summary>
		/// -1 means nobody owns the point; otherwise it is the team index whose score grows.
		/// </summary>
		int pointControlled;
		/// <summary>
		/// Counts up while disputedTeam stands alone on the point, and counts down while it is
		/// absent.
		/// </summary>
		float disputTimer;
		float maxDisputTime;
		int disputedTeam;

		/// <summary>
		/// Set when the owner passes holdTime with enemies still on the point; cleared again when
		/// ownership changes.
		/// </summary>
		bool overTimeShowed;
		float overtimeTimer;

		public float[] TeamScore => teamScore;
		public int PointControlled => pointControlled;
		public int[] TeamsOnPoint
		{
			get
			{
				return teamsOnPoint;
			}
		}

		bool gameOver;
		HoldPointController holdPointController;

		int playerTeam;
		int enemyTeam;

		public void Init(float overtime, float holdTime, float disputTime, HoldPointController holdPointController, System.Action<bool> onTimeEnd)
		{
			maxOvertime = overtime;
			this.onTimeEnd = onTimeEnd;
			this.holdPointController = holdPointController;

			playerTeam = GameInfo.PlayerUnit.UnitController.Team;
			enemyTeam = playerTeam == 0 ? 1 : 0;
			teamsOnPoint = new int[2];
			holdPointController.Init();
			holdPointController.OnUnitsChange.AddListener(RefreshUnits);

			this.holdTime = holdTime;
			teamScore = new float[2];
			pointControlled = -1;
			disputTimer = 0;
			disputedTeam = 0;

			progress.gameObject.SetActive(true);
			progress.fillAmount = disputTimer / disputTime;
			// Color slot 0 is the player's team and slot 1 is the enemy.
			progress.color = teamColors[disputedTeam == playerTeam ? 0 : 1];
			overTimeShowed = false;
			overtimeTimer = 0;
			gameOver = false;
			maxDisputTime = disputTime;

			this.overtime.SetActive(false);
			holdPointController.SetOwner(pointControlled);
		}

		/// <summary>
		/// The dictionary must hold keys 0 and 1, or the indexer throws KeyNotFoundException.
		/// </summary>
		void RefreshUnits(System.Collections.Generic.Dictionary<int, int> teamsOnPoint)
		{
			this.teamsOnPoint[0] = teamsOnPoint[0];
			this.teamsOnPoint[1] = teamsOnPoint[1];
		}

		void Update()
		{
			if (gameOver)
				return;

			if(pointControlled != -1)
			{
				teamScore[pointControlled] += Time.deltaTime;
				if (teamScore[pointControlled] > holdTime)
				{
					int otherTeam = pointControlled == 0 ? 1 : 0;
					// The first time the owner passes holdTime, it wins at once if the point is
					// clear of enemies; otherwise overtime starts.
					if (!overTimeShowed)
					{
						if (teamsOnPoint[otherTeam] == 0)
						{
							gameOver = true;
							onTimeEnd?.Invoke(pointControlled == GameInfo.PlayerUnit.UnitController.Team);
							ScoreCounter.OnGameFinish.Invoke(pointControlled == GameInfo.PlayerUnit.UnitController.Team);
							return;
						}
						else
						{
							overtime.SetActive(true);
							overTimeShowed = true;
							overtimeTimer = 0;
							overtimeProgress.fillAmount = 1f;
							Dordevel.SoundManager.Play("money-001");
						}

					}
					else if (teamsOnPoint[otherTeam] == 0)
					{
						// Overtime advances only while the other team is off the point, and pauses
						// without resetting while they stand on it. With maxOvertime 10, the bar
						// is at 0.6 after 4 s.
						overtimeTimer += Time.deltaTime;
						overtimeProgress.fillAmount = 1 - (overtimeTimer / maxOvertime);
						if (overtimeTimer >= maxOvertime)
						{
							gameOver = true;
							onTimeEnd?.Invoke(pointControlled == GameInfo.PlayerUnit.UnitController.Team);
							ScoreCounter.OnGameFinish.Invoke(pointControlled == GameInfo.PlayerUnit.UnitController.Team);
							return;
						}
					}
				}
			}
			
			// For example, holdTime 60 and score 30 give 0.5, shown as "50%". The value is clamped
			// so overtime never shows above 100%.
			float value = teamScore[playerTeam] / holdTime;
			if (value > 1)
				value = 1;
			leftText.text = value.ToString("P0");

			value = teamScore[enemyTeam] / holdTime;
			if (value > 1)
				value = 1;
			rightText.text = value.ToString("P0");

			int other = disputedTeam == 0 ? 1 : 0;
			// Capture advances only when the disputing team is present, the other team is absent,
			// and the disputing team does not already own the point. If both teams are present,
			// the timer holds still.
			if (teamsOnPoint[disputedTeam] > 0)
			{
				if (pointControlled != disputedTeam && teamsOnPoint[other] == 0)
				{
					disputTimer += Time.deltaTime;
					if(disputTimer >= maxDisputTime)
					{
						pointControlled = disputedTeam;
						Dordevel.SoundManager.Play("SUCCESS PICKUP Collect Chime 01");
						holdPointController.SetOwner(pointControlled);
						disputTimer = 0;

						// A change of owner cancels any running overtime, so the new owner must
						// again reach holdTime.
						if (overTimeShowed)
						{
							overTimeShowed = false;
							overtimeTimer = 0;
							overtime.SetActive(false);
						}

						point.color = teamColors[pointControlled == playerTeam ? 0 : 1];
					}
				}
			}
			else
			{
				// When the disputing team leaves, progress drains. At zero, the claim passes to
				// the other team if it is on the point.
				disputTimer -= Time.deltaTime;
				if(disputTimer <= 0)
				{
					if (teamsOnPoint[other] > 0)
					{
						disputedTeam = other;
						progress.color = teamColors[disputedTeam == playerTeam ? 0 : 1];
					}

					disputTimer = 0;
				}
			}
			progress.fillAmount = disputTimer / maxDisputTime;
		}
	}
}
