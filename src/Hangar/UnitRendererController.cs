/*
 * Pools UnitRenderer instances so several unit previews can show at once. Get reuses an inactive
 * pooled renderer or creates a new one and shows the named unit on it. Hide returns a pooled
 * renderer to the pool or destroys a renderer the pool does not know.
 */
using UnityEngine;
using PlayerInfo;
using System.Collections.Generic;

namespace Hangar
{
    public static class UnitRendererController
    {
        /// <summary>
        /// Каждый UnitRenderer рендерят данные только на своей текстуре, поэтому можно использовать несколько рендереров одновременно
        /// </summary>
        private static List<UnitRenderer> renderers = new List<UnitRenderer>();
        /// <summary>
        /// Returns null when no unit has this name.
        /// </summary>
        public static UnitRenderer Get(string name, int skinId = 0)
		{
			Units.Unit unit = Units.Get(name);
			if (unit == null)
			{
				return null;
			}
			UnitRenderer renderer = null;
            for (int i = 0; i < renderers.Count; i++)
            {
                // Entries destroyed elsewhere compare equal to null. They are removed in place,
                // and i is stepped back so the next entry is not skipped.
                if (renderers[i] == null)
                {
                    renderers.RemoveAt(i);
                    i--;
                    continue;
                }
                // The first renderer that is not active and enabled is treated as free.
                if (!renderers[i].isActiveAndEnabled)
                {
                    renderer = renderers[i];
                    break;
                }
            }
            if (renderer == null)
            {
                renderer = GameObject.Instantiate(Resources.Load<UnitRenderer>("UnitRenderer"));
                // Spreads new renderers 50 units apart along X, so each one's unit and camera sit
                // in their own space. The third renderer, created when the count is 2, goes to x =
                // 100.
                renderer.transform.localPosition = Vector3.right * renderers.Count * 50;
                renderers.Add(renderer);
            }
            renderer.gameObject.SetActive(true);
            renderer.Show(unit, skinId);
			return renderer;
		}

        public static void Hide(UnitRenderer renderer)
        {
            if (renderers.Contains(renderer))
            {
                // Destroys the model now, rather than on the next Show, and deactivates the
                // renderer so Get can reuse it.
                if (renderer.UnitObject != null)
                {
                    GameObject.Destroy(renderer.UnitObject.gameObject);
                }
                renderer.gameObject.SetActive(false);
            }
            else
            {
                // A renderer the pool does not hold is destroyed outright.
                GameObject.Destroy(renderer.gameObject);
            }
        }
    }
}
