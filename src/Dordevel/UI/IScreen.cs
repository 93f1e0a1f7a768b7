/*
 * UI screen contract used by ScreenController and ScreenLocator: Init when first cached, Show with
 * arguments, Hide with an optional callback, back-press handling, and popup or panel kind.
 */
using System;

namespace Dordevel.UI
{
    public interface IScreen
    {
        void Init();
        
        void Show(object[] args);
        
        void Return();
        
        void Hide(Action onHideCallback);
        void Hide();
        
        void OnBackPressed();

        void InstantShow();
        void InstantHide();

        string GetSceneName();

        bool IsPopup();
        bool IsPanel();
    }
}
