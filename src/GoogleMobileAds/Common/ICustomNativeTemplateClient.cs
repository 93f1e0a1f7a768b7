using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    public interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Asset values are read by name; GetAvailableAssetNames lists the valid names.
        /// </summary>
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        // Handles a click on the given asset of the native ad.
        void PerformClick(string assetName);

        // Records an impression once the native ad is shown to the user.
        void RecordImpression();
    }
}
