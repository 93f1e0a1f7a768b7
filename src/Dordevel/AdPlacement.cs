/*
 * The four ad formats: interstitial, rewarded, banner and native.
 */
namespace Dordevel
{
    public enum AdPlacement
    {
        Interstitial,
        Rewarded,
        Banner,
        Native
    }
}
