/*
 * Marks itself triggered when the player's unit enters its collider, and optionally scrolls a
 * renderer's texture offset every frame as a visual effect.
 */
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(Collider))]
    public class TutorialPlayerTrigger : MonoBehaviour
    {
        public bool IsTriggered { get; private set; }

        private void OnValidate()
        {
            // Forces the collider to be a trigger in the editor so entries raise OnTriggerEnter
            // rather than collisions.
            GetComponent<Collider>().isTrigger = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            var destroyableObject = other.GetComponent<DestroyableObject>();
            if (destroyableObject == null)
            {
                // A hit collider may carry only a DestroyableObjectCollider, which points to the
                // object that owns it.
                var destroyableObjectCollider = other.GetComponent<DestroyableObjectCollider>();
                if (destroyableObjectCollider) destroyableObject = destroyableObjectCollider.Object;
            }
            if (destroyableObject)
            {
                // Overwritten on every entry, so a non-player object entering after the player
                // sets the flag back to false.
                IsTriggered = (destroyableObject.GetComponent<Unit.UnitObject>() == GameInfo.PlayerUnit);
            }
        }

        [SerializeField] private Renderer uvAnimatedRenderer;
        [SerializeField] private Vector2 uvAnimationSpeed;

        private void Update()
        {
            if (uvAnimatedRenderer)
            {
                // Accessing material gives this renderer its own material instance, so the scroll
                // does not change other renderers that share the asset.
                uvAnimatedRenderer.material.mainTextureOffset += uvAnimationSpeed * Time.deltaTime;
            }
        }
    }
}
