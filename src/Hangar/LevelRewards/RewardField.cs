/*
 * Moves an abstract reward widget along x, lets a subclass fill it from a LevelReward through
 * Refresh, then makes it visible.
 */
using Data;
using UnityEngine;

namespace Hangar.LevelRewards
{
	public abstract class RewardField : MonoBehaviour
	{
		[SerializeField]
		protected RectTransform myTransform;

		public virtual void Show(float position, LevelReward data)
		{
			// Only x changes; the y set in the layout is kept.
			myTransform.anchoredPosition = new Vector2(position, myTransform.anchoredPosition.y);
			// Content is refreshed before activation.
			Refresh(data);
			gameObject.SetActive(true);
		}

		public virtual void Hide() => gameObject.SetActive(false);

		protected abstract void Refresh(LevelReward data);
	}
}
