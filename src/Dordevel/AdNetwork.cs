namespace Dordevel
{
    /// <summary>
    /// Values are ordinals, so the default value is DordevelAds, not None.
    /// </summary>
    public enum AdNetwork
    {
        DordevelAds,
        Admob,
        UnityAds,
        Vungle,
        Adcolony,
        Tapjoy,
        Facebook,
        Applovin,
        Chartboost,
        None,
        IronSource,
        AppNext
    }

}
