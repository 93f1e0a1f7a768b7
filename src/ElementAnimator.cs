/*
 * Moves the transform's local position between two set positions with a DOTween tween. The object
 * is activated before it shows and deactivated once a hide tween completes. Each move kills the
 * running tween first, so a Show during a Hide turns back midway. OnShow and OnHide run either
 * when the move starts or when it ends, as set by Init.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Slides an element between its show and hide positions; it is inactive while hidden.
/// </summary>
public class ElementAnimator : MonoBehaviour, IElementAnimator
{
    [SerializeField] private Vector3 showPosition;
    [SerializeField] private Vector3 hidePosition;
    [SerializeField] private float duration = 0.3f;

    private bool callCallbackAfterAnimation;
    private Tween tween;

    public Action OnShow { get; set; }
    public Action OnHide { get; set; }

    /// <summary>
    /// With callCallbackAfterAnimation the callbacks wait for the slide to end; otherwise they run
    /// as it starts.
    /// </summary>
    public void Init(bool callCallbackAfterAnimation)
    {
        this.callCallbackAfterAnimation = callCallbackAfterAnimation;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        Slide(showPosition, null, OnShow);
    }

    public void Hide()
    {
        Hide(null);
    }

    public void Hide(Action onHideCallback)
    {
        // Combining delegates keeps whichever one is set; if both are null, no callback runs. The
        // object is deactivated before the callbacks run.
        Slide(hidePosition, () => gameObject.SetActive(false), OnHide + onHideCallback);
    }

    public void InstantShow()
    {
        // Killing without completing skips OnComplete, so an interrupted hide neither deactivates
        // the object afterwards nor runs its callback.
        tween.Kill();
        transform.localPosition = showPosition;
        gameObject.SetActive(true);
    }

    public void InstantHide()
    {
        tween.Kill();
        transform.localPosition = hidePosition;
        gameObject.SetActive(false);
    }

    public void SetShowHidePosition(Vector3 showPosition, Vector3 hidePosition)
    {
        this.showPosition = showPosition;
        this.hidePosition = hidePosition;
    }

    private void Slide(Vector3 position, Action onEnd, Action callback)
    {
        // The tween being replaced never reaches OnComplete, so its onEnd and any callback it
        // would have run after the slide are dropped.
        tween.Kill();
        if (!callCallbackAfterAnimation)
        {
            callback?.Invoke();
        }

        tween = transform.DOLocalMove(position, duration).OnComplete(() =>
        {
            onEnd?.Invoke();
            if (callCallbackAfterAnimation)
            {
                callback?.Invoke();
            }
        });
    }
}
