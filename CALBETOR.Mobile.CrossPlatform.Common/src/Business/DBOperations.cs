using CALBETOR.Mobile.CrossPlatform.Common.Library;
using System;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services;
using SQLite;
using Version = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Version;

namespace CALBETOR.Mobile.CrossPlatform.Common.Business
{
    /// <summary>
    /// Database Operations Business
    /// </summary>
    public class DBOperations : BaseDBOperations, IDBOperations
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        public DBOperations(string dbPath, Action deleteDatabase, Func<Task> generateNewToken, AuthModel authModel, Func<string, bool> backupExists)
            : base(dbPath, deleteDatabase, generateNewToken, authModel, backupExists)
        {

        }
    }
}
