using SQLite;

namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel
{
    /// <summary>
    /// This is the base class for BaseTable through all models
    /// </summary>
    public class BaseTable : CALBETOR.Mobile.Common.Domain.Library.Sync.BaseTable
    {
        /// <summary>
        /// Gets or sets ID
        /// </summary>
        [PrimaryKey]
        public string ID { get; set; }
    }
}
