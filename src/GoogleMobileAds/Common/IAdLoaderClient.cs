namespace GoogleMobileAds.Common
{
    using System;
    using GoogleMobileAds.Api;

    // The client interface for an AdLoader.
    public interface IAdLoaderClient
    {
        // Method to set AdLoaderClient callbacks.

        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Raised when a custom template ad loads; failures go to OnAdFailedToLoad instead.
        /// </summary>
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Loads the ad.
        void LoadAd(AdRequest request);
    }
}
