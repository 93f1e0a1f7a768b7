/*
 * Blinking UI marker for the tutorial, shown and hidden by enabling and disabling the component,
 * which toggles its Graphic. Show moves it onto a given RectTransform, and it hides itself when a
 * key or mouse press lands on it under the UI raycast.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace Game
{
    public class TutorialHighlight : MonoBehaviour
    {
        [SerializeField] Color[] blinkColors;
        [SerializeField] Graphic graphic;
        [SerializeField, Range(0.1f, 10f)] float blinkColorDuration = 0.5f;

        RectTransform rectTransform;

        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            // Starting on the last colour makes the loop seamless: the tweens run from the first
            // colour to the last, and each pass ends on the colour the next one starts from.
            graphic.color = blinkColors[blinkColors.Length - 1];

            Sequence seq = DOTween.Sequence();
            for(int i = 0; i < blinkColors.Length; ++i)
            {
                seq.Append(graphic.DOColor(blinkColors[i], blinkColorDuration));
            }
            seq.SetLoops(-1).Play();

            // The colour loop keeps running while the marker is hidden. Disabling here fires
            // OnDisable, so the marker starts hidden.
            this.enabled = false;
        }

        public void Show(RectTransform place)
        {
            if(place == null) return;

            rectTransform.position = place.position;

            this.enabled = true;
        }

        void Update()
        {
            if(Input.anyKeyDown)
            {
                EventSystem eventSystem = EventSystem.current;

                List<RaycastResult> raycastResults = new List<RaycastResult>();
                eventSystem.RaycastAll(new PointerEventData(eventSystem) { position = Input.mousePosition }, raycastResults);

                for(int i = 0; i < raycastResults.Count; ++i)
                {
                    if(raycastResults[i].gameObject == gameObject)
                    {
                        this.enabled = false;
                        return;
                    }
                }
            }
        }

        void OnEnable()
        {
            if(graphic) graphic.enabled = true;
        }

        void OnDisable()
        {
            if(graphic) graphic.enabled = false;
        }
    }
}
