/*
 * Movement joystick. It claims the first pointer that goes down, moves the area to the touch
 * unless LockCenter is set, and follows that pointer's drags. When that pointer lifts or its drag
 * ends, it resets to the position Init recorded. Direction adds the pin offset to the keyboard
 * axes and applies a power curve. Init must run before Reset is used, or the reset target stays at
 * its default of zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.UI
{
	public class InputMove : InputJoystick, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
	{
		public const string AssetPath = "UI/InputMove";


		[SerializeField, Range(0.1f, 10)]
		private float directionPower = 1f;


		private Vector2 initialJoystickPosition;
		/// <summary>
		/// Sentinel meaning that no pointer owns the joystick.
		/// </summary>
		private const int FingerNone = int.MinValue;
		private bool interactable = true;

		private int fingerId = FingerNone;


		public override Vector2 Direction
		{
			get
			{
				// The pin offset in units of the radius, so a pin at the rim gives length 1.
				Vector2 pinDirection = (joystickPin.anchoredPosition - joystickArea.anchoredPosition) / JoystickRadius;
				Vector2 dir = pinDirection + new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
				var magnitude = dir.magnitude;
				// Above length 1 the vector is normalized. Below it, the length is raised to
				// directionPower: at power 2, length 0.5 becomes 0.25.
				if (magnitude > 1)
				{
					dir /= magnitude;
				}
				else
				{
					dir *= Mathf.Pow(magnitude, directionPower - 1);
				}

				// Lengths up to 0.001 come out as zero.
				return magnitude > 0.001f ? dir : Vector2.zero;
			}
		}

		public bool Interactable
		{
			get { return interactable; }
			// Turning interaction off also releases the finger and re-centres the joystick.
			set
			{
				interactable = value;
				if (!value)
				{
					Reset();
				}
			}
		}

		public bool IsUse
		{
			get { return fingerId != FingerNone; }
		}


		protected override void Awake()
		{
			base.Awake();
		}

		public void Init()
		{
			initialJoystickPosition = joystickArea.anchoredPosition;
		}

		public void Reset()
		{
			fingerId = FingerNone;
			joystickArea.anchoredPosition = initialJoystickPosition;
			joystickPin.anchoredPosition = joystickArea.anchoredPosition;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if (!interactable)
			{
				Reset();
				return;
			}
			// A second pointer is ignored while one already owns the joystick.
			if (IsUse)
			{
				return;
			}

			fingerId = eventData.pointerId;

			Vector2 point = ScreenToRect(eventData.position);
			if (LockCenter == false)
			{
				joystickArea.anchoredPosition = ClampToRect(point);
			}
			UpdateJoystick(point);
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			// Every drag and release handler ignores pointers other than the owning one.
			if (fingerId != eventData.pointerId)
			{
				return;
			}
			UpdateJoystick(ScreenToRect(eventData.position));
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (fingerId != eventData.pointerId)
			{
				return;
			}
			UpdateJoystick(ScreenToRect(eventData.position));
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (fingerId != eventData.pointerId)
			{
				return;
			}
			Reset();
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (fingerId != eventData.pointerId)
			{
				return;
			}
			Reset();
		}
	}
}
