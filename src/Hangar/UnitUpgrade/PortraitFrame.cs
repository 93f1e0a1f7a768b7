/*
 * Shows a unit's skins as a carousel of rendered portraits that the player can spin through,
 * drag-rotate and select. Show fetches one renderer per icon slot, lays the icons out around the
 * chosen skin and refreshes the buttons. It returns the UnitObject of the unit's saved skin. Hide
 * releases those renderers and stops the carousel animation, so each Show should be matched by a
 * Hide. NextSkin and PrevSkin move the index with wraparound, animate the carousel and decide
 * which of the select, unlock, coming-soon or case-drop panels to show. While no pointer is down,
 * Update spins the front model on its own.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using PlayerInfo;
using Game.Unit;
using Dordevel;
using Data;
using Default.Utils;

namespace Hangar.UnitUpgrade
{
    public class PortraitFrame : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Multiplier from horizontal pointer movement in pixels to the amount passed to Rotate.
        /// </summary>
        [SerializeField] private float rotateSensitive = 1;

        [SerializeField] private GameObject chosen;
        [SerializeField] private Text choseText;
        [SerializeField] private RawImage[] unitIcons;
        [SerializeField] private GameObject selectButton;
        [SerializeField] private GameObject unlockInfo;
        [SerializeField] private GameObject skinCommingSoon;
        [SerializeField] private GameObject skinFromCase;
        [SerializeField] private NameTextField unlockInfoText;
        [SerializeField] private Text unlockInfoValue;
        [SerializeField] private Text skinFromCaseInfo;

        private System.Action onSelect;
        private UnitRenderer[] unitRenderers;
        /// <summary>
        /// Index of the skin at the front of the carousel, into both unitIcons and unitRenderers;
        /// it is copied to unit.SelectedSkin only when that skin is available.
        /// </summary>
        private int selectedSkin;
        private Units.Unit unit;
        private Sequence rotateSequence;
        private bool drag;
        /// <summary>
        /// Factor for the idle spin in Update, capped at 1.
        /// </summary>
        private float dragSpeed;

        public UnitObject Show(Units.Unit unit, System.Action onSelect)
        {
            this.onSelect = onSelect;
            this.unit = unit;
            chosen.SetActive(Units.SelectedUnit == unit);
            unitRenderers = new UnitRenderer[unitIcons.Length];
            for (int i = 0; i < unitRenderers.Length; i++)
            {
                // Slot i is rendered with skin index i, so icon order and skin order match.
                unitRenderers[i] = UnitRendererController.Get(unit.Name, i);
                unitIcons[i].texture = unitRenderers[i].Texture;
            }
            selectedSkin = unit.SelectedSkin;
            // Uses the default instant layout, so the carousel snaps into place on open without
            // tweening.
            RotateSkins();
            RefreshButtons();
            drag = false;
            dragSpeed = 1;
            // Reads unit.SelectedSkin rather than selectedSkin, because RefreshButtons may have
            // just written an available skin back to the unit.
            return unitRenderers[unit.SelectedSkin].UnitObject;
        }

        public void Hide()
        {
            if (unitRenderers != null)
            {
                for (int i = 0; i < unitRenderers.Length; i++)
                {
                    UnitRendererController.Hide(unitRenderers[i]);
                }
                unitRenderers = null;
            }
            if (rotateSequence != null)
            {
                rotateSequence.Kill();
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Only the front skin's model turns while dragging.
            unitRenderers[selectedSkin].Rotate(eventData.delta.x * rotateSensitive);
        }

        public void Select()
        {
            if (onSelect != null)
				onSelect();
        }

        public void NextSkin()
        {
            // Wraps forward, e.g. with 3 slots index 2 becomes 0.
            selectedSkin = (selectedSkin + 1) % unitIcons.Length;
            RotateSkins(false);
            RefreshButtons();
        }

        public void PrevSkin()
        {
            selectedSkin -= 1;
            // Wraps backward from the first slot to the last.
            if (selectedSkin < 0)
                selectedSkin = unitIcons.Length - 1;
            RotateSkins(false);
            RefreshButtons();
        }

        private void RotateSkins(bool instant = true)
        {
            // Killing the previous sequence first keeps two tweens from moving the same icons at
            // once when the player taps quickly.
            if (rotateSequence != null)
            {
                rotateSequence.Kill();
            }
            if (!instant)
            {
                rotateSequence = DOTween.Sequence();
            }
            // Each slot is spaced evenly around a circle, e.g. 4 icons are 90 degrees apart.
            float rad = 360f * Mathf.Deg2Rad / unitIcons.Length;
            for (int i = 0; i < unitIcons.Length; i++)
            {
                float posRad = rad * (i - selectedSkin);
                float sin = Mathf.Sin(posRad);
                float cos = Mathf.Cos(posRad);
                // Slots lie on a flat ellipse 280 wide and 30 deep. With 4 icons and skin 0 in
                // front, icon 0 sits at (0,0), icon 1 at (280,30) and icon 2 at (0,60), so the
                // skins behind rise and move aside.
                Vector2 pos = new Vector2(sin * 280, 30 - cos * 30);
                if (instant)
                {
                    unitIcons[i].rectTransform.anchoredPosition = pos;
                }
                else
                {
                    // Join runs every move and scale in parallel over the same 0.3 seconds.
                    rotateSequence.Join(unitIcons[i].rectTransform.DOAnchorPos(pos, 0.3f));
                }
                // The front slot gets scale 1.0 and the opposite slot 0.7, e.g. a slot at 90
                // degrees gets 0.85.
                float scale = 0.85f + cos * 0.15f;
                if (instant)
                {
                    unitIcons[i].rectTransform.localScale = new Vector3(scale, scale, scale);
                }
                else
                {
                    rotateSequence.Join(unitIcons[i].rectTransform.DOScale(scale, 0.3f));
                }
                if (i == selectedSkin)
                {
                    // Moving the front icon last in the hierarchy draws it on top of the others.
                    unitIcons[i].rectTransform.SetAsLastSibling();
                }
            }
        }

        private void RefreshButtons()
        {
            // Unlocked units show skin choices. Locked units hide every skin panel and show the
            // unlock requirement instead.
            if (unit.IsAvailable)
            {
                unlockInfo.SetActive(false);
                if (unit.IsSkinAvailable(selectedSkin))
                {
                    selectButton.SetActive(true);
                    // Reads "ok" when this unit is already the selected one, otherwise "choose".
                    choseText.text = Localizator.s(Units.SelectedUnit != unit ? "choose" : "ok").ToLower();
                    skinCommingSoon.SetActive(false);
                    skinFromCase.SetActive(false);
                    // Browsing to an owned skin saves it on the unit at once, without a separate
                    // confirm.
                    unit.SelectedSkin = selectedSkin;
                }
                else
                {
                    selectButton.SetActive(false);
                    // Slots past the unit's skin count have no skin yet, while lower indices that
                    // are not owned come from the legendary case.
                    if (selectedSkin >= unit.Info.SkinsCount)
                    {
                        skinCommingSoon.SetActive(true);
                        skinFromCase.SetActive(false);
                    }
                    else
                    {
                        skinCommingSoon.SetActive(false);
                        skinFromCase.SetActive(true);
                        skinFromCaseInfo.text = Localizator.localized("skin_drops_from").ToLower() + "\n<color=#8FF8F6>" + Localizator.localized("legendary_case").ToLower() + "</color>";
                    }
                }
            }
            else
            {
                skinCommingSoon.SetActive(false);
                skinFromCase.SetActive(false);
                selectButton.SetActive(false);
                unlockInfo.SetActive(true);
                // Stays 0 if no player-level reward grants this unit.
                int lvl = 0;
                LevelReward[] rewards = PlayerLevelsList.GetAllRewards();
                for (int i = 0; i < rewards.Length; i++)
                {
                    // The first reward of unit type whose value matches the unit's name is used.
                    if (rewards[i].Type == LevelReward.RewardType.Unit && rewards[i].Value == unit.Name)
                    {
                        lvl = PlayerLevelsList.ExpToLevel(i + 2);
                        break;
                    }
                }
                unlockInfoText.text = Localizator.s("collect").ToLower();
                unlockInfoValue.text = lvl.ToString();
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Both drag start and pointer down set the flag, so the idle spin stops as soon as the
            // pointer touches the frame.
            drag = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            drag = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            drag = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            drag = false;
        }

        private void Update()
        {
            // The renderer check relies on Unity's object test, so a destroyed renderer is
            // skipped. A null array after Hide is skipped too.
            if (!drag && unitRenderers != null && unitRenderers[selectedSkin])
            {
                // The factor grows by 0.5 per second up to 1, and at full speed the model turns 10
                // units per second.
                dragSpeed = Mathf.Min(dragSpeed + Time.deltaTime * 0.5f, 1);
                unitRenderers[selectedSkin].Rotate(dragSpeed * Time.deltaTime * 10);
            }
        }
    }
}
