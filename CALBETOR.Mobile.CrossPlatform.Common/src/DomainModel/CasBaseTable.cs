using SQLite;

namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel
{
    /// <summary>
    /// Base table with ID as primary key
    /// </summary>
    public class CasBaseTable: CALBETOR.Mobile.Common.Domain.Library.Sync.CasBaseTable
    {
        /// <summary>
        /// Primary key for this model
        /// </summary>
        [PrimaryKey]
        public string ID { get; set; }
    }
}
