namespace GoogleMobileAds.Api
{
    // Describes the position for a banner ad.
    public enum AdPosition
    {
        // The banner appears at the top of the screen.
        Top,

        // The banner appears at the bottom of the screen.
        Bottom,

        // The banner appears at the top left of the screen.
        TopLeft,

        // The banner appears at the top right of the screen.
        TopRight,

        // The banner appears at the bottom left of the screen.
        BottomLeft,

        // The banner appears at the bottom right of the screen.
        BottomRight,

        /// <summary>
        /// The banner appears at the center of the screen.
        /// </summary>
        Center
    }
}
