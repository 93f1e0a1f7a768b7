/*
 * Drives the match HUD for kill score and remaining time. Init sets an end time on the
 * SynchronizedTime clock, subscribes to score changes and starts a looping tween that blinks the
 * separator. Update recomputes the remaining time every frame. Once the time goes negative, the
 * result is reported exactly once through the callback and the static OnGameFinish.
 */
using UnityEngine;
using UnityEngine.UI;
using Default.Utils;
using Dordevel;
using System;
using DG.Tweening;

namespace Game.UI
{
	public class ScoreCounter : MonoBehaviour
	{
		[SerializeField] private Text leftText;
		[SerializeField] private Text rightText;
		[SerializeField] private Text minutes;
		[SerializeField] private Text seconds;
		[SerializeField] private GameObject seporator;

		private Tween seporatorAnimation;
		private const float seporatorInterval = 0.4f;
		private bool seporatorActive = true;

		/// <summary>
		/// A static event shared with PointScoreCounter, which also invokes it when a capture round
		/// ends.
		/// </summary>
		public static readonly UnityEngine.Events.UnityEvent<bool> OnGameFinish = new Default.Utils.Event<bool>();

		private bool timeEnded;
		private Action<bool> onTimeEnd;
		private DateTime endTime;
		AudioSource timerSound;

		int playerTeam;
		int enemyTeam;

		public void Init(float seconds, Action<bool> onTimeEnd)
		{
			this.endTime = SynchronizedTime.Time.AddSeconds(seconds);
			this.onTimeEnd = onTimeEnd;
			timeEnded = false;
			playerTeam = GameInfo.PlayerUnit.UnitController.Team;
			enemyTeam = playerTeam == 0 ? 1 : 0;

			RefreshScore();
			// Removed first, so a repeated Init does not stack refresh calls.
			GameInfo.OnScoreChange.RemoveListener(OnScoreChange);
			GameInfo.OnScoreChange.AddListener(OnScoreChange);
			RefreshTime();

			if (seporatorAnimation != null)
				seporatorAnimation.Kill();
			// DelayedCall with ignoreTimeScale true and infinite loops toggles the separator every
			// 0.4 s, even when the time scale is changed.
			seporatorAnimation = DOVirtual.DelayedCall(seporatorInterval, SeporatorAction, true).SetLoops(-1);
		}

		private void SeporatorAction()
		{
			seporatorActive = !seporatorActive;
			seporator.SetActive(seporatorActive);
		}

		void OnScoreChange(int team)
		{
			RefreshScore();
		}

		void OnDestroy()
		{
			GameInfo.OnScoreChange.RemoveListener(OnScoreChange);
			if (seporatorAnimation != null)
				seporatorAnimation.Kill();
		}

		void RefreshScore()
		{
			leftText.text = GameInfo.TeamKills[playerTeam].ToString();
			rightText.text = GameInfo.TeamKills[enemyTeam].ToString();
		}

		void Update()
		{
			RefreshTime();
		}

		void RefreshTime()
		{
			TimeSpan time = endTime - SynchronizedTime.Time;
			if(time.TotalSeconds < 0)
			{
				this.minutes.text = "00";
				this.seconds.text = "00";

				if (timerSound != null)
					timerSound.Stop();

				if (!timeEnded)
				{
					// The comparison uses >=, so a tie in kills counts as a player win.
					bool playerWin = GameInfo.TeamKills[playerTeam] >= GameInfo.TeamKills[enemyTeam];
					onTimeEnd?.Invoke(playerWin);
					OnGameFinish.Invoke(playerWin);
					timeEnded = true;
				}
			}
			else
			{
				// Minutes come from TotalMinutes, so they can pass 59. For example, 3700 s shows
				// "61" and "40".
				this.minutes.text = ((int)time.TotalMinutes).ToString("00");
				this.seconds.text = time.Seconds.ToString("00");
				// The ticking sound starts once under 30 s. The stored source stops it from
				// restarting, and it is stopped when time runs out.
				if (time.TotalSeconds < 30 && timerSound == null)
				{
					timerSound = SoundManager.Play("tick-tock", true);
				}
			}
		}
	}
}
