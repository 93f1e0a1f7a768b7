/*
 * Moves, turns and scales a shield between its rest pose under its parent and a shown pose given
 * relative to the hierarchy root. Awake records the rest pose and hides the shield. Setting
 * IsShowing only updates a flag, and it starts ShowRoutine only if none is running. The running
 * routine reads that flag every frame, so flipping it mid-animation reverses the motion instead of
 * restarting it.
 */
using System.Collections;
using UnityEngine;

namespace Game.Unit
{
    public class ShieldAnimator : MonoBehaviour
    {
        [SerializeField]
        [Range(0.01f, 10f)]
        private float showSpeed = 1f;

        [SerializeField]
        private Transform shield;

        [SerializeField]
        private Vector3 showPosition;

        [SerializeField]
        private Vector3 showRotation;

        [SerializeField]
        private Vector3 showScale;

        private Transform root;

        private Transform parent;

        private Vector3 initialPosition;

        private Quaternion initialRotation;

        private Vector3 initialScale;

        private bool show;

        private Coroutine showRoutine;

        private void Awake()
        {
            // The shield must be assigned. Its root and parent are cached here and reused every
            // frame as the animation's reference frames.
            root = shield.root;
            parent = shield.parent;

            initialPosition = shield.localPosition;
            initialRotation = shield.localRotation;
            initialScale = shield.localScale;

            shield.gameObject.SetActive(false);
        }

        public bool IsShowing
        {
            get
            {
                return show;
            }
            set
            {
                show = value;

                if (showRoutine == null)
                {
                    showRoutine = StartCoroutine(ShowRoutine());
                }
            }
        }

        private IEnumerator ShowRoutine()
        {
            shield.gameObject.SetActive(show);

            var colliders = GetComponentsInChildren<Collider>();
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = show;
            }

            float t = 0f;

            // Keeps running while shown, holding at t = 1, and after hiding until t drops below
            // zero. With showSpeed 2 and 0.02 s frames, t moves 0.04 per frame, so a full show
            // takes 25 frames.
            while (show || t > 0f)
            {
                if (show)
                {
                    t = Mathf.Min(1f, t + Time.deltaTime * showSpeed);
                }
                else
                {
                    t -= Time.deltaTime * showSpeed;
                }

                float value = Mathf.SmoothStep(0f, 1f, t);
                // Both endpoints are recomputed every frame, so the shield follows its parent and
                // root if they move.
                shield.position = Vector3.Lerp(parent.TransformPoint(initialPosition), root.TransformPoint(showPosition), value);
                shield.rotation = Quaternion.Lerp(parent.rotation * initialRotation, root.rotation * Quaternion.Euler(showRotation), value);
                shield.localScale = Vector3.Lerp(initialScale, showScale, value);

                yield return null;
            }

            shield.gameObject.SetActive(false);

            // Cleared last so the next IsShowing set can start a new routine.
            showRoutine = null;
        }
    }
}
