using SQLite;
using System;

namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel
{
    /// <summary>
    /// Guid lookup model with ID as primary key
    /// </summary>
    public class GuidLookup : CALBETOR.Mobile.Common.Domain.Library.Sync.GuidLookup
    {
        /// <summary>
        /// Gets or sets ID
        /// </summary>
        [PrimaryKey]
        public string ID { get; set; }
    }

}
