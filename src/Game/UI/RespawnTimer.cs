/*
 * Shows a respawn countdown from a prefab loaded from Resources and kept as a lazily created
 * single instance. The coroutine shows the count, waits one second, then decrements, and hides the
 * object at zero. Calling Show while it runs only replaces the remaining count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
	public class RespawnTimer : MonoBehaviour
	{
		private const string AssetPath = "UI/RespawnTimer";
		[SerializeField] private Text count;

		private int currentTime;
		private Coroutine countdownRoutine;
		private YieldInstruction waitSecond = new WaitForSeconds(1);

		private static RespawnTimer Instance { get; set; }

		public static void InstantiateAndShow(int time)
		{
			if (Instance == null)
			{
				var prefab = Resources.Load<RespawnTimer>(AssetPath);
				Instance = Instantiate(prefab);
			}
			Instance.Show(time);
		}

		public void Show(int time)
		{
			currentTime = time;
			if (countdownRoutine == null)
			{
				gameObject.SetActive(true);
				countdownRoutine = StartCoroutine(CountdownRoutine());
			}
		}

		IEnumerator CountdownRoutine()
		{
			while(currentTime > 0)
			{
				// Without a count text the loop never yields, so the countdown ends within the
				// same frame.
				if (count)
				{
					count.text = currentTime.ToString();
					yield return waitSecond;
				}
				currentTime--;
			}

			gameObject.SetActive(false);
			countdownRoutine = null;
		}
	}
}
