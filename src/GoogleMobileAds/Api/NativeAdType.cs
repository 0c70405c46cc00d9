namespace GoogleMobileAds.Api
{
    using GoogleMobileAds.Common;

    /// <summary>
    /// Represents the types of native ads.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// A custom template native ad. If you request for multiple types of native
        /// ad, then you must also request for NativeAdType.CustomTemplate at least
        /// once if you want to get custom template ads.
        /// </summary>
        CustomTemplate,
    }
}
