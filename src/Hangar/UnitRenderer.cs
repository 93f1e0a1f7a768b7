/*
 * Shows one unit in the hangar preview on its own camera render texture. Show rebuilds the unit
 * object as a static model: physics and animation are removed, control and weapons are disabled,
 * and an unowned skin is drawn with the locked material. Rotate turns the mount around Y.
 */
using UnityEngine;
using PlayerInfo;
using Game.Unit;
using Default.Utils;

namespace Hangar
{
	public class UnitRenderer : MonoBehaviour
	{
		[SerializeField]
		private Transform unitPosition;
		[SerializeField]
		private Camera camera;
        [SerializeField]
        private Material lockedMaterial;
        /// <summary>
        /// Y rotation of the mount. Show resets it and Rotate accumulates it.
        /// </summary>
        private Vector3 angle;
		private UnitObject unitObject;
        private RenderTexture texture;
		public UnitObject UnitObject
		{
			get
			{
				return unitObject;
			}
		}
        public RenderTexture Texture
        {
            get
            {
                return texture;
            }
        }
        /// <summary>
        /// Any earlier unit object is destroyed first, so each renderer holds only one model.
        /// </summary>
        public void Show(Units.Unit unit, int skinId = 0)
        {
			if(unitObject != null)
			{
				Destroy(unitObject.gameObject);
			}
			// Starts every shown unit turned 180 degrees.
			angle.y = 180;
			unitPosition.transform.localEulerAngles = angle;

            // A skin id in the range 0 to SkinsCount - 1 is shown normally. Any other id, for
            // example -1 or SkinsCount, creates skin 0 and draws it as locked.
            bool active = skinId >= 0 && skinId < unit.Info.SkinsCount;

            unitObject = UnitObject.Create(new UnitCreateParams("UnitUpgrade", unit.Info, unit.Level, active ? skinId : 0));
			// Removes physics and body animation and switches off control and weapons, so the
			// model stays a still display.
			Destroy(unitObject.UnitPhysics.Body);
			Destroy(unitObject.UnitPhysics);
			Destroy(unitObject.GetComponentInChildren<BodyAnimator>());
			unitObject.UnitController.IsActive = false;
			unitObject.WeaponController.enabled = false;
			// Zeroes the local transform so the model sits exactly on the mount.
			unitObject.transform.SetParent(unitPosition);
			unitObject.transform.localPosition = Vector3.zero;
			unitObject.transform.localEulerAngles = Vector3.zero;
			unitObject.transform.localScale = Vector3.one;
			unitObject.UnitRenderer.SetInvisible(false);
			Utils.SetLayer(unitObject.gameObject, 15);
            if (!active)
            {
                Renderer[] renderers = unitObject.GetComponentsInChildren<Renderer>();
                for (int i = 0; i < renderers.Length; i++)
                {
                    // Particle renderers are hidden rather than recoloured.
                    if (renderers[i].GetComponent<ParticleSystem>() != null)
                    {
                        renderers[i].gameObject.SetActive(false);
                        continue;
                    }
                    // Every material slot gets the locked material, so the slot count stays the
                    // same.
                    Material[] mats = new Material[renderers[i].materials.Length];
                    for(int j = 0; j < mats.Length; j++)
                    {
                        mats[j] = lockedMaterial;
                    }
                    renderers[i].materials = mats;
                }
            }
            // Only the first Show makes the texture. It copies the camera's current target
            // settings and replaces the target, so later calls reuse this instance's own texture.
            if(texture == null)
            {
                texture = new RenderTexture(camera.targetTexture);
                camera.targetTexture = texture;
            }
		}
        public void Rotate(float angle)
        {
            // Positive values turn the mount the other way, since the angle is subtracted.
            this.angle.y -= angle;
            unitPosition.transform.localEulerAngles = this.angle;
        }
    }
}
