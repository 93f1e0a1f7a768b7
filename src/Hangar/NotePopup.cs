/*
 * Draws one shared tooltip-style popup with a scale-in and scale-out animation. The static Show
 * finds or creates the single instance, places the field from a pivot choice and an offset, sets
 * the text and sizes the field to it. Update then closes the popup on the first key or button
 * press after a short delay. The instance reference is cleared on destroy, so the next Show looks
 * it up again.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;

namespace Hangar
{
    public class NotePopup : MonoBehaviour
    {
        // General
        [SerializeField]
        private Canvas canvas;
        [SerializeField]
        private Text message;
        [SerializeField]
        private RectTransform field;
        [SerializeField]
        private RectTransform arrow;

        // Settings
        [SerializeField]
        private float maxWidth;
        [SerializeField]
        private Vector3 testOffset;


        /// <summary>
        /// Says which point of the field sits at the given position, for example the top-left
        /// corner or the bottom centre.
        /// </summary>
        public enum Allow
        {
            Center,
            LeftTop,
            RightTop,
            LeftBottom,
            RightBottom,
            LeftCenter,
            RightCenter,
            CenterTop,
            CenterBottom
        }

        private static NotePopup instance;
        private Tween showTween;
        /// <summary>
        /// True from Show until Hide. Update only counts down and checks input while this is set.
        /// </summary>
        private bool isActive;
        /// <summary>
        /// Seconds, in unscaled time, before a key press may close the popup.
        /// </summary>
        private float hideDelay;

        /// <summary>
        /// Reuses an existing popup in the scene if there is one. Otherwise it instantiates the
        /// NotePopup prefab from Resources.
        /// </summary>
        private static void Init()
        {
            if (instance != null) return;
            instance = FindObjectOfType<NotePopup>();
            if (instance == null)
            {
                instance = Instantiate(Resources.Load<NotePopup>("NotePopup"));
            }
        }

        public static void Show(Vector3 position, Vector3 offset, Allow allow, string message)
        {
            Init();
            instance.ShowMessage(position, offset, allow, message);
        }

        private void ShowMessage(Vector3 position, Vector3 offset, Allow allow, string message)
        {
            gameObject.SetActive(true);
            // The pivot has to be set before the position, because position places the pivot
            // point.
            SetAllow(allow);
            // Offsets are scaled by the canvas scale factor. With scaleFactor 2, an offset of (10,
            // 0, 0) moves the field 20 units.
            field.position = position + (offset + testOffset) * canvas.scaleFactor;
            this.message.text = message;
            // The field is sized now and again one frame later, so the size is recomputed after
            // the frame in which the text changed.
            StartCoroutine(ResizeFieldRoutine());
            field.localScale = Vector3.zero;
            isActive = true;
            // Stops the same press that opened the popup from closing it at once.
            hideDelay = 0.1f;
            // Kills any running show or hide tween so it cannot fight the new scale-up, or run a
            // hide callback that deactivates the popup.
            if (showTween != null)
            {
                showTween.Kill();
            }
            showTween = field.DOScale(1, 0.15f);
        }

        IEnumerator ResizeFieldRoutine()
        {
            ResizeField();

            yield return null;

            ResizeField();
        }

        private void ResizeField()
        {


            float width = this.message.preferredWidth;
            float height = this.message.preferredHeight;


            // Number of maxWidth-wide strips the text would need. With maxWidth 400, a preferred
            // width of 900 gives ceil(2.25) = 3, so the field is clamped to 400. A width of 300
            // gives 1, so the field keeps 300.
            int widthMaxCount = Mathf.CeilToInt(width / maxWidth);
            
            // Adds 60 to the text's preferred height for the field.
            field.sizeDelta = new Vector2(widthMaxCount > 1 ? maxWidth : width, height + 60);
        }

        private void SetAllow(Allow allow)
        {
            switch (allow)
            {
                case Allow.Center:
                    {
                        field.pivot = new Vector2(0.5f, 0.5f);
                    }
                    break;
                case Allow.LeftTop:
                    {
                        field.pivot = new Vector2(0, 1);
                    }
                    break;
                case Allow.RightTop:
                    {
                        field.pivot = new Vector2(1, 1);
                    }
                    break;
                case Allow.LeftBottom:
                    {
                        field.pivot = new Vector2(0, 0);
                    }
                    break;
                case Allow.RightBottom:
                    {
                        field.pivot = new Vector2(1, 0);
                    }
                    break;
                case Allow.LeftCenter:
                    {
                        field.pivot = new Vector2(0, 0.5f);
                    }
                    break;
                case Allow.RightCenter:
                    {
                        field.pivot = new Vector2(1, 0.5f);
                    }
                    break;
                case Allow.CenterTop:
                    {
                        field.pivot = new Vector2(0.5f, 1);
                    }
                    break;
                case Allow.CenterBottom:
                    {
                        field.pivot = new Vector2(0.5f, 0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears the static reference so Init does not keep a destroyed instance.
        /// </summary>
        private void OnDestroy()
        {
            instance = null;
        }


        private void Hide()
        {
            isActive = false;
            if (showTween != null)
            {
                showTween.Kill();
            }
            showTween = field.DOScale(0, 0.15f);
            // Deactivates the object only after the scale-down finishes. A later Show kills this
            // tween, so a popup reopened mid-hide stays active.
            showTween.onComplete = () => { gameObject.SetActive(false); };
        }

        private void Update()
        {
            if (!isActive) return;
            // Uses unscaled time so the delay also runs out when the game's time scale is zero.
            hideDelay -= Time.unscaledDeltaTime;
            if (hideDelay > 0) return;
                if (Input.anyKeyDown) Hide();
        }

        /// <summary>
        /// Static entry point for closing the popup. It does nothing if no popup exists.
        /// </summary>
        public static void HideStatic()
        {
            if(instance != null)
            {
                instance.Hide();
            }
        }


    }
}
