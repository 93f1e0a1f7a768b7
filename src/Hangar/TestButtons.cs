/*
 * Holds handlers for a set of test actions, such as money, crystals, cases, experience, tutorial,
 * skins and daily missions. All of these have empty bodies. Awake calls Init, which deactivates
 * and destroys the object as soon as it wakes, so the grid and button it references never appear.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayerInfo;

namespace Hangar
{
    public class TestButtons : MonoBehaviour
    {
        [SerializeField]
        private GameObject grid;
        [SerializeField]
        private RectTransform showButton;
        /// <summary>
        /// Not read by any method shown.
        /// </summary>
        private bool show = false;

        private void Awake()
        {
            Init();
        }

        public void ShowOrHide()
        {
        }

        public void Money()
        {
        }

        public void Crystals()
        {
        }

        public void Case(int index)
        {
        }

        /// <summary>
        /// Deactivates first so the object disappears in this frame, since Destroy itself takes
        /// effect later.
        /// </summary>
        public void Init()
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }

        public void AddExp(int value)
        {
        }

        public void StartTutorialIntro()
        {
        }

        public void SetAbility(bool state)
        {
        }

        public void SkinUnlock(int skinId)
        {
        }

        public void DailyMissionsInc()
        {
        }

        public void DailyMissionsRegenerate()
        {
        }

        public void DailyMissionsRegenerateHard()
        {
        }
    }
}
