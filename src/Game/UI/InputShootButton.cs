/*
 * A single weapon button. InputWeapon's Init gives it an owner and the icon of the weapon for its
 * purpose, and the button stays active only if it has an icon image. Update shows the weapon's
 * cooldown ratio as a fill, and IsVisible switches every child graphic together.
 */
using Game.Unit;

using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
	[RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
	public class InputShootButton : MonoBehaviour
	{
		[SerializeField]
		private Image fill, icon;

		[SerializeField]
		private Weapon.Purpose purpose;


		private Graphic[] renderers;
		private bool isSelected;
		private InputWeapon owner;


		public Weapon.Purpose Purpose
		{
			get { return purpose; }
		}

		public RectTransform RectTransform
		{
			get; private set;
		}

		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				isSelected = value;
				// A selected button is scaled to 1.25 times its normal size.
				transform.localScale = isSelected ? Vector3.one * 1.25f : Vector3.one;
			}
		}

		public bool IsVisible
		{
			get
			{
				// Visible if at least one child graphic is enabled.
				for (int i = 0; i < renderers.Length; ++i)
				{
					if (renderers[i].enabled)
					{
						return true;
					}
				}
				return false;
			}
			set
			{
				for (int i = 0; i < renderers.Length; ++i)
				{
					renderers[i].enabled = value;
				}
			}
		}


		private void Awake()
		{
			RectTransform = GetComponent<RectTransform>();
			renderers = GetComponentsInChildren<Graphic>();
		}

		public void Init(InputWeapon owner)
		{
			this.owner = owner;
			if (icon != null)
				icon.sprite = owner.WeaponController.Weapons[purpose].Icon;

			gameObject.SetActive(icon != null);
		}

		private void Update()
		{
			// A button whose purpose has no weapon is never given an owner.
			if (fill && owner)
			{
				float max = owner.WeaponController.GetComboMax(purpose);
				float combo = owner.WeaponController.GetCooldown(purpose);

				// Example: a cooldown of 2 against a maximum of 4 fills half the image.
				fill.fillAmount = combo / max;
			}
		}
	}
}
