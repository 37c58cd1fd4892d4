namespace CALBETOR.Mobile.FL.Android.Enumerations
{
    /// <summary>
    /// Source a photo comes from.
    /// </summary>
    public enum CaptureType
    {
        /// <summary>
        /// Photo is captured by launching the device's camera application.
        /// </summary>
        Camera,
        /// <summary>
        /// Photo is captured from the device's photo gallery.
        /// </summary>
        Gallery
    }
}
