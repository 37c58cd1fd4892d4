/*
 * Synced cloud record for a client account, holding its row ID, client ID, name and integer
 * product and flag values.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.Common.Domain.Library.Services
{
    public class Clients : CloudSyncTable
    {
        public int ClientRowID { get; set; }
        public string ClientID { get; set; }
        public string Name { get; set; }
        public int Products { get; set; }
        public int Flags { get; set; }
    }
}
