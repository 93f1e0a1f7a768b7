/*
 * Show and hide animation contract for a UI element, with instant variants, callback actions, and
 * settable shown and hidden positions.
 */
using System;
using UnityEngine;

public interface IElementAnimator
{
    Action OnShow { get; set; }
    Action OnHide { get; set; }
    void Init(bool callCallbackAfterAnimation);
    void Show();
    void Hide(Action onHideCallback);
    void InstantShow();
    void InstantHide();
    void SetShowHidePosition(Vector3 showPosition, Vector3 hidePosition);
}
