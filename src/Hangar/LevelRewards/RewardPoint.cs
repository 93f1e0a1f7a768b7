/*
 * Shows an integer label at an x position and exposes its RectTransform through transfrom.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Hangar.LevelRewards
{
	public class RewardPoint : MonoBehaviour
	{
		[SerializeField]
		private RectTransform myTransform;
		[SerializeField]
		private Text value;

		public RectTransform transfrom => myTransform;

		public void Show(float position, int value)
		{
			// Unlike RewardField, y is reset to zero instead of being kept.
			myTransform.anchoredPosition = new Vector2(position, 0);
			this.value.text = value.ToString();
			gameObject.SetActive(true);
		}

		public void Hide() => gameObject.SetActive(false);
	}
}
