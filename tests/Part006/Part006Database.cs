using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using SQLite;
using Xunit;

namespace CALBETOR.Tests.Part006
{
    /// <summary>
    /// Part 006 tests share InitializeDatabase's one static database, so they run one at a time.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class Part006Collection
    {
        public const string Name = "Part006 database";
    }

    /// <summary>
    /// The app's local database as the app opens it: InitializeDatabase.GetInstance on a new file in
    /// a temp folder, with a signed-in user whose company, role and settings rows are stored the
    /// way a sync leaves them. The API environment points at a loopback port where nothing
    /// listens, so the prebuilt-database download fails and the tables are created locally.
    /// </summary>
    public sealed class Part006Database : IDisposable
    {
        public const int UserId = 41;
        public const string UserName = "fielduser";
        public const string EmployeeNo = "      1001";
        public const string ClientId = "CL01";
        public const int ClientRowId = 7;
        public const int CompanyRowId = 3;
        public const int RoleId = 5;

        private readonly string _folder;

        public string DatabasePath { get; }

        public DBOperations Db { get; private set; }

        public RoleSetting Role { get; } = new RoleSetting
        {
            ID = "role-" + RoleId,
            RoleID = RoleId,
            IsTimecardEnabled = true,
            IsSingleTCEnabled = true,
            IsCICOEnabled = true,
            IsExpenseTrackingEnabled = true,
            IsMaterialEnabled = true
        };

        public CompanySetting Company { get; } = new CompanySetting
        {
            ID = "company-" + CompanyRowId,
            ClientRowID = ClientRowId.ToString(),
            CompanyRowID = CompanyRowId.ToString()
        };

        public Part006Database()
        {
            _folder = Path.Combine(Path.GetTempPath(), "fl-part006-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            DatabasePath = Path.Combine(_folder, "fieldlog.db3");
        }

        /// <summary>
        /// Opens the database and stores the user and the settings as they stand at that moment.
        /// </summary>
        public async Task<DBOperations> OpenAsync()
        {
            InitializeDatabase.ResetDatabaseOperationsAndUserInfo();
            Db = await InitializeDatabase.GetInstance(new InitializeDatabaseModel
            {
                DatabasePath = DatabasePath,
                DeleteDatabase = () => File.Delete(DatabasePath),
                GenerateNewToken = () => Task.CompletedTask,
                BackupExists = _ => false,
                AuthModel = new AuthModel { UserID = UserId.ToString(), AccessToken = "access-token" },
                PlatformType = AppConfigurationCommon.PlatformEnum.Android,
                ApiEnvironment = AppConfigurationCommon.ApiEnvironment.Custom,
                CustomApiEnvironment = "http://127.0.0.1:" + UnusedLoopbackPort() + "/",
                DeviceResourceKeyId = "part006"
            });

            await Db.SaveAsync(new Clients { ID = "client-" + ClientRowId, ClientRowID = ClientRowId, ClientID = ClientId });
            await Db.SaveAsync(new Companies { ID = "companies-" + CompanyRowId, ClientRowID = ClientRowId, CompanyRowID = CompanyRowId, DatabaseCompanyNo = "1" });
            await Db.SaveAsync(new CompanyUsers { ID = "company-user-" + UserId, UserID = UserId, ClientRowID = ClientRowId, CompanyRowID = CompanyRowId });
            await Db.SaveAsync(new Users { ID = "user-" + UserId, UserID = UserId, UserName = UserName, EmployeeNo = EmployeeNo });
            await Db.SaveAsync(new UserRoles { ID = "user-role-" + UserId, UserID = UserId, RoleID = RoleId, ProductID = (int)AppConfigurationCommon.productType });
            await Db.SaveAsync(Role);
            await Db.SaveAsync(Company);
            return Db;
        }

        private static int UnusedLoopbackPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            InitializeDatabase.ResetDatabaseOperationsAndUserInfo();
            SQLiteAsyncConnection.ResetPool();
            try
            {
                Directory.Delete(_folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
