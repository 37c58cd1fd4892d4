/*
 * Maps the shared job timecard to a local SQLite row keyed by its own ID, holding its timecards
 * and groups in memory only. It implements neither ISyncTable nor IBaseTable.
 */
using System.Collections.Generic;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    public class JobTimecard : Domain.Library.CloudStorage.JobTimecard        
    {
        [SQLite.PrimaryKey]
        public new string ID { get; set; }
        
        [SQLite.Ignore]
        public List<Timecard> Timecards { get; set; }
        
        [SQLite.Ignore]
        public List<Group> Groups { get; set; }
    }
}
