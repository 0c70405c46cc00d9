/*
 * Client interface for a custom native template ad: text and image bytes are fetched by asset key,
 * and clicks and impressions are reported.
 */
namespace GoogleMobileAds.Common
{
    using System.Collections.Generic;

    // The client interface for a CustomNativeTemplateAd.
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
