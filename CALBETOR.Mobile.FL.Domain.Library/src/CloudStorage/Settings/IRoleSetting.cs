using System;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    /// <summary>
    /// A role setting has both a string ID and an integer RoleID, and these are separate keys.
    /// UpdateDate records when the settings last changed.
    /// </summary>
    public interface IRoleSetting
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        string ID { get; set; }

        /// <summary>
        /// Gets or sets the role id.
        /// </summary>
        int RoleID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is timecard enabled.
        /// </summary>
        bool IsTimecardEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is equipment enabled.
        /// </summary>
        bool IsEquipmentEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is JobNote enabled.
        /// </summary>
        bool IsJobNoteEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is material enabled.
        /// </summary>
        bool IsMaterialEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is quantity enabled.
        /// </summary>
        bool IsQuantityEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is weather enabled.
        /// </summary>
        bool IsWeatherEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is RFC enabled.
        /// </summary>
        bool IsRFCEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is daily log enabled.
        /// </summary>
        bool IsDailyLogEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is submited time enabled.
        /// </summary>
        bool IsSubmitedTimeEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is view others submitted time enabled.
        /// </summary>
        bool IsViewOthersSubmittedTimeEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is CICO enabled.
        /// </summary>
        bool IsCICOEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is single TC enabled.
        /// </summary>
        bool IsSingleTCEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is grid enabled.
        /// </summary>
        bool IsGridEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is job files enabled.
        /// </summary>
        bool IsJobFilesEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is geotagging report enabled.
        /// </summary>
        bool IsGeotaggingReportEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is cico geotagging enabled.
        /// </summary>
        bool IsCICOGeotaggingEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is set job location enabled.
        /// </summary>
        bool IsSetJobLocationEnabled { get; set; }

        /// <summary>
        /// Gets or sets the update date.
        /// </summary>
        DateTime UpdateDate { get; set; }
    }
}
