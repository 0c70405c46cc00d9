namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents locations where ads can be shown on screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// An ad positioned at the top of the screen.
        /// </summary>
        Top,

        /// <summary>
        /// An ad positioned at the bottom of the screen.
        /// </summary>
        Bottom,

        /// <summary>
        /// An ad positioned at the top-left of the screen.
        /// </summary>
        TopLeft,

        /// <summary>
        /// An ad positioned at the top-right of the screen.
        /// </summary>
        TopRight,

        /// <summary>
        /// An ad positioned at the bottom-left of the screen.
        /// </summary>
        BottomLeft,

        /// <summary>
        /// An ad positioned at the bottom-right of the screen.
        /// </summary>
        BottomRight,

        /// <summary>
        /// An ad positioned at the center of the screen.
        /// </summary>
        Center
    }
}
