/*
 * Synced cloud record for one log entry: message, level, code, method and exception text, resource
 * key, client, user, platform, extra info and a Count.
 */
using System.Collections.Generic;
using CALBETOR.Mobile.Common.Domain.Library.Services;

namespace CALBETOR.Mobile.Common.Domain.Library.Sync
{
    public class LogData : CloudSyncTable
    {
        public string ResourceKeyId { get; set; }
        public string Message { get; set; }
        public string MethodInfo { get; set; }
        public string Code { get; set; }
        public string LogLevel { get; set; }
        public string ClientId { get; set; }
        public string AdditionalInfo { get; set; }
        public string UserId { get; set; }
        public string Platform { get; set; }
        public string Exception { get; set; }
        /// <summary>
        /// Nothing in this class keeps each serialized string in step with its object form,
        /// AdditionalItems or UserInfo; all four are set independently.
        /// </summary>
        public string UserInfoSerialized { get; set; }
        public string AdditionalItemsSerialized { get; set; }
        public Dictionary<string, string> AdditionalItems { get; set; }
        public User UserInfo { get; set; }
               
        public int Count { get; set; }
    }
}
