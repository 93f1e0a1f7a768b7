// Stands in for the publisher's plugin (DordevelLocator and the IDordevel it hands out), whose ads, events and login
// can't be had here: a rewarded ad counts as watched (its callbacks run), an interstitial or a banner shows nothing, a
// native ad is never loaded, and events, login and QQ are only written to the console.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel
{
    public static class DordevelLocator
    {
        private static IDordevel plugin;

        public static IDordevel getPlugin()
        {
            return plugin ?? (plugin = new DordevelStandIn());
        }
    }

    internal class DordevelStandIn : IDordevel
    {
        // The plugin has no object of its own here.
        public GameObject GetGameObject()
        {
            return null;
        }

        public bool IsInterstitialLoaded => false;
        public bool IsRewardedVideoLoaded => true;
        public bool IsRewardedVideoShowing => false;
        public bool CanShowPersonalizedAds => false;

        public void Init() => Log("init");
        public void DisableAds() => Log("ads disabled");
        public void ShowBanner() => Log("banner shown");
        public void HideBanner() => Log("banner hidden");
        public void ShowInterstitial() => Log("interstitial shown");

        public void ShowRewardedVideoAd(Action onWatchCompleted, Action onClose = null)
        {
            Log("rewarded video watched");
            onWatchCompleted?.Invoke();
            onClose?.Invoke();
        }

        public Action ShowNativeOn(Image icon, Text label)
        {
            Log("no native ad");
            return null;
        }

        public void SendEvent(string p1) => Log("event " + p1);
        public void SendEvent(string p1, string p2) => Log("event " + string.Join(", ", p1, p2));
        public void SendEvent(string p1, string p2, string p3) => Log("event " + string.Join(", ", p1, p2, p3));
        public void SendEvent(string p1, string p2, string p3, string p4) => Log("event " + string.Join(", ", p1, p2, p3, p4));
        public void SendEvent(string p1, string p2, string p3, string p4, string p5) => Log("event " + string.Join(", ", p1, p2, p3, p4, p5));

        public void Login() => Log("login");
        public void ShowQQ() => Log("QQ shown");
        public void HideQQ() => Log("QQ hidden");

        static void Log(string message)
        {
            Debug.Log("Dordevel: " + message);
        }
    }
}
