using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    /// <summary>
    /// Represents a statement to be displayed in the RFC printable report
    /// </summary>
    public class Statement: CloudSyncTable
    {
        /// <summary>
        /// Identifier for this statement or statement language
        /// </summary>
        public int StatementId { get; set; }
        /// <summary>
        /// The company identifier
        /// </summary>
        
        public int CompanyRowId { get; set; }
        /// <summary>
        /// The client identifier
        /// </summary>

        public int ClientRowId { get; set; }

        /// <summary>
        /// The name of the statement
        /// </summary>

        public string Name { get; set; }

        /// <summary>
        /// The text of the statement to be included in the RFC printable report
        /// </summary>

        public string Verbiage { get; set; }

        /// <summary>
        /// The user who inserted this statement
        /// </summary>

        public string CreatedBy { get; set; }

        /// <summary>
        /// Date at which the statement becomes valid. Newly created "normal" statement has no EffectiveDate
        /// </summary>

        public DateTime? EffectiveDate { get; set; }

        /// <summary>
        /// Date at which the statement becomes invalid. Newly created "normal" statement has no DisableDate
        /// </summary>

        public DateTime? DisableDate { get; set; }

        /// <summary>
        /// Date at which "normal" statement is no longer valid. Newly created "normal" statement has no DisabledOn.
        /// </summary>

        public DateTime? DisabledOn { get; set; }

        /// <summary>
        /// The user who disabled the (ativated) statement
        /// </summary>

        public string DisabledBy { get; set; }

        /// <summary>
        /// Supposedly shows whether this "normal" or "alternative" response was preferred in the past
        /// </summary>
        /// <remarks>
        /// If Alternative responses are to be included in the list, we can ignore this property
        /// </remarks>

        public bool? PreferredResponse { get; set; }

        /// <summary>
        /// Gets or sets the Modified By
        /// </summary>
        /// <remarks>
        /// This column has its preference over the CreatedBy column on the android.
        /// </remarks>
        public string ModifiedBy { get; set; }

        /// <summary>
        /// Gets or sets the Modified Date
        /// </summary>
        /// <remarks>
        /// This column has its preference over the CreatedOn column on the android.
        /// </remarks>
        public DateTime? ModifiedDate { get; set; }
    }
}
