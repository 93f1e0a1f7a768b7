/*
 * Each frame after Init, it asks VisibilityController what the player's team sees, then shows or
 * hides the renderer of every unit on another team; the renderers of the player's own team are not
 * touched here.
 */
using System.Collections.Generic;
using Game.Unit;
using UnityEngine;

namespace Game {
    /// <summary>
    /// Draws the enemies the player's team sees and hides the others.
    /// </summary>
    public class PlayerVisionController : MonoBehaviour {
        private UnitObject player;

        public void Init(UnitObject player) {
            this.player = player;
        }

        private void LateUpdate() {
            if (player == null) {
                return;
            }

            List<UnitObject> seen = VisibilityController.GetTeamVisible(player.UnitController.Team);
            foreach (UnitObject unit in GameInfo.Units) {
                if (unit.UnitController.Team == player.UnitController.Team) {
                    continue;
                }

                // The list is fetched anew every frame, so a unit that drops out of sight is
                // hidden on the next LateUpdate.
                if (seen.Contains(unit)) {
                    unit.UnitRenderer.Show();
                } else {
                    unit.UnitRenderer.Hide();
                }
            }
        }
    }
}
