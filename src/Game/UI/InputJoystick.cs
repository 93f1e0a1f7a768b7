/*
 * Base class for the on-screen joysticks. A pin moves inside an area, and UpdateJoystick drags the
 * area along when the pin goes past the maximum offset, unless LockCenter is set. It then keeps
 * the pin within the radius. Subclasses turn the pin's offset into Direction, and WorldDirection
 * maps that onto the ground plane relative to the camera. Awake must run before the other members,
 * because it sets rectTransform and canvasScaler.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Game.UI
{
	[RequireComponent(typeof(RectTransform))]
	abstract public class InputJoystick : MonoBehaviour
	{
		const string keyLockCenter = "InputMove_LockCenter";

		[SerializeField]
		protected RectTransform joystickArea;

		[SerializeField]
		protected RectTransform joystickPin;

		[SerializeField, Range(0.5f, 5f)]
		private float MaxOffsetRatio = 1;


		protected RectTransform rectTransform;
		protected RectTransform canvasScaler;


		/// <summary>
		/// Saved as an int, 1 or 0. The flag is static, so every joystick shares it.
		/// </summary>
		public static bool LockCenter
		{
			get { return Dordevel.SavePrefs.GetInt(keyLockCenter, 0) != 0; }
			set { Dordevel.SavePrefs.SetInt(keyLockCenter, (value) ? 1 : 0); }
		}


		public Vector3 WorldDirection
		{
			get { return CameraToWorld(Direction); }
		}

		public abstract Vector2 Direction
		{
			get;
		}

		/// <summary>
		/// Averages half the width and half the height: a 200×100 area gives (200+100)×0.25 = 75.
		/// </summary>
		protected float JoystickRadius
		{
			get { return (joystickArea.rect.width + joystickArea.rect.height) * 0.25f; }
		}

		/// <summary>
		/// The area's diagonal scaled by the ratio: a 200×100 area at ratio 1 gives about 223.6.
		/// </summary>
		protected float JoystickMaxOffset
		{
			get { return joystickArea.rect.size.magnitude * MaxOffsetRatio; }
		}

		protected float CanvasScale
		{
			get
			{
				// Falls back to 1 when no scaler was found.
				return canvasScaler == false ? 1 : canvasScaler.localScale.x;
			}
		}


		protected virtual void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
			canvasScaler = GetComponentInParent<CanvasScaler>().GetComponent<RectTransform>();
		}

		/// <summary>
		/// Example with radius 75 and maximum offset 150: a pin 200 to the right moves the area to
		/// 150 behind it, the rect clamp may shift the area, the offset is recomputed, and the pin
		/// is then pulled back to 75 from the area.
		/// </summary>
		protected void UpdateJoystick(Vector2 rectPosition)
		{
			joystickPin.anchoredPosition = rectPosition;

			Vector2 offset = joystickPin.anchoredPosition - joystickArea.anchoredPosition;
			if (offset.magnitude > JoystickMaxOffset && LockCenter == false)
			{
				joystickArea.anchoredPosition = joystickPin.anchoredPosition - offset.normalized * JoystickMaxOffset;
				joystickArea.anchoredPosition = ClampToRect(joystickArea.anchoredPosition);
				offset = joystickPin.anchoredPosition - joystickArea.anchoredPosition;
			}

			if (offset.magnitude > JoystickRadius)
			{
				joystickPin.anchoredPosition = joystickArea.anchoredPosition + offset.normalized * JoystickRadius;
			}
		}


		protected Vector2 ScreenToRect(Vector2 screenPosition)
		{
			Vector2 rectPosition;
			// A null camera is what this utility takes for a screen-space overlay canvas.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPosition, null, out rectPosition);
			return rectPosition;
		}

		/// <summary>
		/// Keeps a centre at least one radius inside the rect: x is clamped into [radius, width −
		/// radius], and y the same way.
		/// </summary>
		protected Vector2 ClampToRect(Vector2 position)
		{
			float radius = JoystickRadius;
			var rectBounds = rectTransform.rect;

			position.x = Mathf.Clamp(position.x, radius, rectBounds.width - radius);
			position.y = Mathf.Clamp(position.y, radius, rectBounds.height - radius);
			return position;
		}

		protected Vector3 CameraToWorld(Vector2 direction)
		{
			Camera camera = Camera.main ?? Camera.allCameras[0];
			Transform transformCamera = camera.transform;
			// Averaging forward with up gives a tilted-down camera a horizontal heading. After y
			// is zeroed, the vector is normalized.
			Vector3 forward = (transformCamera.forward + transformCamera.up) * 0.5f;
			Vector3 right = transformCamera.right;

			forward.y = right.y = 0;
			forward.Normalize();
			right.Normalize();

			return right * direction.x + forward * direction.y;
		}
	}
}
