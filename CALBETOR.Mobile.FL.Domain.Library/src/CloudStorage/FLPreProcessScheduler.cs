/*
 * Per-client, per-company sync table row that holds two flags, IsProcessing and ShouldPreProcess,
 * with no logic of its own. Setting and checking those flags is left entirely to the code that
 * uses the row.
 */
using CALBETOR.Mobile.Common.Domain.Library;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using Newtonsoft.Json;
using SQLite;
using System.ComponentModel.DataAnnotations;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class FLPreProcessScheduler : CloudSyncTable, IBaseTable
    {
        public string ClientNo { get; set; }
        public int ClientRowID { get; set; }
        public int CompanyRowID { get; set; }
        public int DatabaseCompanyNo { get; set; }
        public bool IsProcessing { get; set; }
        public bool ShouldPreProcess { get; set; }
    }
}
