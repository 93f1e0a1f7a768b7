/*
 * Rotates a hangar preview mount by horizontal drags and opens the unit selector on a tap near the
 * screen centre. Drag events collect movement in dragDelta, and OnPointerClick uses that total,
 * along with the distance from the centre, to tell a tap from the end of a drag. Init must set the
 * mount before any drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Dordevel;
using Hangar.UnitsSelector;
using Dordevel.UI;

namespace Hangar
{
	public class UnitRotation : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler
    {
        /// <summary>
        /// Degrees turned per full screen-width drag.
        /// </summary>
        [SerializeField]
        private float rotateSensitive = 1;
        /// <summary>
        /// Total drag, in screen fractions, at which a press stops counting as a tap.
        /// </summary>
        [SerializeField]
        private float clickSensitive = 0.05f;
        private float dragDelta;
		private Transform place;
		private Vector3 angle;
		/// <summary>
		/// Resets the mount's rotation to zero.
		/// </summary>
		public void Init(Transform place)
		{
			this.place = place;
			angle = Vector3.zero;
			place.localEulerAngles = angle;
		}
		public void OnDrag(PointerEventData eventData)
		{
			// Drag is measured in screen fractions, so the turn speed does not depend on
			// resolution.
			float deltaX = eventData.delta.x / Screen.width;
            // Counts movement on both axes, so a vertical drag also cancels a tap.
            dragDelta += Mathf.Abs(deltaX) + Mathf.Abs(eventData.delta.y / Screen.height);
			angle.y -= deltaX * rotateSensitive;
			place.localEulerAngles = angle;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			dragDelta = 0;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			dragDelta = 0;
		}

        private void OnClick()
        {
            ScreenController.Show<UnitsSelectorScreen>();
            SoundManager.PlayClick();
            Amplitude.Instance.logEvent("units_click", new System.Collections.Generic.Dictionary<string, object>()
            {
                {"from", "camera" }
            });

        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Distance from the screen centre, divided by the shorter screen side. On 1920x1080, a
            // tap at (1200, 540) gives 660 - 960 = -240, and 240 / 1080 ≈ 0.22, so it is accepted.
            // A tap at (1400, 540) gives 440 / 1080 ≈ 0.41, so it is ignored.
            if(((eventData.position - new Vector2(Screen.width, Screen.height) * 0.5f) / Mathf.Min(Screen.width, Screen.height)).magnitude >= 0.3f)
            {
                return;
            }
            if (dragDelta >= clickSensitive) return;
            OnClick();
        }
    }
}
