namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Initializes the mobile ads SDK with the given app ID.
        /// </summary>
        void Initialize(string appId);

        // Updates the app volume.
        void SetApplicationVolume(float volume);

        // Updates the app mute state.
        void SetApplicationMuted(bool muted);

        // Updates the pause on application background setting for iOS.
        void SetiOSAppPauseOnBackground(bool pause);
    }
}
