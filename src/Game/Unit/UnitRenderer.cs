/*
 * Shows, hides and fades a unit's renderers, collecting every child Renderer on first use. Show
 * and Hide switch the renderers' enabled flags only when the visible flag changes, and
 * SetInvisible sets the _Alpha float on every material to 0.5 or 1.
 */
using UnityEngine;

namespace Game.Unit {
    public class UnitRenderer : MonoBehaviour {
        private const float hideAlpha = 0.5f;

        private Renderer[] renderers;
        private bool visible;
        private bool initialized;

        public void Init() {
            // Renderers added under the unit after this call are not picked up.
            renderers = GetComponentsInChildren<Renderer>();

            visible = true;
            initialized = true;
        }
        
        public void Show() {
            if (!initialized) {
                Init();
            }
            
            if (visible == true) return;

            for (int i = 0; i < renderers.Length; i++) {
                renderers[i].enabled = true;
            }
            
            visible = true;
        }

        public void Hide(float delay = 0.0f) {
            if (!initialized) {
                Init();
            }

            if (!visible)
                return;

            visible = false;

            HideDelayed();
        }

        private void HideDelayed() {
            if (visible) return;

            for (int i = 0; i < renderers.Length; i++) {
                renderers[i].enabled = false;
            }
        }

        public void SetInvisible(bool state) {
            if (!initialized) {
                Init();
            }

            for (int i = 0; i < renderers.Length; i++) {
                // Renderer.materials returns instances for this renderer, so the alpha change
                // affects only this unit.
                for (int j = 0; j < renderers[i].materials.Length; j++) {
                    renderers[i].materials[j].SetFloat("_Alpha", state ? hideAlpha : 1f);
                }
            }
        }
    }
}
