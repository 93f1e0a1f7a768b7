using System.Collections.Generic;
using Default.Utils;
using Game.Unit;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// A health bar over every living unit the player's team sees, with its icon and name; the
    /// player's own bar carries the reload bar of its basic weapon.
    /// </summary>
    public class HealthBarsController : MonoBehaviour
    {
        private static readonly Vector3 barHeight = new Vector3(0f, 2f, 0f);

        /// <summary>
        /// The first bar is the template the units' bars are cloned from, unit i's being bar i + 1;
        /// a bar's filled Image shows the health.
        /// </summary>
        [SerializeField] private List<HealthBarInfo> bars;
        [SerializeField] private PlayerReloadBar reloadBar;

        private UnitController player;

        public void Init(UnitController player)
        {
            this.player = player;

            for (int i = 0; i < GameInfo.Units.Count; i++)
            {
                bars.GetElementOrClone(i + 1).Show(GameInfo.Units[i].UnitInfo.Icon, GameInfo.Units[i].UnitController.Name);
            }

            int playerIndex = GameInfo.Units.FindIndex(unit => unit.UnitController == player);
            reloadBar.Show(GameInfo.Units[playerIndex], bars[playerIndex + 1].transform);
        }

        private void LateUpdate()
        {
            if (player == null)
            {
                return;
            }

            List<UnitObject> seen = VisibilityController.GetTeamVisible(player.Team);
            Camera camera = Camera.main;
            for (int i = 0; i < GameInfo.Units.Count; i++)
            {
                UnitObject unit = GameInfo.Units[i];
                // Units that join later (the tutorial's dummies) get their bars here.
                HealthBarInfo bar = bars.GetElementOrClone(i + 1);
                // Teammates' bars always show and enemies' only while the team sees them.
                bool shown = unit.UnitController.IsAlive && unit.gameObject.activeInHierarchy && (unit.UnitController.Team == player.Team || seen.Contains(unit));
                if (shown != bar.gameObject.activeSelf)
                {
                    if (shown)
                    {
                        bar.Show(unit.UnitInfo.Icon, unit.UnitController.Name);
                    }
                    else
                    {
                        bar.Hide();
                    }
                }

                if (shown)
                {
                    bar.GetComponent<Image>().fillAmount = unit.UnitController.HealthAmount;
                    RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)bar.transform.parent,
                        camera.WorldToScreenPoint(unit.transform.position + barHeight), null, out Vector2 point);
                    bar.transform.localPosition = point;
                }
            }
        }
    }
}
