/*
 * Handles weapon input with shoot buttons and an aiming joystick. A press picks the visible button
 * under the touch, falling back to the purpose-0 button, and prepares that weapon. A drag held
 * long and far enough becomes aiming. Releasing fires with the aimed direction, or with zero if
 * there was no drag, unless the shot is cancelled. Setting AimingFinger refreshes what is shown:
 * the joystick appears, and the chosen button hides, only while an aimable weapon is being aimed.
 * Init must supply the controller before any input arrives.
 */
using Default.Utils;
using Game.Unit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class InputWeapon : InputJoystick, IPointerDownHandler, IDragHandler, IEndDragHandler, IPointerUpHandler
	{
		public const string AssetPath = "UI/InputWeapon";
		[SerializeField]
		private InputShootButton[] shootButtons;

		private Vector2 startPosition;
		private float startTime;

		private const int AimingFingerNone = int.MinValue;
		private InputShootButton aimingButton;

		[SerializeField, Range(0, 0.999f)]
		protected float sencetive = 0.9f;

		[SerializeField, Range(0, 1f)]
		protected float holdTime = 0.1f;
		private int aimingFinger = AimingFingerNone;


		public WeaponController WeaponController 
		{ 
			get; 
			private set; 
		}

		/// <summary>
		/// The setter also refreshes visibility, which is why assigning the current value is enough
		/// to apply the display state.
		/// </summary>
		private int AimingFinger
		{
			get { return aimingFinger; }
			set
			{
				aimingFinger = value;

				bool aiming = Aiming;
				joystickArea.gameObject.SetActive(aiming);
				joystickPin.gameObject.SetActive(aiming);

				for (int i = 0; i < shootButtons.Length; ++i)
				{
					shootButtons[i].gameObject.SetActive(!aiming || shootButtons[i] != AimingButton);
				}
			}
		}

		private bool Aiming
		{
			get
			{
				Weapon weapon = AimingButton ? WeaponController.GetWeapon(AimingButton.Purpose) : null;
				return aimingFinger != AimingFingerNone && weapon != null && weapon.Aimable;
			}
		}

		/// <summary>
		/// Deselects the old button before selecting the new one, so at most one stays enlarged.
		/// </summary>
		private InputShootButton AimingButton
		{
			get { return aimingButton; }
			set
			{
				if (aimingButton)
				{
					aimingButton.IsSelected = false;
				}

				aimingButton = value;

				if (aimingButton)
				{
					aimingButton.IsSelected = true;
				}
			}
		}

		public override Vector2 Direction
		{
			get { return Vector2.ClampMagnitude((joystickPin.anchoredPosition - joystickArea.anchoredPosition) / JoystickRadius, 1); }
		}

		public bool IsDragging
		{
			get;
			private set;
		}


		public void Init(WeaponController weaponController)
		{
			WeaponController = weaponController;

			foreach (var kvp in weaponController.Weapons)
			{
				// The purpose value is the button index. Negative values and values past the end
				// are skipped, and one past the end maps to the last button: with 3 buttons,
				// purpose 3 uses button 2.
				int index = (int)kvp.Key;
				if (index < 0 || index > shootButtons.Length)
				{
					continue;
				}
				if (index == shootButtons.Length)
				{
					index--;
				}

				InputShootButton button = shootButtons[index];
				button.Init(this);
			}

			// A self-assignment that runs the setter, so the joystick starts hidden and the
			// buttons start shown.
			AimingFinger = AimingFinger;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if (aimingFinger != AimingFingerNone)
			{
				return;
			}

			// A hit on a visible button wins and stops the loop. Until then, the first purpose-0
			// button is remembered as the fallback for a touch outside every button.
			AimingButton = null;
			for (int i = 0; i < shootButtons.Length; i++)
			{
				if (shootButtons[i].IsVisible && RectTransformUtility.RectangleContainsScreenPoint(shootButtons[i].RectTransform, eventData.position))
				{
					AimingButton = shootButtons[i];
					break;
				}
				else if (AimingButton == null && shootButtons[i].Purpose == 0)
				{
					AimingButton = shootButtons[i];
				}
			}
			if (AimingButton == null || AimingButton.IsVisible == false)
			{
				return;
			}

			startPosition = eventData.position;
			startTime = Time.realtimeSinceStartup;

			AimingFinger = eventData.pointerId;
			IsDragging = false;

			joystickArea.anchoredPosition = ClampToRect(ScreenToRect(eventData.position));
			UpdateJoystick(ScreenToRect(eventData.position));

			WeaponController.PrepareWeapon(AimingButton.Purpose, true);
		}

		public void OnDrag(PointerEventData eventData)
		{
			// Drags count only after holdTime and beyond a distance threshold: an area 200 wide at
			// canvas scale 0.5 with sensitivity 0.9 needs 90 pixels. Before that, IsDragging stays
			// false.
			if (AimingFinger != eventData.pointerId || Time.realtimeSinceStartup - startTime < holdTime 
				|| (startPosition - eventData.position).magnitude < joystickArea.rect.width * CanvasScale * sencetive)
			{
				return;
			}

			IsDragging = true;
			UpdateJoystick(ScreenToRect(eventData.position));
			WeaponController.AimDirection = Aiming ? CameraToWorld(Direction) : Vector3.zero;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			// Shares the release path. The second of the two calls finds the finger already
			// cleared and returns.
			OnPointerUp(eventData);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (AimingFinger != eventData.pointerId)
			{
				return;
			}

			// A non-aimable weapon released outside its button cancels the shot. Aimable weapons
			// always fire on release.
			bool cancel = !Aiming && !RectTransformUtility.RectangleContainsScreenPoint(AimingButton.RectTransform, eventData.position);
			if (!cancel)
			{
				UpdateJoystick(ScreenToRect(eventData.position));
				WeaponController.Shoot(AimingButton.Purpose, IsDragging ? CameraToWorld(Direction) : Vector3.zero);
			}
			// The weapon is unprepared whether or not it fired.
			WeaponController.PrepareWeapon(AimingButton.Purpose, false);

			AimingFinger = AimingFingerNone;
			AimingButton = null;
			IsDragging = false;
		}

		public void Show(Weapon.Purpose purpose, bool show)
		{
			for (int i = 0; i < shootButtons.Length; ++i)
			{
				if (shootButtons[i].Purpose == purpose)
				{
					shootButtons[i].IsVisible = show;
				}
			}
		}
	}
}
