// Stands in for the Google Mobile Ads SDK's types that the game's AdMob adapter and its client interfaces name. No ad
// is ever requested here, so they hold nothing.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }

    public class InterstitialAd
    {
    }

    public class RewardBasedVideoAd
    {
    }

    public class Reward : EventArgs
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }
}
