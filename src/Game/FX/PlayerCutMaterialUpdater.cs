using UnityEngine;

namespace Game.FX {
    /// <summary>
    /// Tells the materials that cut away what stands between the camera and the player where the
    /// player is, every frame of a battle.
    /// </summary>
    public class PlayerCutMaterialUpdater : MonoBehaviour {
        private static PlayerCutMaterialUpdater instance;

        public static void CheckInstance() {
            if (instance == null) {
                instance = new GameObject(typeof(PlayerCutMaterialUpdater).Name).AddComponent<PlayerCutMaterialUpdater>();
            }
        }

        private void LateUpdate() {
            if (GameInfo.PlayerUnit != null) {
                Shader.SetGlobalVector("_PlayerPosition", GameInfo.PlayerUnit.transform.position);
            }
        }
    }
}
