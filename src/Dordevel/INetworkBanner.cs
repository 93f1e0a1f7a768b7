/*
 * Banner hooks for one ad network: init, load, hide and an enabled check.
 */
namespace Dordevel
{
    public interface INetworkBanner
    {
        void OnInitBanner();
        void OnLoadBanner();
        void OnHideBanner();
        bool IsBannerEnabled();
    }
}
