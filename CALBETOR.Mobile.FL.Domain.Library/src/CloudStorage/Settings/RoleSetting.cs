/*
 * Holds one role's feature switches as a syncable row exposed through IRoleSetting. The switches
 * cover timecard modes, module areas, geotagging, job location and purchase order options.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class RoleSetting : CloudSyncTable, IBaseTable, IRoleSetting
    {
        // RLSETTING DATA
        public int RoleID { get; set; }
        public bool IsTimecardEnabled { get; set; }
        public bool IsExpenseTrackingEnabled { get; set; }
        public bool IsExpenseTrackingReportEnabled { get; set; }
        public bool IsEquipmentEnabled { get; set; }
        public bool IsJobNoteEnabled { get; set; }
        public bool IsMaterialEnabled { get; set; }
        public bool IsQuantityEnabled { get; set; }
        public bool IsWeatherEnabled { get; set; }
        public bool IsRFCEnabled { get; set; }
        public bool IsDailyLogEnabled { get; set; }
        public bool IsSubmitedTimeEnabled { get; set; }
        public bool IsViewOthersSubmittedTimeEnabled { get; set; }

        /// <summary>
        /// The CICO, single and grid timecard modes each have their own switch, so a role can have
        /// any combination of them enabled.
        /// </summary>
        public bool IsCICOEnabled { get; set; }
        public bool IsSingleTCEnabled { get; set; }
        public bool IsGridEnabled { get; set; }
        public bool IsJobFilesEnabled { get; set; }

        public bool IsGeotaggingReportEnabled { get; set; }
        public bool IsCICOGeotaggingEnabled { get; set; }

        public bool IsSetJobLocationEnabled { get; set; }

        public bool IsPurchaseOrderEnabled { get; set; }
        /// <summary>
        /// Unit cost and amount are separate switches within purchase orders, so either can be
        /// enabled without the other.
        /// </summary>
        public bool IsPOUnitCostEnabled { get; set; }
        public bool IsPOAmountEnabled { get; set; }

        public bool IsPOReportEnabled { get; set; }
        public bool IsPOReportViewAllEnabled { get; set; }
        /// <summary>
        /// This is enum-typed, unlike the boolean switches around it, and it defaults to the enum's
        /// zero value.
        /// </summary>
        public PurchaseOrderFormat PurchaseOrderFormat { get; set; }


        /// <summary>
        /// IRoleSetting sees UpdateDate through this forwarding member, so it reads and writes the
        /// same value as the inherited UpdateDate.
        /// </summary>
        DateTime IRoleSetting.UpdateDate { get => this.UpdateDate; set => this.UpdateDate = value; }
    }
}
