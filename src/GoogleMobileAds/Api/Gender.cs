namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// Enum used to specify gender for audience targeting.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown gender for audience targeting.
        /// </summary>
        Unknown,

        /// <summary>
        /// Male gender for audience targeting.
        /// </summary>
        Male,

        /// <summary>
        /// Female gender for audience targeting.
        /// </summary>
        Female
    }
}
