namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    /// <summary>
    /// TimecardLocationFlag
    /// </summary>
    public enum TimecardLocationFlag
    {
        /// <summary>
        /// HighAccuracy is the zero value, so an unset flag reads as HighAccuracy. The members are
        /// not in accuracy order, so code should compare them by name, not by numeric value.
        /// </summary>
        HighAccuracy,
        Unavailable,
        Auto,
        LowAccuracy,
        /// <summary>
        /// Named when a timecard location has no flag at all.
        /// </summary>
        unknown,
        /// <summary>
        /// Results of the geotagging report for a clock in or clock out.
        /// </summary>
        NotTagged,
        ManuallyRecorded,
        Calculated,
        NotCalculated,
        Flagged,
        NoLocation
    }
}
