/*
 * Sets up the app's local SQLite store and keeps one shared DBOperations object in static state
 * for the rest of the program. GetInstance builds that object on its first call after a reset.
 * When no file exists at the path, it first fetches a pregenerated database from the sync API. It
 * then runs InitializeTables to create the tables and add any missing SyncConfiguration rows. On
 * every call it writes the model's environment, auth and token settings into
 * AppConfigurationCommon. RetrievePreGeneratedSQLLiteDB, ProcessPreProcessResponse and
 * ProcessDownloadResponse form the download chain, which turns bad status codes, request errors
 * and write errors into a false result and removes a partly written file. InitializeTables and
 * RecreateTables read the static instance directly, so GetInstance must have run since the last
 * ResetDatabaseOperationsAndUserInfo before either one is called.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using System;
using System.IO;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using SyncConfiguration = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.SyncConfiguration;
using SyncLog = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.SyncLog;
using Version = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Version;
using AuthModel = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.AuthModel;
using LogData = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.LogData;
using GuidLookup = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.GuidLookup;
using JobLocation = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.JobLocation;
using TimecardLocation = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.TimecardLocation;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    /// <summary>
    /// This holds the app's single DBOperations instance in static state. It prepares the database
    /// on first use: download a prebuilt file if none exists, create the tables, seed the sync
    /// configuration, then point AppConfigurationCommon at the chosen API environment.
    /// </summary>
    public class InitializeDatabase
    {
        /// <summary>
        /// This is set only on the first GetInstance after a reset. Later calls keep the first
        /// path, even if the model gives another.
        /// </summary>
        private static String _dbPath;
        /// <summary>
        /// This stays null until GetInstance has run, and again after
        /// ResetDatabaseOperationsAndUserInfo. The static methods here read it without a null
        /// check.
        /// </summary>
        public static DBOperations _dbOperations;

        /// <summary>
        /// The constructor is private because all access goes through the static members.
        /// </summary>
        private InitializeDatabase()
        {

        }

        /// <summary>
        /// This creates every table and then seeds the SyncConfiguration rows that drive sync for
        /// each table. SQLite-net's CreateTableAsync creates a missing table and adds missing
        /// columns to an existing one, so it is safe to repeat on a database that already has these
        /// tables.
        /// </summary>
        public static async Task InitializeTables()
        {
            // Tables are created before any configuration row is read or saved. SyncConfiguration,
            // SyncLog and SQLiteVersion must exist before the queries below run.
            await _dbOperations.CreateTableAsync<LogData>();
            // SyncLog gets no SyncConfiguration row of its own. The only content this method gives
            // it is the DateTime.MinValue row inserted further down.
            await _dbOperations.CreateTableAsync<SyncLog>();
            // GuidLookup is created here but no block below seeds a configuration row for it, so
            // this method never registers it with the sync settings.
            await _dbOperations.CreateTableAsync<GuidLookup>();
            // ApprovalGroupApprovalVote is also the first table seeded below. When
            // SyncConfiguration has no rows yet, its row is the first one saved.
            await _dbOperations.CreateTableAsync<ApprovalGroupApprovalVote>();
            await _dbOperations.CreateTableAsync<ApprovalGroup>();
            // Equipment and CasEquipment, created further down, are separate types with separate
            // tables. Each gets its own configuration row keyed by its own simple name.
            await _dbOperations.CreateTableAsync<Equipment>();
            await _dbOperations.CreateTableAsync<ExpenseCategory>();
            await _dbOperations.CreateTableAsync<ExpensePaymentType>();
            await _dbOperations.CreateTableAsync<FLUserStatisticsLog>();
            // JobLocation resolves through the alias in the using directives to the CloudStorage
            // type. An alias takes precedence over same-named types brought in by the namespace
            // using directives, so the alias decides which type this table is built from.
            await _dbOperations.CreateTableAsync<JobLocation>();
            await _dbOperations.CreateTableAsync<MaterialHeader>();
            await _dbOperations.CreateTableAsync<MaterialItem>();
            await _dbOperations.CreateTableAsync<Note>();
            await _dbOperations.CreateTableAsync<QuantityComplete>();
            await _dbOperations.CreateTableAsync<Rfc>();
            await _dbOperations.CreateTableAsync<Timecard>();
            await _dbOperations.CreateTableAsync<TimecardImage>();
            // TimecardLocation is aliased the same way as JobLocation, so the CloudStorage type is
            // the one created here even if another imported namespace has a type of that name.
            await _dbOperations.CreateTableAsync<TimecardLocation>();
            await _dbOperations.CreateTableAsync<Weather>();

            // These tables are created in the same pass. Each one that syncs needs a matching
            // SyncConfiguration block below, or the sync engine has no row to go by.
            await _dbOperations.CreateTableAsync<DashboardSetting>();
            await _dbOperations.CreateTableAsync<UserSetting>();
            await _dbOperations.CreateTableAsync<PurchaseOrderHeader>();
            await _dbOperations.CreateTableAsync<PurchaseOrderItem>();
            await _dbOperations.CreateTableAsync<ApprovalGroupApprover>();
            await _dbOperations.CreateTableAsync<ApprovalGroupMember>();
            await _dbOperations.CreateTableAsync<ClientModule>();
            await _dbOperations.CreateTableAsync<CompanyFilter>();
            await _dbOperations.CreateTableAsync<CompanySetting>();
            await _dbOperations.CreateTableAsync<EmployeeGroup>();
            await _dbOperations.CreateTableAsync<EmployeeGroupMember>();
            await _dbOperations.CreateTableAsync<EquipmentGroup>();
            await _dbOperations.CreateTableAsync<EquipmentGroupMember>();
            await _dbOperations.CreateTableAsync<JobCostCodeFilter>();
            await _dbOperations.CreateTableAsync<RfcEmail>();
            await _dbOperations.CreateTableAsync<RoleFilter>();
            await _dbOperations.CreateTableAsync<RoleSetting>();
            await _dbOperations.CreateTableAsync<UserDefault>();
            await _dbOperations.CreateTableAsync<SignatureEmployee>();
            await _dbOperations.CreateTableAsync<Disclaimer>();
            await _dbOperations.CreateTableAsync<Statement>();
            // The five Services types are written with their full namespace. This fixes which
            // Clients, Companies, CompanyUsers, UserRoles and Users types are meant, whatever the
            // using directives bring in.
            await _dbOperations.CreateTableAsync<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.Clients>();
            await _dbOperations.CreateTableAsync<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.Companies>();
            await _dbOperations.CreateTableAsync<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.CompanyUsers>();
            await _dbOperations.CreateTableAsync<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.UserRoles>();
            await _dbOperations.CreateTableAsync<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.Users>();
            await _dbOperations.CreateTableAsync<ImageDetail>();
            await _dbOperations.CreateTableAsync<RoleGridEarnCode>();
            // SyncConfiguration is created here, before the first GetAsync on it further down.
            await _dbOperations.CreateTableAsync<SyncConfiguration>();
            // Phases through Warehouses are looked up and saved under string literals in their
            // configuration blocks. If one of these classes were renamed without changing its
            // literal, the existing row would keep the old name, and no block would seed a row
            // under the new name.
            await _dbOperations.CreateTableAsync<Phases>();
            await _dbOperations.CreateTableAsync<CostCodes>();
            await _dbOperations.CreateTableAsync<EarnCodes>();
            await _dbOperations.CreateTableAsync<Employees>();
            await _dbOperations.CreateTableAsync<CasEquipment>();
            await _dbOperations.CreateTableAsync<InventoryJobMatDetail>();
            await _dbOperations.CreateTableAsync<InventoryJobMatHeader>();
            await _dbOperations.CreateTableAsync<Jobs>();
            await _dbOperations.CreateTableAsync<JobBudgetPhaseCostCode>();
            await _dbOperations.CreateTableAsync<NoteCategories>();
            await _dbOperations.CreateTableAsync<NotePriorities>();
            await _dbOperations.CreateTableAsync<Items>();
            await _dbOperations.CreateTableAsync<ItemPriceLevels>();
            await _dbOperations.CreateTableAsync<PriceLevels>();
            await _dbOperations.CreateTableAsync<Shifts>();
            await _dbOperations.CreateTableAsync<Trades>();
            await _dbOperations.CreateTableAsync<UnitConversionDetail>();
            await _dbOperations.CreateTableAsync<UnitConversionGroup>();
            await _dbOperations.CreateTableAsync<UnitsOfMeasure>();
            await _dbOperations.CreateTableAsync<Vendors>();
            // Version here is the alias from the using directives, so this creates the Common
            // domain Version table. The alias also keeps it from clashing with System.Version,
            // which the using System directive makes visible.
            await _dbOperations.CreateTableAsync<Version>();
            await _dbOperations.CreateTableAsync<Warehouses>();
            await _dbOperations.CreateTableAsync<UnsignedTimecard>();
            await _dbOperations.CreateTableAsync<SignedTimecard>();
            await _dbOperations.CreateTableAsync<PendingPurchaseOrderHeader>();
            await _dbOperations.CreateTableAsync<PendingPurchaseOrderItem>();
            await _dbOperations.CreateTableAsync<RecentlyUsedItem>();
            // SQLiteVersion must exist before the version check below.
            await _dbOperations.CreateTableAsync<SQLiteVersion>();
            // SyncTest is the last table created. Every query and insert from here on targets a
            // table that exists by this point.
            await _dbOperations.CreateTableAsync<SyncTest>();

            // DateTime.MinValue is the earliest representable date, so any real server timestamp
            // compares later than a freshly seeded LastSynced.
            var initDate = DateTime.MinValue;
            // Most blocks below reuse this variable, but each one assigns it from a fresh lookup
            // before its null test. A value left from one block therefore never decides the next
            // block's test.
            var syncConfiguration = new SyncConfiguration();

            // This insert has no existence check, so each run of InitializeTables adds another
            // SyncLog row dated DateTime.MinValue. That includes every call from RecreateTables.
            await _dbOperations.SaveAsync(new SyncLog{SyncDate = initDate});

            // The stored SQLite version is written only when the table is empty. A value saved by
            // an earlier run, or shipped in a downloaded database, is kept even if
            // SQLITE_MAJOR_VERSION changes later.
            var storedSqliteVersion = (await _dbOperations.GetAsync<SQLiteVersion>()).FirstOrDefault();
            // FirstOrDefault reads only the first row, so if the table somehow held two or more
            // version rows, the extra ones would play no part in this check.
            if (storedSqliteVersion == null)
            {
                // VersionString holds text, so the constant is stored through ToString and not as
                // a number.
                await _dbOperations.SaveAsync(new SQLiteVersion()
                {
                    VersionString = AppConfigurationFL.SQLITE_MAJOR_VERSION.ToString()
                });
            }

            // Each block below adds a configuration row only when none exists for that table name.
            // Rows that already exist are never updated, so changing a SyncType or IsHardDelete
            // here affects only databases that lack the row.
            var approvalGroupApprovalVoteSyncConfig =
                (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(ApprovalGroupApprovalVote));
            // This is the first configuration lookup in the method. When SyncConfiguration has no
            // rows, the result is null and the ApprovalGroupApprovalVote row is seeded.
            if (approvalGroupApprovalVoteSyncConfig == null)
            {
                // The ID comes from Guid.NewGuid, whose ToString gives the standard 36-character
                // hyphenated form. Two devices seeding the same table therefore end up with
                // different IDs for that table's row.
                await _dbOperations.SaveAsync(
                    new SyncConfiguration
                    {
                        ID = Guid.NewGuid().ToString(),
                        TableName = nameof(ApprovalGroupApprovalVote),
                        SyncType = DBSyncTypesEnum.BiDirectional,
                        LastSynced = initDate,
                        IsHardDelete = false, IsDeleted = false
                    });
            }

            // The lookup reads the table again, so it sees a row the previous block may have just
            // saved. Starting from an empty table, the list now holds one row, for
            // ApprovalGroupApprovalVote, and FirstOrDefault finds no ApprovalGroup match.
            var approvalGroupSyncConfig =
                (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(ApprovalGroup));
            // A null here adds ApprovalGroup as its own row. The vote table's row is never reused
            // for it, even though both tables are seeded with the same settings.
            if (approvalGroupSyncConfig == null)
            {
                await _dbOperations.SaveAsync(
                    new SyncConfiguration
                    {
                        ID = Guid.NewGuid().ToString(),
                        TableName = nameof(ApprovalGroup),
                        SyncType = DBSyncTypesEnum.BiDirectional,
                        LastSynced = initDate,
                        IsHardDelete = false, IsDeleted = false
                    });
            }

            // DashboardSetting and UserSetting sync both ways, so local edits go up and server
            // changes come down.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == typeof(DashboardSetting).Name);
            // typeof(DashboardSetting).Name and nameof(DashboardSetting) give the same simple
            // class name, so this lookup matches a row saved with either form.
            if (syncConfiguration == null)
            {
                // No shared helper builds these rows; each block sets ID, TableName, SyncType,
                // LastSynced, IsHardDelete and IsDeleted by itself. Any new SyncConfiguration
                // field that needs a seed value has to be set in every block separately.
                syncConfiguration = new SyncConfiguration
                {
                    ID = Guid.NewGuid().ToString(),
                    TableName = typeof(DashboardSetting).Name,
                    SyncType = DBSyncTypesEnum.BiDirectional,
                    LastSynced = initDate,
                    IsHardDelete = false, IsDeleted = false
                };

                // The save happens only inside the null branch. An existing DashboardSetting row
                // therefore keeps its stored LastSynced and does not fall back to
                // DateTime.MinValue.
                await _dbOperations.SaveAsync(syncConfiguration);
            }


            // The lookup result overwrites the variable before the null test, so the
            // DashboardSetting row from the block above can never count as a UserSetting match.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == typeof(UserSetting).Name);
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = typeof(UserSetting).Name;
                // BiDirectional matches DashboardSetting above. If only this value were changed,
                // the two setting tables would differ only on databases seeded afterwards, since
                // stored rows are never rewritten here.
                syncConfiguration.SyncType = DBSyncTypesEnum.BiDirectional;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // The lookup uses typeof(Equipment).Name and the save below uses nameof(Equipment).
            // Both give "Equipment", so a row saved on one run is found on the next.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == typeof(Equipment).Name);
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(Equipment);
                syncConfiguration.SyncType = DBSyncTypesEnum.BiDirectional;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // The lookup uses a string literal while the row is saved with nameof. Both must stay
            // equal, or a new row would be added on every run.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == "ExpenseCategory");
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(ExpenseCategory);
                // ExpenseCategory uses DownloadOnly, the same member as the literal-keyed tables
                // from Phases onward. The group tables and the pending purchase order tables use
                // DownloadOnlySync, so the two members are not interchangeable in this method.
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // ExpensePaymentType is seeded as UploadOnly, unlike ExpenseCategory.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(ExpensePaymentType));
            // If the ExpenseCategory row was just added, it is in this list too. The exact name
            // test keeps it from matching ExpensePaymentType.
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(ExpensePaymentType);
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // UploadOnlySync is a different enum member from UploadOnly. Do not swap the two
            // without checking how the sync engine treats each one.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(FLUserStatisticsLog));
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(FLUserStatisticsLog);
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnlySync;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // nameof on the JobLocation alias gives the alias name, which here equals the
            // CloudStorage class name. The key is therefore "JobLocation", with no namespace in
            // it.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(JobLocation));
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(JobLocation);
                syncConfiguration.SyncType = DBSyncTypesEnum.BiDirectional;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(MaterialHeader));
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                // typeof(MaterialHeader).Name writes "MaterialHeader", the same text that nameof
                // gave in the lookup above, so the next run finds this row and skips the branch.
                syncConfiguration.TableName = typeof(MaterialHeader).Name;
                syncConfiguration.SyncType = DBSyncTypesEnum.BiDirectional;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == typeof(MaterialItem).Name);
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                // This block swaps the two forms used for MaterialHeader: typeof in the lookup and
                // nameof in the save. Both still give "MaterialItem".
                syncConfiguration.TableName = nameof(MaterialItem);
                syncConfiguration.SyncType = DBSyncTypesEnum.BiDirectional;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(Note));
            // C# string equality compares the whole string, ordinal and case-sensitive. A stored
            // "NoteCategories" or "NotePriorities" row, seeded later, therefore never satisfies
            // this "Note" test.
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(Note);
                syncConfiguration.SyncType = DBSyncTypesEnum.BiDirectional;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(QuantityComplete));
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(QuantityComplete);
                syncConfiguration.SyncType = DBSyncTypesEnum.BiDirectional;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }


            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(Rfc));
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(Rfc);
                syncConfiguration.SyncType = DBSyncTypesEnum.BiDirectional;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(Timecard));
            // Only the exact text "Timecard" matches. Rows for TimecardImage, TimecardLocation,
            // UnsignedTimecard and SignedTimecard never satisfy this lookup, which is why each of
            // them has its own block.
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(Timecard);
                syncConfiguration.SyncType = DBSyncTypesEnum.BiDirectional;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(TimecardImage));
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(TimecardImage);
                syncConfiguration.SyncType = DBSyncTypesEnum.BiDirectional;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // TimecardLocation is the only timecard table seeded as DownloadOnlySync with hard
            // delete. The other timecard tables here are BiDirectional with soft delete.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(TimecardLocation));
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(TimecardLocation);
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnlySync;
                syncConfiguration.LastSynced = initDate;
                // IsHardDelete true marks rows of this table for removal instead of flagging as
                // deleted. The same setting is used for SignatureEmployee, Disclaimer, Statement,
                // ImageDetail, LogData, UnsignedTimecard and SignedTimecard.
                syncConfiguration.IsHardDelete = true;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(Weather));
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(Weather);
                syncConfiguration.SyncType = DBSyncTypesEnum.BiDirectional;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // The purchase order tables are seeded BiDirectional. Their pending counterparts
            // further down are DownloadOnlySync.
            if ((await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(PurchaseOrderHeader)) == null)
            {
                // This block and the next test the lookup result inline instead of keeping it in a
                // variable. The null check decides the save in the same way as in the other
                // blocks.
                await _dbOperations.SaveAsync(
                    new SyncConfiguration
                    {
                        ID = Guid.NewGuid().ToString(),
                        TableName = nameof(PurchaseOrderHeader),
                        SyncType = DBSyncTypesEnum.BiDirectional,
                        LastSynced = initDate,
                        IsHardDelete = false, IsDeleted = false
                    });
            }

            // A stored PurchaseOrderHeader row does not satisfy this check, because TableName must
            // equal "PurchaseOrderItem" exactly. The item table always gets its own row.
            if ((await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(PurchaseOrderItem)) == null)
            {
                await _dbOperations.SaveAsync(
                    new SyncConfiguration
                    {
                        ID = Guid.NewGuid().ToString(),
                        TableName = nameof(PurchaseOrderItem),
                        SyncType = DBSyncTypesEnum.BiDirectional,
                        LastSynced = initDate,
                        IsHardDelete = false, IsDeleted = false
                    });
            }

            // The approval group member and approver tables are UploadOnly, while ApprovalGroup
            // and its votes are BiDirectional.
            if ((await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(ApprovalGroupMember)) == null)
            {
                // ApprovalGroupMember is seeded with a different SyncType from ApprovalGroup. On a
                // database that already holds either row, the stored SyncType stays as it is,
                // whatever this block says.
                await _dbOperations.SaveAsync(
                    new SyncConfiguration
                    {
                        ID = Guid.NewGuid().ToString(),
                        TableName = nameof(ApprovalGroupMember),
                        SyncType = DBSyncTypesEnum.UploadOnly,
                        LastSynced = initDate,
                        IsHardDelete = false, IsDeleted = false
                    });
            }

            if ((await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(ApprovalGroupApprover)) == null)
            {
                await _dbOperations.SaveAsync(new SyncConfiguration
                {
                    ID = Guid.NewGuid().ToString(),
                    TableName = nameof(ApprovalGroupApprover),
                    SyncType = DBSyncTypesEnum.UploadOnly,
                    LastSynced = initDate,
                    IsHardDelete = false,
                    IsDeleted = false
                });
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(ClientModule));
            // ClientModule, CompanySetting and CompanyFilter are looked up one by one. Seeding one
            // of them has no effect on whether the others are found.
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(ClientModule);
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(CompanySetting));
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(CompanySetting);
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(CompanyFilter));
            // CompanyFilter is created before CompanySetting but seeded after it. Seeding order
            // only changes the order in which rows are inserted. It does not change whether they
            // are found, because each lookup searches the whole list returned by GetAsync.
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(CompanyFilter);
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // SignatureEmployee, Disclaimer and Statement are UploadOnly with hard delete.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(SignatureEmployee));
            if (syncConfiguration == null)
            {
                // SignatureEmployee is the first of three hard-delete UploadOnly blocks.
                // Disclaimer and Statement follow with the same values, and each is keyed
                // separately.
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(SignatureEmployee);
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnly;
                syncConfiguration.LastSynced = initDate;
                // This is one of the few tables seeded with IsHardDelete set to true. Changing it
                // here affects only databases that do not yet hold a SignatureEmployee row.
                syncConfiguration.IsHardDelete = true;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            if ((await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(Disclaimer)) == null)
            {
                await _dbOperations.SaveAsync(
                    new SyncConfiguration
                    {
                        ID = Guid.NewGuid().ToString(),
                        TableName = nameof(Disclaimer),
                        SyncType = DBSyncTypesEnum.UploadOnly,
                        LastSynced = initDate,
                        IsHardDelete = true, IsDeleted = false
                    });
            }

            if ((await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(Statement)) == null)
            {
                await _dbOperations.SaveAsync(
                    new SyncConfiguration
                    {
                        ID = Guid.NewGuid().ToString(),
                        TableName = nameof(Statement),
                        SyncType = DBSyncTypesEnum.UploadOnly,
                        LastSynced = initDate,
                        IsHardDelete = true, IsDeleted = false
                    });
            }

            // The employee and equipment group tables are seeded DownloadOnlySync.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == typeof(EmployeeGroup).Name);
            // typeof(EmployeeGroup).Name in the lookup and nameof(EmployeeGroup) in the save
            // produce the same text. Repeated runs therefore find the row and do not add another.
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(EmployeeGroup);
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnlySync;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // "EmployeeGroupMember" and "EmployeeGroup" share a prefix, but equality needs the
            // whole string, so the group row saved just above is not a match here.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(EmployeeGroupMember));
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(EmployeeGroupMember);
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnlySync;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(EquipmentGroup));
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(EquipmentGroup);
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnlySync;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // "EquipmentGroupMember" is likewise not matched by the "EquipmentGroup" row from the
            // previous block, or by the "Equipment" row seeded earlier.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(EquipmentGroupMember));
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(EquipmentGroupMember);
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnlySync;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // These filter and setting tables are UploadOnly with soft delete.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(JobCostCodeFilter));
            if (syncConfiguration == null)
            {
                // JobCostCodeFilter starts a run of four UploadOnly tables with soft delete,
                // ending at RoleSetting. Each block keeps its own copy of these values.
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(JobCostCodeFilter);
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(RfcEmail));
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(RfcEmail);
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(RoleFilter));
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(RoleFilter);
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(RoleSetting));
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(RoleSetting);
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // UserDefault is DownloadOnlySync, unlike the role tables around it.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(UserDefault));
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                // UserDefault uses DownloadOnlySync, the member the employee and equipment group
                // blocks use, and not DownloadOnly as in the literal-keyed run further down.
                syncConfiguration.TableName = nameof(UserDefault);
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnlySync;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // These literals must equal the class names of the Services types created above. A
            // rename of those classes would otherwise seed a name that matches no table.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == "Clients");
            if (syncConfiguration == null)
            {
                // Here the lookup and the saved TableName use the same literal. Unlike the
                // ExpenseCategory pair, this pair cannot drift apart within the block; only a
                // class rename outside it breaks the match with the table.
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "Clients";
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == "Companies");
            if (syncConfiguration == null)
            {
                // "Companies" and "CompanyUsers" share a prefix, but string equality compares
                // whole strings. Neither row satisfies the other's lookup.
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "Companies";
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == "CompanyUsers");
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "CompanyUsers";
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == "UserRoles");
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "UserRoles";
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == "Users");
            if (syncConfiguration == null)
            {
                // "Users" is not matched by the "UserRoles" or "CompanyUsers" rows seeded just
                // before it, or by "UserSetting" or "UserDefault" seeded earlier.
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "Users";
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // This block uses a different pattern from the others: the lookup falls back to a
            // blank configuration, and a missing ID marks it as new. A stored row whose ID is null
            // or empty would be overwritten with a fresh ID and defaults.
            var roleGridEarnCodeSyncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                                                    .FirstOrDefault(c => c.TableName == nameof(RoleGridEarnCode)) ??
                                                    new SyncConfiguration();
            // The ID stays null until it is assigned here, so this test is true exactly when no
            // row was found, or when a stored row has no ID.
            if (string.IsNullOrEmpty(roleGridEarnCodeSyncConfiguration.ID))
            {
                // A new GUID replaces the empty ID, and TableName is written as well. That matters
                // only when a stored row with an empty ID came back from the lookup. On the ??
                // fallback path the object had no TableName yet.
                roleGridEarnCodeSyncConfiguration.ID = Guid.NewGuid().ToString();
                // typeof(RoleGridEarnCode).Name gives the same text as the nameof used in the
                // lookup, so a saved row is found again on the next run.
                roleGridEarnCodeSyncConfiguration.TableName = typeof(RoleGridEarnCode).Name;
                roleGridEarnCodeSyncConfiguration.SyncType = DBSyncTypesEnum.UploadOnly;
                roleGridEarnCodeSyncConfiguration.LastSynced = initDate;
                roleGridEarnCodeSyncConfiguration.IsHardDelete = false;
                roleGridEarnCodeSyncConfiguration.IsDeleted = false;

                // Once the saved row carries the new ID, later runs find a non-empty ID and skip
                // this branch, so the reset of its values happens at most once per row.
                await _dbOperations.SaveAsync(roleGridEarnCodeSyncConfiguration);
            }

            // The tables seeded from here through Warehouses are DownloadOnly, except Version,
            // which is UploadOnly.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "Phases");
            if (syncConfiguration == null)
            {
                // Phases is the first of the literal-keyed reference tables. Its literal must
                // match the class created above exactly, including case, because string equality
                // is ordinal.
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "Phases";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "CostCodes");
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "CostCodes";
                // Like every block in this run, CostCodes is seeded DownloadOnly with soft delete.
                // A database that already has the row keeps its stored values.
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "EarnCodes");
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "EarnCodes";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "Employees");
            if (syncConfiguration == null)
            {
                // "Employees" does not match the "EmployeeGroup" or "EmployeeGroupMember" rows
                // seeded earlier, so the reference table gets its own row.
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "Employees";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "CasEquipment");
            // CasEquipment is keyed by its full name. It never collides with the "Equipment" row
            // seeded earlier, even though one name contains the other.
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "CasEquipment";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "InventoryJobMatDetail");
            // InventoryJobMatDetail is seeded before InventoryJobMatHeader, the reverse of their
            // creation order. Each lookup searches the whole list, so this order does not change
            // the outcome.
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "InventoryJobMatDetail";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "InventoryJobMatHeader");
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "InventoryJobMatHeader";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "Jobs");
            // "Jobs" matches neither "JobLocation", "JobCostCodeFilter" nor
            // "JobBudgetPhaseCostCode". Each of those tables has its own block.
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "Jobs";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "JobBudgetPhaseCostCode");
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "JobBudgetPhaseCostCode";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "NoteCategories");
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "NoteCategories";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "NotePriorities");
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "NotePriorities";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "Items");
            // "Items" differs from "MaterialItem", "PurchaseOrderItem" and "RecentlyUsedItem", so
            // none of those rows can stand in for it.
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "Items";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "ItemPriceLevels");
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "ItemPriceLevels";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "PriceLevels");
            // "PriceLevels" is the tail of "ItemPriceLevels", seeded just above, but equality
            // needs the full string, so that row does not match here.
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "PriceLevels";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "Shifts");
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "Shifts";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "Trades");
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "Trades";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "UnitConversionDetail");
            // UnitConversionDetail and UnitConversionGroup, seeded next, are separate keys.
            // Seeding one leaves the other's lookup returning null until its own block runs.
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "UnitConversionDetail";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "UnitConversionGroup");
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "UnitConversionGroup";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "UnitsOfMeasure");
            // UnitsOfMeasure is matched by this exact literal only. A stored row with different
            // casing would not be found, and a second row would be seeded next to it.
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "UnitsOfMeasure";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "Vendors");
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "Vendors";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // "Version" must match the name of the Version type aliased in the using directives,
            // which is the Common Version type.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "Version");
            if (syncConfiguration == null)
            {
                // Version is the one UploadOnly table in this literal-keyed run. Changing its
                // SyncType here reaches only databases that have no "Version" row yet.
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "Version";
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == "Warehouses");
            // Warehouses ends the literal-keyed run. The blocks after it go back to nameof keys,
            // which follow a class rename automatically.
            if (syncConfiguration == null)
            {
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = "Warehouses";
                syncConfiguration.SyncType = DBSyncTypesEnum.DownloadOnly;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // ImageDetail uses UploadOnlySync with hard delete.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(ImageDetail));
            if (syncConfiguration == null)
            {
                // ImageDetail shares UploadOnlySync with FLUserStatisticsLog and SignedTimecard,
                // but unlike FLUserStatisticsLog it is seeded with hard delete.
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(ImageDetail);
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnlySync;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = true;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // LogData is the only table seeded with the Process sync type.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(LogData));
            if (syncConfiguration == null)
            {
                // LogData is the first table created in this method but is seeded near the end.
                // This causes no problem, because every table already exists before any row is
                // saved.
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(LogData);
                syncConfiguration.SyncType = DBSyncTypesEnum.Process;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = true;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // UnsignedTimecard is UploadOnly while SignedTimecard is UploadOnlySync. Both use hard
            // delete.
            var timecardSettings = (await _dbOperations.GetAsync<SyncConfiguration>())
                .FirstOrDefault(c => c.TableName == nameof(UnsignedTimecard));
            if (timecardSettings == null)
            {
                // This block uses its own variable, timecardSettings. The shared syncConfiguration
                // variable is not touched here and is reassigned by the next block before it is
                // tested.
                timecardSettings = new SyncConfiguration()
                {
                    ID = Guid.NewGuid().ToString(),
                    TableName = nameof(UnsignedTimecard),
                    SyncType = DBSyncTypesEnum.UploadOnly,
                    LastSynced = initDate,
                    IsHardDelete = true,
                    IsDeleted = false
                };
                await _dbOperations.SaveAsync(timecardSettings);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(SignedTimecard));
            if (syncConfiguration == null)
            {
                // SignedTimecard is seeded with UploadOnlySync, while UnsignedTimecard just above
                // uses UploadOnly. Both keep IsHardDelete true.
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(SignedTimecard);
                syncConfiguration.SyncType = DBSyncTypesEnum.UploadOnlySync;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = true;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            // This list is read once and used only for the PendingPurchaseOrderHeader check. Later
            // blocks query again, so they see rows saved after this point.
            var savedSyncConfigurationCollection = await _dbOperations.GetAsync<SyncConfiguration>();
            // Using savedSyncConfigurationCollection instead of querying again gives the same
            // answer here, because nothing is saved between that read and this lookup.
            var pendingPOHeaderSettings = savedSyncConfigurationCollection.FirstOrDefault(c =>
                c.TableName == nameof(PendingPurchaseOrderHeader));
            // The pending purchase order tables are DownloadOnlySync with soft delete.
            if (pendingPOHeaderSettings == null)
            {
                await _dbOperations.SaveAsync(
                    new SyncConfiguration
                    {
                        ID = Guid.NewGuid().ToString(),
                        TableName = nameof(PendingPurchaseOrderHeader),
                        SyncType = DBSyncTypesEnum.DownloadOnlySync,
                        LastSynced = initDate,
                        IsHardDelete = false, IsDeleted = false
                    });
            }

            // This lookup queries again instead of reusing savedSyncConfigurationCollection. If
            // the header row was just saved, it is in the new list but does not match
            // PendingPurchaseOrderItem.
            var pendingPOItemSettings = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(PendingPurchaseOrderItem));
            if (pendingPOItemSettings == null)
            {
                await _dbOperations.SaveAsync(
                    new SyncConfiguration
                    {
                        ID = Guid.NewGuid().ToString(),
                        TableName = nameof(PendingPurchaseOrderItem),
                        SyncType = DBSyncTypesEnum.DownloadOnlySync,
                        LastSynced = initDate,
                        IsHardDelete = false, IsDeleted = false
                    });
            }

            // RecentlyUsedItem and SyncTest are seeded BiDirectional.
            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(RecentlyUsedItem));
            if (syncConfiguration == null)
            {
                // RecentlyUsedItem is seeded BiDirectional with soft delete, like the timecard and
                // material tables earlier in the method.
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(RecentlyUsedItem);
                syncConfiguration.SyncType = DBSyncTypesEnum.BiDirectional;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }

            syncConfiguration = (await _dbOperations.GetAsync<SyncConfiguration>()).FirstOrDefault(c =>
                c.TableName == nameof(SyncTest));
            if (syncConfiguration == null)
            {
                // SyncTest is the last block. When the method returns, every table it created
                // except SyncLog, GuidLookup, SyncConfiguration and SQLiteVersion has a
                // configuration row, either found or just seeded.
                syncConfiguration = new SyncConfiguration();
                syncConfiguration.ID = Guid.NewGuid().ToString();
                syncConfiguration.TableName = nameof(SyncTest);
                syncConfiguration.SyncType = DBSyncTypesEnum.BiDirectional;
                syncConfiguration.LastSynced = initDate;
                syncConfiguration.IsHardDelete = false;
                syncConfiguration.IsDeleted = false;

                await _dbOperations.SaveAsync(syncConfiguration);
            }
        }

        /// <summary>
        /// This returns the shared DBOperations instance, creating and preparing it on the first
        /// call after a reset. DatabasePath, DeleteDatabase and BackupExists from the model take
        /// effect only on that first call.
        /// </summary>
        public static async Task<DBOperations> GetInstance(InitializeDatabaseModel initializeDatabaseModel)
        {
            // The DBOperations instance is built once per process. Later calls skip the
            // constructor, the download and table creation until
            // ResetDatabaseOperationsAndUserInfo clears it.
            if (_dbOperations == null)
            {
                // _dbPath is written only inside this branch, so it always holds the path this
                // DBOperations was built with until the next reset.
                _dbPath = initializeDatabaseModel.DatabasePath;
                // The constructor receives the token callback and auth model that
                // AppConfigurationCommon holds now. These can still be values from before this
                // call's ApplyConfigurations.
                _dbOperations = new DBOperations(_dbPath,
                     initializeDatabaseModel.DeleteDatabase,
                     AppConfigurationCommon.generateNewToken,
                     AppConfigurationCommon.authModel,
                     backupExists: initializeDatabaseModel.BackupExists);

                // The prebuilt database is downloaded only when no file exists at the path at this
                // point. When the file is already there, the download is skipped and
                // InitializeTables creates or fills in the tables on the existing file.
                if (!File.Exists(initializeDatabaseModel.DatabasePath))
                {
                    // Every failure on this path becomes false: a non-OK status, an exception, or
                    // a failed write. The download uses the AuthModel already held in
                    // AppConfigurationCommon, because ApplyConfigurations only copies the model's
                    // own AuthModel in later.
                    AppConfigurationFL.PreProcessSyncOccurred = await ProcessPreProcessResponse(
                        await RetrievePreGeneratedSQLLiteDB(AppConfigurationCommon.authModel,
                            initializeDatabaseModel.ApiEnvironment,
                            initializeDatabaseModel.CustomApiEnvironment,
                            initializeDatabaseModel.CustomHelpApiEnvironment),
                        initializeDatabaseModel.DatabasePath);
                }

                // This runs after the download, so a downloaded file still gets every table the
                // app expects. Sync configuration rows are added only for tables that have none.
                await InitializeTables();
            }

            // This runs on every call, not only the first. Endpoints, token callback and auth
            // model therefore follow the latest InitializeDatabaseModel even when the database
            // instance is reused.
            ApplyConfigurations(initializeDatabaseModel.ApiEnvironment, initializeDatabaseModel.CustomApiEnvironment,
                initializeDatabaseModel.CustomHelpApiEnvironment,
                initializeDatabaseModel.PlatformType,
                initializeDatabaseModel.AuthModel,
                initializeDatabaseModel.GenerateNewToken,
                initializeDatabaseModel.DeviceResourceKeyId);

            // The same object goes to every caller until ResetDatabaseOperationsAndUserInfo runs,
            // so all callers share one DBOperations and whatever state it holds.
            return _dbOperations;
        }

        /// <summary>
        /// This writes global settings in AppConfigurationCommon that the rest of the app reads. It
        /// is called on every GetInstance.
        /// </summary>
        private static void ApplyConfigurations(AppConfigurationCommon.ApiEnvironment apiEnvironment,
            string customApiEnvironment, string customHelpApiEnvironment,
            AppConfigurationCommon.PlatformEnum platformType, AuthModel authModel, Func<Task> generateNewToken,
            string deviceResourceKeyId)
        {
            // The product type is always FL_IPHONE, whatever platformType is passed. SetApiUrl
            // below takes this value as its first argument.
            AppConfigurationCommon.productType = AppConfigurationCommon.ProductType.FL_IPHONE;
            // API_VERSION is taken from the FL constant on each call, so a value written elsewhere
            // in AppConfigurationCommon is replaced every time GetInstance runs.
            AppConfigurationCommon.API_VERSION = AppConfigurationFL.FL_API_VERSION;
            // platformType is stored as given. It does not influence productType, which the line
            // above fixes to FL_IPHONE.
            AppConfigurationCommon.platformType = platformType;
            // An empty or whitespace-only resource id is replaced with a readable placeholder, so
            // downstream code always gets a non-empty string.
            AppConfigurationCommon.deviceResourceKeyId =
                string.IsNullOrWhiteSpace(deviceResourceKeyId) ? "No Resource ID Provided" : deviceResourceKeyId;
            // This is assigned without a null check, so a model with a null AuthModel clears the
            // stored value for later readers of AppConfigurationCommon. The DBOperations built
            // earlier received its AuthModel at construction.
            AppConfigurationCommon.authModel = authModel;
            // A null GenerateNewToken in the model likewise replaces the stored callback with
            // null. It is not merged with the callback the DBOperations constructor received.
            AppConfigurationCommon.generateNewToken = generateNewToken;
            // The imaging and log URLs are copied from syncApiUrl afterwards. SetApiUrl must
            // therefore run first, or they would copy the previous environment's URL.
            AppConfigurationCommon.SetApiUrl(AppConfigurationCommon.productType, apiEnvironment, customApiEnvironment,
                customHelpApiEnvironment);
            // Imaging and logging use the same base URL as sync.
            AppConfigurationCommon.ImagingApiUrl = AppConfigurationCommon.syncApiUrl;
            // Both URLs take the value syncApiUrl has at this moment. A later SetApiUrl call that
            // changes syncApiUrl does not update them until ApplyConfigurations runs again.
            AppConfigurationCommon.LogApiUrl = AppConfigurationCommon.syncApiUrl;
        }

        /// <summary>
        /// Dropping the tables deletes all local data, including every SyncConfiguration row. The
        /// InitializeTables call at the end reseeds them with LastSynced set to DateTime.MinValue.
        /// </summary>
        public static async Task RecreateTables()
        {
            // Each drop is its own awaited call. If one throws, the method stops there: tables
            // already dropped stay dropped, and the InitializeTables call at the end is not
            // reached.
            await _dbOperations.DropTableAsync<LogData>();
            // Because SyncLog is dropped, it holds exactly one row after InitializeTables: the
            // DateTime.MinValue row that method inserts.
            await _dbOperations.DropTableAsync<SyncLog>();
            // GuidLookup loses all its rows and gets none back. InitializeTables only creates it
            // again empty.
            await _dbOperations.DropTableAsync<GuidLookup>();
            await _dbOperations.DropTableAsync<ApprovalGroupApprovalVote>();
            await _dbOperations.DropTableAsync<Equipment>();
            await _dbOperations.DropTableAsync<ExpenseCategory>();
            await _dbOperations.DropTableAsync<ExpensePaymentType>();
            await _dbOperations.DropTableAsync<FLUserStatisticsLog>();
            await _dbOperations.DropTableAsync<JobLocation>();
            await _dbOperations.DropTableAsync<MaterialHeader>();
            await _dbOperations.DropTableAsync<MaterialItem>();
            await _dbOperations.DropTableAsync<Note>();
            await _dbOperations.DropTableAsync<QuantityComplete>();
            await _dbOperations.DropTableAsync<Rfc>();
            await _dbOperations.DropTableAsync<Timecard>();
            await _dbOperations.DropTableAsync<TimecardImage>();
            await _dbOperations.DropTableAsync<TimecardLocation>();
            await _dbOperations.DropTableAsync<Weather>();
            await _dbOperations.DropTableAsync<DashboardSetting>();
            await _dbOperations.DropTableAsync<UserSetting>();
            await _dbOperations.DropTableAsync<ClientModule>();
            await _dbOperations.DropTableAsync<CompanyFilter>();
            await _dbOperations.DropTableAsync<CompanySetting>();
            await _dbOperations.DropTableAsync<EmployeeGroup>();
            await _dbOperations.DropTableAsync<EmployeeGroupMember>();
            await _dbOperations.DropTableAsync<EquipmentGroup>();
            await _dbOperations.DropTableAsync<EquipmentGroupMember>();
            await _dbOperations.DropTableAsync<JobCostCodeFilter>();
            await _dbOperations.DropTableAsync<RfcEmail>();
            await _dbOperations.DropTableAsync<RoleFilter>();
            await _dbOperations.DropTableAsync<RoleSetting>();
            await _dbOperations.DropTableAsync<UserDefault>();
            await _dbOperations.DropTableAsync<SignatureEmployee>();
            await _dbOperations.DropTableAsync<Disclaimer>();
            await _dbOperations.DropTableAsync<Statement>();
            await _dbOperations.DropTableAsync<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.Clients>();
            await _dbOperations.DropTableAsync<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.Companies>();
            await _dbOperations.DropTableAsync<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.CompanyUsers>();
            await _dbOperations.DropTableAsync<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.UserRoles>();
            await _dbOperations.DropTableAsync<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.Users>();
            await _dbOperations.DropTableAsync<ImageDetail>();
            await _dbOperations.DropTableAsync<RoleGridEarnCode>();
            // Dropping SyncConfiguration removes every stored LastSynced and SyncType.
            // InitializeTables then writes each row from the values in that method, so edits to
            // those seed values take effect on this path even for tables that already had a row.
            await _dbOperations.DropTableAsync<SyncConfiguration>();
            // The reference tables from Phases to Warehouses are emptied too. InitializeTables
            // adds no data rows to them, so they stay empty until data arrives by some other path.
            await _dbOperations.DropTableAsync<Phases>();
            await _dbOperations.DropTableAsync<CostCodes>();
            await _dbOperations.DropTableAsync<EarnCodes>();
            await _dbOperations.DropTableAsync<Employees>();
            await _dbOperations.DropTableAsync<CasEquipment>();
            await _dbOperations.DropTableAsync<InventoryJobMatDetail>();
            await _dbOperations.DropTableAsync<InventoryJobMatHeader>();
            await _dbOperations.DropTableAsync<Jobs>();
            await _dbOperations.DropTableAsync<JobBudgetPhaseCostCode>();
            await _dbOperations.DropTableAsync<NoteCategories>();
            await _dbOperations.DropTableAsync<NotePriorities>();
            await _dbOperations.DropTableAsync<Items>();
            await _dbOperations.DropTableAsync<ItemPriceLevels>();
            await _dbOperations.DropTableAsync<PriceLevels>();
            await _dbOperations.DropTableAsync<Shifts>();
            await _dbOperations.DropTableAsync<Trades>();
            await _dbOperations.DropTableAsync<UnitConversionDetail>();
            await _dbOperations.DropTableAsync<UnitConversionGroup>();
            await _dbOperations.DropTableAsync<UnitsOfMeasure>();
            await _dbOperations.DropTableAsync<Vendors>();
            // The same Version alias applies here, so this drops the Common Version table that
            // InitializeTables created.
            await _dbOperations.DropTableAsync<Version>();
            await _dbOperations.DropTableAsync<Warehouses>();
            // Rows in the unsigned and signed timecard tables are gone after these drops.
            // InitializeTables recreates both tables empty.
            await _dbOperations.DropTableAsync<UnsignedTimecard>();
            await _dbOperations.DropTableAsync<SignedTimecard>();
            await _dbOperations.DropTableAsync<RecentlyUsedItem>();
            // With SQLiteVersion emptied, InitializeTables writes the current
            // SQLITE_MAJOR_VERSION. In this class, this is the only path that replaces a stored
            // version value.
            await _dbOperations.DropTableAsync<SQLiteVersion>();
            // SyncTest is dropped last. It is reseeded as BiDirectional by the InitializeTables
            // call that follows.
            await _dbOperations.DropTableAsync<SyncTest>();
            // The tables must be created again before any other database call. Otherwise queries
            // against the dropped tables would fail until the next initialisation.
            await InitializeTables();
        }

        /// <summary>
        /// After this, the next GetInstance builds a new DBOperations. It also re-runs the download
        /// check and table creation for whatever path the model then gives.
        /// </summary>
        public static void ResetDatabaseOperationsAndUserInfo()
        {
            // InitializeTables, RecreateTables and the other static users of _dbOperations must
            // not run between this reset and the next GetInstance.
            _dbOperations = null;
            // userInfo is cleared together with the instance, so code that reads
            // AppConfigurationCommon.userInfo sees null until something sets it again. _dbPath is
            // left in place, but the next GetInstance overwrites it.
            AppConfigurationCommon.userInfo = null;
        }

        /// <summary>
        /// This asks the sync API for a ready-made SQLite file. It returns the response only on
        /// HTTP 200, and null otherwise or on any exception.
        /// </summary>
        internal static async Task<HttpResponseMessage> RetrievePreGeneratedSQLLiteDB(
            AuthModel authModel, 
            AppConfigurationCommon.ApiEnvironment apiEnvironment,
            string customApiEnvironment, 
            string customHelpApiEnvironment)
        {
            // The API URL is set here as well because this download runs before
            // ApplyConfigurations on first start. Without it, syncApiUrl would not yet point at
            // the chosen environment.
            try
            {
                // productType is a global, so this assignment is visible to the whole app even if
                // the download then fails. ApplyConfigurations writes the same value again
                // afterwards.
                AppConfigurationCommon.productType = AppConfigurationCommon.ProductType.FL_IPHONE;
            // SetApiUrl gets the environment values from the model, so a custom environment string
            // applies to this download as well as to the calls made after ApplyConfigurations.
            AppConfigurationCommon.SetApiUrl(AppConfigurationCommon.productType, apiEnvironment, customApiEnvironment, customHelpApiEnvironment);
            // The request is sent with no user, only the AuthModel passed in, because no user is
            // signed in at this point.
            var apiService = new CALBETOR.Mobile.CrossPlatform.Common.Library.APIService<HttpResponseMessage>(null, AppConfigurationCommon.syncApiUrl);
            // If GetHttpResponse returns null, reading StatusCode on the next line throws a
            // NullReferenceException. The catch below turns that into a null result as well.
            var response = await apiService.GetHttpResponse(authModel, "Sync/GetPreGeneratedSQLLiteDB");
            // Any status other than 200 is reported as null. ProcessPreProcessResponse treats null
            // as a failed download.
            return response.StatusCode == HttpStatusCode.OK ? response : null;
            }
            catch (Exception)
            {
                // Network and URL errors never reach the caller. A null return means the app
                // continues with an empty, locally created database.
                return null;
            }
        }


        /// <summary>
        /// This writes the downloaded body to databasePath and reports whether it succeeded. On
        /// failure, no file is left behind at that path.
        /// </summary>
        internal static async Task<bool> ProcessPreProcessResponse(HttpResponseMessage response,
            string databasePath)
        {
            // The result is true only when the whole response body was copied to disk without an
            // exception.
            var successfulDownload = false;
            // A response with no content counts as a failed download, and no file is created.
            if (response != null && response.Content != null)
            {
                // The try covers reading the body, writing the file and the flush. An exception
                // from any of these steps ends in the catch below instead of reaching GetInstance.
                try
                {
                    // If the directory in databasePath does not exist, File.Create throws. The
                    // catch then finds no file to delete, and the result is false.
                    await ProcessDownloadResponse(databasePath, response);
                    // This line runs only after the awaited copy and flush have completed. An
                    // exception skips it, so true never describes a half-written file.
                    successfulDownload = true;
                }
                catch (Exception)
                {
                    // A partly written file is removed so the next GetInstance finds no file and
                    // tries the download again. If it were left in place, later runs would skip
                    // the download and open an incomplete file.
                    if (File.Exists(databasePath))
                    {
                        // The existence test is needed because File.Create may have thrown before
                        // creating anything at the path.
                        File.Delete(databasePath);
                    }

                    successfulDownload = false;
                }
            }
            else
            {
                // This branch is taken when RetrievePreGeneratedSQLLiteDB returned null, that is,
                // after a non-200 status or an exception during the request.
                successfulDownload = false;
            }

            // The caller stores this result in AppConfigurationFL.PreProcessSyncOccurred. When
            // GetInstance finds the file already present, it never calls this method, so that flag
            // keeps whatever value it already had.
            return successfulDownload;
        }

        /// <summary>
        /// This copies the response body stream into a new file at the given path, replacing any
        /// file already there.
        /// </summary>
        private static async Task ProcessDownloadResponse(string localDownloadFilePath, HttpResponseMessage response)
        {
            //let's save the downloaded stream to a file
            using (var file = File.Create(localDownloadFilePath))
            {
                // File.Create in the using above has already truncated any existing file, so the
                // old contents at this path are lost even if reading the body fails here.
                var stream = await response.Content.ReadAsStreamAsync();
                // CopyToAsync reads until the body stream ends and writes each chunk as it
                // arrives. An interruption therefore leaves a shorter file, which the caller's
                // catch deletes.
                await stream.CopyToAsync(file); //finally copy the content to the file
                // The buffered bytes are flushed before the using block closes the file. This
                // keeps the flush inside the try, so a write failure lands in the caller's catch.
                await file.FlushAsync();
            }
        }
    }
}
