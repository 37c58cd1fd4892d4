using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.CrossPlatform.Common.Library
{
	/// <summary>
	/// Every public method runs its work through LockHelper, so only one database call is in flight
	/// at a time. Each helper opens its own connection and calls ResetPool in finally, so no pooled
	/// connection outlives a call.
	/// </summary>
	public class BaseDBOperations : IBaseDBOperations
	{
		private string _dbPath = null;
		private Action _deleteDatabase = null;
		private Func<Task> _generateNewToken = null;
		private SQLiteOpenFlags _sqliteOpenFlags;
		public Task BackupTask { get; private set; }
		public CancellationTokenSource BackupTokenSource { get; set; }
		private Func<string, bool> BackupExists { get; set; }
		public bool RestoredBackup { get; private set; }
		private SemaphoreSlim GlobalLock { get; } = new SemaphoreSlim(1);

		#region ctor

		/// <summary>
		/// This constructor sets the same open flags as the other one and does not keep
		/// backupExists.
		/// </summary>
		public BaseDBOperations(string dbPath, Action deleteDatabase, Func<string, bool> backupExists)
		{
			try
			{
				_dbPath = dbPath;
				_deleteDatabase = deleteDatabase;
				_sqliteOpenFlags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.SharedCache;
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// This constructor sets the open flags too. FullMutex makes SQLite serialise each
		/// connection, and SharedCache shares the cache across connections.
		/// </summary>
		public BaseDBOperations(string dbPath, Action deleteDatabase, Func<Task> generateNewToken, AuthModel authModel, Func<string, bool> backupExists)
		{
			_dbPath = dbPath;
			_deleteDatabase = deleteDatabase;
			_generateNewToken = generateNewToken;
			_sqliteOpenFlags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.SharedCache;
		}

		private async Task LockHelper(Func<Task> toInvoke)
		{
			////Will only let one call in here at a time
			await GlobalLock.WaitAsync().ConfigureAwait(false);

			try
			{
				await Task.Run(toInvoke).ConfigureAwait(false);
			}
			finally
			{
				GlobalLock.Release();
			}
		}

		#endregion

		#region Public Methods

		public void DeleteDatabase()
		{
			// Wait blocks the calling thread until the lock is taken and the delete callback has
			// returned.
			LockHelper(async () =>
			{
				DeleteDatabaseHelper();
			}).Wait();
		}

		private void DeleteDatabaseHelper()
		{
			try
			{
				this._deleteDatabase();
			}
			catch (Exception)
			{
				throw;
			}
		}

		public async Task CreateTableAsync<T>() where T : IBaseTable, new()
		{
			await LockHelper(async () => await CreateTableAsyncHelper<T>());
		}

		private async Task CreateTableAsyncHelper<T>() where T : IBaseTable, new()
		{
			try
			{
				var connection = new SQLiteAsyncConnection(_dbPath, _sqliteOpenFlags, storeDateTimeAsTicks: true);
				await connection.CreateTableAsync<T>();
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				SQLiteAsyncConnection.ResetPool();
			}
		}

		public async Task DropTableAsync<T>() where T : IBaseTable, new()
		{
			await LockHelper(async () => await DropTableAsyncHelper<T>());
		}

		private async Task DropTableAsyncHelper<T>() where T : IBaseTable, new()
		{
			try
			{
				var connection = new SQLiteAsyncConnection(_dbPath, _sqliteOpenFlags, storeDateTimeAsTicks: true);
				await connection.DropTableAsync<T>();
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				SQLiteAsyncConnection.ResetPool();
			}
		}

		/// <summary>
		/// With a null predicate every row of T is returned.
		/// </summary>
		public async Task<List<T>> GetAsync<T>(System.Linq.Expressions.Expression<Func<T, bool>> predicate = null) where T : IBaseTable, new()
		{
			var toReturn = new List<T>();
			await LockHelper(async () => toReturn = await GetAsyncHelper<T>(predicate));
			return toReturn;
		}

		public async Task<List<T>> QueryAsync<T>(string sql) where T : IBaseTable, new()
		{
			var toReturn = new List<T>();
			await LockHelper(async () => toReturn = await QueryAsyncHelper<T>(sql));
			return toReturn;
		}

		////created this method so we can correctly return the object that returns the scalar
		public async Task<int> ExecuteScalarAsync(string sql)
		{
			var toReturn = 0;
			await LockHelper(async () => toReturn = await ExecuteScalarAsyncHelper(sql));
			return toReturn;
		}

		private async Task<List<T>> QueryAsyncHelper<T>(string sql) where T : IBaseTable, new()
		{
			SQLiteAsyncConnection connection = null;
			try
			{
				connection = new SQLiteAsyncConnection(_dbPath, _sqliteOpenFlags, storeDateTimeAsTicks: true);
				// A null sql gives an empty list; the query is not run.
				if (sql == null)
				{
					return new List<T>();
				}
				else
				{
					return await connection.QueryAsync<T>(sql);
				}
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				SQLiteAsyncConnection.ResetPool();
			}
		}

		private async Task<int> ExecuteScalarAsyncHelper(string sql)
		{
			SQLiteAsyncConnection connection = null;
			try
			{
				connection = new SQLiteAsyncConnection(_dbPath, _sqliteOpenFlags, storeDateTimeAsTicks: true);
				// A null sql gives 0; the statement is not run.
				if (sql == null)
				{
					return 0;
				}
				else
				{
					return await connection.ExecuteScalarAsync<int>(sql);
				}
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				SQLiteAsyncConnection.ResetPool();
			}
		}

		private async Task<List<T>> GetAsyncHelper<T>(System.Linq.Expressions.Expression<Func<T, bool>> predicate = null) where T : IBaseTable, new()
		{
			SQLiteAsyncConnection connection = null;
			try
			{
				connection = new SQLiteAsyncConnection(_dbPath, _sqliteOpenFlags, storeDateTimeAsTicks: true);
				if (predicate == null)
				{
					return await connection.Table<T>().ToListAsync();
				}
				else
				{
					return await connection.Table<T>().Where(predicate).ToListAsync();
				}
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				SQLiteAsyncConnection.ResetPool();
			}
		}

		public async Task<T> GetAsync<T>(string id) where T : IBaseTable, new()
		{
			var toReturn = default(T);
			await LockHelper(async () => toReturn = await GetAsyncHelper<T>(id));
			return toReturn;
		}
		private async Task<T> GetAsyncHelper<T>(string id) where T : IBaseTable, new()
		{
			try
			{
				var connection = new SQLiteAsyncConnection(_dbPath, _sqliteOpenFlags, storeDateTimeAsTicks: true);
				// Returns null or default when no row has the given ID.
				return await connection.Table<T>().Where(m => m.ID == id).FirstOrDefaultAsync();               
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				SQLiteAsyncConnection.ResetPool();
			}
		}

		/// <summary>
		/// shouldSyncToServer flags a sync record unsynced before it is written, so the next push
		/// sends it. inTransaction writes the row inside a transaction.
		/// </summary>
		public async Task<T> SaveAsync<T>(T data, bool skipGuidLookup = false, bool shouldSyncToServer = false, bool inTransaction = false) where T : IBaseTable, new()
		{
			var dataResult = new T();
			await LockHelper(async () => dataResult = await SaveAsyncHelper(data, skipGuidLookup, shouldSyncToServer, inTransaction));
			return dataResult;
		}
		private async Task<T> SaveAsyncHelper<T>(T data, bool skipGuidLookup = false, bool shouldSyncToServer = false, bool inTransaction = false) where T : IBaseTable, new()
		{
			try
			{
				var connection = new SQLiteAsyncConnection(_dbPath, _sqliteOpenFlags, storeDateTimeAsTicks: true);
				if (shouldSyncToServer && data is ISyncTable syncRecord)
				{
					syncRecord.IsSynced = false;
				}
				async Task InsertOrReplaceAsync()
				{
					if (inTransaction)
					{
						await connection.RunInTransactionAsync((transaction) => transaction.InsertOrReplace(data));
					}
					else
					{
						await connection.InsertOrReplaceAsync(data);
					}
				}
				// Only a null ID gets a new GUID here. An empty or whitespace ID is not replaced
				// in this method, unlike the list overloads, which test with IsNullOrWhiteSpace.
				if (data.ID == null)
				{
					var newGuid = Guid.NewGuid();
					data.ID = newGuid.ToString();
					await InsertOrReplaceAsync();
				}
				else
				{
					//Check if the id is a guid
					//If so, lookup the potential new server's Id
					var isGuid = Guid.TryParse(data.ID, out Guid _);
					// An offline GUID whose server ID is already known is saved under the server
					// ID, so this record takes the row the sync wrote rather than adding a second
					// copy under its old GUID. With skipGuidLookup the GUID is kept as it stands.
					if (!skipGuidLookup && isGuid)
					{
						//See if there is a new id due to synching to have it not be used anymore
						//Can check and make sure the id has not been used again when syncing goes in
						// The ID is read into a local first: sqlite-net cannot evaluate data.ID inside
						// the query, because data is reached through the IBaseTable interface.
						var dataId = data.ID;
						var guidLookup = await connection.Table<GuidLookup>().Where(m => m.ID == dataId).FirstOrDefaultAsync();

						//Try to find a new record for this guid, else just return the id being provided
						data.ID = guidLookup?.ServerID ?? data.ID;

					}
					await InsertOrReplaceAsync();
				}
				// The same instance passed in is returned, with its ID possibly changed by the
				// steps above.
				return data;
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				SQLiteAsyncConnection.ResetPool();
			}
		}

		/// <summary>
		/// updateTimestamp stamps each sync record's UpdateDate with the current UTC time before it
		/// is written. With inTransaction false each row is written on its own.
		/// </summary>
		public async Task<List<T>> SaveAsync<T>(List<T> data, bool skipGuidLookup = false, bool updateTimestamp = false, bool inTransaction = true) where T : IBaseTable, new()
		{
			var dataResult = new List<T>();
			await LockHelper(async () => dataResult = await SaveAsyncHelper(data, skipGuidLookup, updateTimestamp, inTransaction));
			return dataResult;
		}

		private async Task<List<T>> SaveAsyncHelper<T>(List<T> data, bool skipGuidLookup = false, bool updateTimestamp = false, bool inTransaction = true) where T : IBaseTable, new()
		{
			try
			{
				if (updateTimestamp)
				{
					var now = DateTime.UtcNow;
					foreach (var syncRecord in data.OfType<ISyncTable>())
					{
						syncRecord.UpdateDate = now;
					}
				}

				List<T> idRecords;
				List<T> guidRecords;
				List<T> nonIdRecords;

				////Split our data into seperate lists
				idRecords = data.Where(m => !string.IsNullOrWhiteSpace(m.ID) && !Guid.TryParse(m.ID, out Guid _)).ToList();
				guidRecords = data.Where(m => !string.IsNullOrWhiteSpace(m.ID) && Guid.TryParse(m.ID, out Guid _)).ToList();
				// The Select assigns new IDs to the caller's own objects, so the input list sees
				// the new IDs too.
				nonIdRecords = data.Where(m => string.IsNullOrWhiteSpace(m.ID)).Select(m =>
				{
					var newGuid = Guid.NewGuid();
					m.ID = newGuid.ToString();
					return m;
				}).ToList();

				//Check if the id is a guid
				//If so, lookup the potential new server's Id

				var connection = new SQLiteAsyncConnection(_dbPath, _sqliteOpenFlags, storeDateTimeAsTicks: true);
				if (!skipGuidLookup && guidRecords.Any())
				{
					////We cannot batch the calls to check if records, will result in a too many sql variables error, must do one off checks
					////Rather convert the list to a table, and then compare the lists
					////We already have our list of ids to check
					var fullLookupTable = await connection.Table<GuidLookup>().ToListAsync();
					foreach (var guidRecord in guidRecords)
					{
						//See if there is a new id due to synching to have it not be used anymore
						//Can check and make sure the id has not been used again when syncing goes in
						var guidLookup = fullLookupTable.Where(m => m.ID == guidRecord.ID).FirstOrDefault();

						////////Try to find a new record for this guid, else just return the id being provided
						guidRecord.ID = guidLookup?.ServerID ?? guidRecord.ID;
					}
				}
				// Unless inTransaction is false, the inserts and replaces run in one transaction, so
				// a failure partway leaves none of the list written. The GUID lookups above are done
				// before the transaction opens.
				if (!inTransaction)
				{
					await InsertOrReplaceEachAsync(connection, nonIdRecords.Concat(idRecords).Concat(guidRecords));
				}
				else await connection.RunInTransactionAsync((transaction) =>
				{
					transaction.InsertAll(nonIdRecords, true);
					foreach (var idRecord in idRecords)
					{
						transaction.InsertOrReplace(idRecord);
					}
					foreach (var guidRecord in guidRecords)
					{
						transaction.InsertOrReplace(guidRecord);
					}
				});

				// The result is regrouped as server ids, then GUID ids, then new ids, so its order
				// can differ from the input list. Callers should match records by ID, not by
				// position.
				return idRecords.Concat(guidRecords).Concat(nonIdRecords).ToList();
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				SQLiteAsyncConnection.ResetPool();
			}
		}

		public async Task<(List<T> DataListOne, List<T2> DataListTwo)> SaveAsync<T, T2>(List<T> dataListOne, List<T2> dataListTwo, bool skipGuidLookup = false, bool inTransaction = true)
			where T : IBaseTable, new()
			where T2 : IBaseTable, new()
		{
			var dataResult = (new List<T>(), new List<T2>());
			await LockHelper(async () => dataResult = await SaveAsyncHelper(dataListOne, dataListTwo, skipGuidLookup, inTransaction));
			return dataResult;
		}
		private async Task<(List<T>, List<T2>)> SaveAsyncHelper<T, T2>(List<T> dataListOne, List<T2> dataListTwo, bool skipGuidLookup = false, bool inTransaction = true)
			where T : IBaseTable, new()
			where T2 : IBaseTable, new()
		{
			try
			{

				List<T> idRecords;
				List<T> guidRecords;
				List<T> nonIdRecords;

				////Split our data into seperate lists
				idRecords = dataListOne.Where(m => !string.IsNullOrWhiteSpace(m.ID) && !Guid.TryParse(m.ID, out Guid _)).ToList() ?? new List<T>();
				guidRecords = dataListOne.Where(m => !string.IsNullOrWhiteSpace(m.ID) && Guid.TryParse(m.ID, out Guid _)).ToList() ?? new List<T>();
				nonIdRecords = dataListOne.Where(m => string.IsNullOrWhiteSpace(m.ID)).Select(m =>
				{
					var newGuid = Guid.NewGuid();
					m.ID = newGuid.ToString();
					return m;
				}).ToList() ?? new List<T>();

				List<T2> idRecordsTwo;
				List<T2> guidRecordsTwo;
				List<T2> nonIdRecordsTwo;

				////Split our data into seperate lists
				idRecordsTwo = dataListTwo.Where(m => !string.IsNullOrWhiteSpace(m.ID) && !Guid.TryParse(m.ID, out Guid _)).ToList() ?? new List<T2>();
				guidRecordsTwo = dataListTwo.Where(m => !string.IsNullOrWhiteSpace(m.ID) && Guid.TryParse(m.ID, out Guid _)).ToList() ?? new List<T2>();
				nonIdRecordsTwo = dataListTwo.Where(m => string.IsNullOrWhiteSpace(m.ID)).Select(m =>
				{
					var newGuid = Guid.NewGuid();
					m.ID = newGuid.ToString();
					return m;
				}).ToList() ?? new List<T2>();

				//Check if the id is a guid
				//If so, lookup the potential new server's Id

				var connection = new SQLiteAsyncConnection(_dbPath, _sqliteOpenFlags, storeDateTimeAsTicks: true);
				// A single read of the lookup table serves both lists, and it is skipped when
				// neither list holds a GUID ID.
				if (!skipGuidLookup && (guidRecords.Any() || guidRecordsTwo.Any()))
				{
					////We cannot batch the calls to check if records, will result in a too many sql variables error, must do one off checks
					////Rather convert the list to a table, and then compare the lists
					////We already have our list of ids to check
					var fullLookupTable = await connection.Table<GuidLookup>().ToListAsync();
					foreach (var guidRecord in guidRecords)
					{
						//See if there is a new id due to synching to have it not be used anymore
						//Can check and make sure the id has not been used again when syncing goes in
						var guidLookup = fullLookupTable.Where(m => m.ID == guidRecord.ID).FirstOrDefault();

						//////Try to find a new record for this guid, else just return the id being provided
						guidRecord.ID = guidLookup?.ServerID ?? guidRecord.ID;
					}

					foreach (var guidRecordTwo in guidRecordsTwo)
					{
						//See if there is a new id due to synching to have it not be used anymore
						//Can check and make sure the id has not been used again when syncing goes in
						var guidLookup = fullLookupTable.Where(m => m.ID == guidRecordTwo.ID).FirstOrDefault();
						guidRecordTwo.ID = guidLookup?.ServerID ?? guidRecordTwo.ID;
					}
				}
				// Unless inTransaction is false, both lists are written in one transaction, so the
				// two record types are saved together or not at all.
				if (!inTransaction)
				{
					await InsertOrReplaceEachAsync(connection, nonIdRecords.Concat(idRecords).Concat(guidRecords));
					await InsertOrReplaceEachAsync(connection, nonIdRecordsTwo.Concat(idRecordsTwo).Concat(guidRecordsTwo));
				}
				else await connection.RunInTransactionAsync((transaction) =>
				{
					if (nonIdRecords?.Count() > 0)
					{
						transaction.InsertAll(nonIdRecords, true);
					}
					if (nonIdRecordsTwo?.Count() > 0)
					{
						transaction.InsertAll(nonIdRecordsTwo, true);
					}

					foreach (var idRecord in idRecords)
					{
						transaction.InsertOrReplace(idRecord);
					}
					foreach (var guidRecord in guidRecords)
					{
						transaction.InsertOrReplace(guidRecord);
					}



					foreach (var idRecord in idRecordsTwo)
					{
						transaction.InsertOrReplace(idRecord);
					}
					foreach (var guidRecord in guidRecordsTwo)
					{
						transaction.InsertOrReplace(guidRecord);
					}
				});

				var oneResult = idRecords.Concat(guidRecords).Concat(nonIdRecords).ToList();
				var twoResult = idRecordsTwo.Concat(guidRecordsTwo).Concat(nonIdRecordsTwo).ToList();
				return (oneResult, twoResult);
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				SQLiteAsyncConnection.ResetPool();
			}
		}

		/// <summary>
		/// Writes the rows one by one, each in its own statement, without an enclosing transaction.
		/// </summary>
		private static async Task InsertOrReplaceEachAsync<T>(SQLiteAsyncConnection connection, IEnumerable<T> records)
		{
			foreach (var record in records)
			{
				await connection.InsertOrReplaceAsync(record);
			}
		}

		public async Task PermanentDeleteAsync<T>(T obj) where T : IBaseTable, new()
		{
			await LockHelper(async () => await PermanentDeleteAsyncHelper(obj));
		}

		/// <summary>
		/// The lock is taken and released for each item, so other calls can run between deletes,
		/// and a failure partway leaves the earlier items already deleted.
		/// </summary>
		public async Task PermanentDeleteAsync<T>(List<T> obj) where T : IBaseTable, new()
		{
			foreach (var item in obj)
			{
				await LockHelper(async () => await PermanentDeleteAsyncHelper(item));
			}
		}

		private async Task PermanentDeleteAsyncHelper<T>(T obj) where T : IBaseTable, new()
		{
			try
			{
				var connection = new SQLiteAsyncConnection(_dbPath, _sqliteOpenFlags, storeDateTimeAsTicks: true);
				await connection.DeleteAsync(obj);
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				SQLiteAsyncConnection.ResetPool();
			}
		}

		/// <summary>
		/// This removes every row of table T, not a single record.
		/// </summary>
		public async Task PermanentDeleteAsync<T>() where T : IBaseTable, new()
		{
			await LockHelper(async () => await PermanentDeleteAsyncHelper<T>());
		}

		private async Task PermanentDeleteAsyncHelper<T>() where T : IBaseTable, new()
		{
			try
			{
				var connection = new SQLiteAsyncConnection(_dbPath, _sqliteOpenFlags, storeDateTimeAsTicks: true);
				await connection.DeleteAllAsync<T>();
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				SQLiteAsyncConnection.ResetPool();
			}
		}

		/// <summary>
		/// This is a soft delete. The row stays in the table with IsDeleted set, and the object
		/// passed in is changed too.
		/// </summary>
		public async Task Delete<T>(T obj) where T : IBaseTable, new()
		{
			await LockHelper(async () => await DeleteHelper(obj));
		}

		private async Task DeleteHelper<T>(T obj) where T : IBaseTable, new()
		{
			try
			{
				obj.IsDeleted = true;
				var connection = new SQLiteAsyncConnection(_dbPath, _sqliteOpenFlags, storeDateTimeAsTicks: true);
				await connection.UpdateAsync(obj);
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				SQLiteAsyncConnection.ResetPool();
			}
		}

		public async Task DeleteAsync<T>(List<T> obj) where T : IBaseTable, new()
		{
			await LockHelper(async () => await DeleteAsyncHelper(obj));
		}

		/// <summary>
		/// The Select sets IsDeleted on each object in the caller's list. UpdateAll then writes
		/// that same list in one transaction.
		/// </summary>
		private async Task DeleteAsyncHelper<T>(List<T> obj) where T : IBaseTable, new()
		{
			try
			{
				var deletedRecords = obj.Select(c =>
				{
					c.IsDeleted = true;
					return c;
				}).ToList();
				var connection = new SQLiteAsyncConnection(_dbPath, _sqliteOpenFlags, storeDateTimeAsTicks: true);
				await connection.RunInTransactionAsync((transaction) =>
				{
					transaction.UpdateAll(obj, true);
				});
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				SQLiteAsyncConnection.ResetPool();
			}
		}

		public async Task<string> GuidLookup(string id)
		{
			var result = string.Empty;
			await LockHelper(async () => result = await GuidLookupAsyncHelper(id));
			return result;
		}

		private async Task<string> GuidLookupAsyncHelper(string id)
		{
			// A null, empty or whitespace id is returned as given, without touching the database.
			if (string.IsNullOrWhiteSpace(id))
			{
				return id;
			}
			try
			{
				var connection = new SQLiteAsyncConnection(_dbPath, _sqliteOpenFlags, storeDateTimeAsTicks: true);
				var record = await connection.Table<GuidLookup>().Where(m => m.ID == id).FirstOrDefaultAsync();
				if (record != null)
				{
					// A lookup row with a null ServerID falls back to the id that was passed in.
					return record.ServerID ?? id;
				}
				else
				{
					return id;
				}
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				SQLiteAsyncConnection.ResetPool();
			}
		}

		public async Task<List<string>> GuidLookup(List<string> ids)
		{
			var result = new List<string>();
			await LockHelper(async () => result = await GuidLookupAsyncHelper(ids));
			return result;
		}

		private async Task<List<string>> GuidLookupAsyncHelper(List<string> ids)
		{
			// A null or empty list is returned as is, so callers can get null back.
			if (ids == null || ids.Count == 0)
			{
				return ids;
			}
			try
			{
				var connection = new SQLiteAsyncConnection(_dbPath, _sqliteOpenFlags, storeDateTimeAsTicks: true);
				var fullLookupTable = await connection.Table<GuidLookup>().ToListAsync();
				// With an empty lookup table the input list itself is returned, not a copy.
				// Otherwise the result is a new list in input order, one entry per id.
				if (fullLookupTable != null && fullLookupTable.Count > 0)
				{

					var result = new List<string>();
					foreach (var id in ids)
					{
						// Duplicate ids are each mapped, so the result always has the same count
						// as the input.
						result.Add(fullLookupTable.Where(m => m.ID == id).FirstOrDefault()?.ServerID ?? id);
					}
					return result;
				}
				else
				{
					return ids;
				}
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				SQLiteAsyncConnection.ResetPool();
			}
		}

		#endregion
	}
}
