/*
 * Front for ads, analytics events and login. It exposes load-state flags, banner show and hide,
 * interstitials, and rewarded videos with a completion callback and an optional close callback.
 * ShowNativeOn fills an Image and Text and returns an Action, and SendEvent takes one to five
 * string parameters.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel
{
    public interface IDordevel
    {
        GameObject GetGameObject();

        bool IsInterstitialLoaded { get; }
        bool IsRewardedVideoLoaded { get; }
        bool IsRewardedVideoShowing { get; }
        bool CanShowPersonalizedAds { get; }


        void Init();
        
        void DisableAds();
        
        void ShowBanner();
        void HideBanner();
        
        void ShowInterstitial();
        
        void ShowRewardedVideoAd(Action onWatchCompleted, Action onClose = null);

        Action ShowNativeOn(Image icon, Text label);
            
        void SendEvent(string p1);
        void SendEvent(string p1, string p2);
        void SendEvent(string p1, string p2, string p3);
        void SendEvent(string p1, string p2, string p3, string p4);
        void SendEvent(string p1, string p2, string p3, string p4, string p5);

        void Login();
        void ShowQQ();
        void HideQQ();
    }
}
