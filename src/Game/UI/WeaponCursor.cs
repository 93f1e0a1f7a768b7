/*
 * Draws a weapon crosshair from its child images and polls three delegates from Init every frame.
 * The reload fraction recolors the images, scatter spreads them between closePosition and
 * farPosition, and the position delegate places the crosshair over a world point. Init must run
 * before the first Update, since the delegates start out null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class WeaponCursor : MonoBehaviour
	{

		[SerializeField] Vector3 farPosition;
		[SerializeField] Vector3 closePosition;
		[SerializeField] Color normalColor;
		[SerializeField] Color reloadColor;

		RectTransform[] imageTransforms;
		Image[] images;

		Func<float> getReload = null;
		Func<Vector3> getPosition = null;
		Func<float> getScatter = null;

		RectTransform myTransform;
		RectTransform canvasTransform;

		public void Init(Func<float> getReload, Func<Vector3> getPosition, Func<float> getScatter)
		{
			myTransform = GetComponent<RectTransform>();
			canvasTransform = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
            // The image arrays are built only on the first Init. Children added or removed later
            // are not picked up.
            if(images == null)
            {
				images = new Image[transform.childCount];
				for (int i = 0; i < images.Length; i++)
				{
					images[i] = transform.GetChild(i).GetComponentInChildren<Image>();
				}
			}
            if(imageTransforms == null)
            {
				imageTransforms = new RectTransform[images.Length];
				for (int i = 0; i < imageTransforms.Length; i++)
				{
					imageTransforms[i] = images[i].rectTransform;
				}
			}

			this.getReload = getReload;
			this.getPosition = getPosition;
			this.getScatter = getScatter;
		}

		private void RefreshReload()
		{
			float value = getReload();
			if (value < 0)
				value = 0;
			else if (value > 1)
				value = 1;
			// Reload is clamped to 0..1. With 4 images and reload 0.6, count is 2, so images 0 and
			// 1 get reloadColor and the rest get normalColor.
			int count = (int)(images.Length * value);
			for (int i = 0; i < images.Length; i++)
			{
				images[i].color = i >= count ? normalColor : reloadColor;
			}
		}

		private void RefreshScatter()
		{
			float value = getScatter();
			if (value < 0)
				value = 0;
			else if (value > 1)
				value = 1;
			// Linear blend of the two positions; scatter 0 gives closePosition and 1 gives
			// farPosition, and every image gets the same anchored position.
			Vector3 position = closePosition + (farPosition - closePosition) * value;
			for (int i = 0; i < imageTransforms.Length; i++)
			{
				imageTransforms[i].anchoredPosition = position;
			}
		}

		private void RefreshPosition()
		{
			Vector3 position = getPosition();
           var p = Camera.main.WorldToScreenPoint(position);
		   // A point behind the camera parks the crosshair at (-100, -100), off screen.
		   if(p.z < 0)
			{
				myTransform.anchoredPosition = -100 * Vector2.one;
				return;
			}
			float posX = p.x / canvasTransform.localScale.x;
            float posY = p.y / canvasTransform.localScale.y;
			myTransform.anchoredPosition = new Vector2 (posX, posY);
		}

		private void Refresh()
		{
			RefreshReload();
			RefreshScatter();
			RefreshPosition();
		}

		private void Update()
		{
			Refresh();
		}
	}
}
