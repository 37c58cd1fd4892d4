/*
 * Declares the asynchronous data-access contract for local tables whose row types implement
 * IBaseTable and have a parameterless constructor. The sync service reads unsynced rows through
 * it, saves server data and permanently deletes pushed rows. Filters are expression trees, which
 * is why PredicateBuilder keeps combined filters as single lambdas.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.CrossPlatform.Common.Library
{
    public interface IBaseDBOperations
    {
        Task BackupTask { get; }
        CancellationTokenSource BackupTokenSource { get; set; }
        bool RestoredBackup { get; }
        Task CreateTableAsync<T>() where T : IBaseTable, new();
        Task Delete<T>(T obj) where T : IBaseTable, new();
        Task DeleteAsync<T>(List<T> obj) where T : IBaseTable, new();
        void DeleteDatabase();
        Task DropTableAsync<T>() where T : IBaseTable, new();
        /// <summary>
        /// The predicate defaults to null. SyncService calls this overload with no argument to load
        /// every GuidLookup row.
        /// </summary>
        Task<List<T>> GetAsync<T>(Expression<Func<T, bool>> predicate = null) where T : IBaseTable, new();
        Task<T> GetAsync<T>(string id) where T : IBaseTable, new();
        Task<List<String>> GuidLookup(List<string> ids);
        Task<string> GuidLookup(string id);
        /// <summary>
        /// SyncService uses this argument-less overload to empty a whole table before a refresh.
        /// </summary>
        Task PermanentDeleteAsync<T>() where T : IBaseTable, new();
        Task PermanentDeleteAsync<T>(List<T> obj) where T : IBaseTable, new();
        Task PermanentDeleteAsync<T>(T obj) where T : IBaseTable, new();
        Task<List<T>> QueryAsync<T>(string sql) where T : IBaseTable, new();
        /// <summary>
        /// SyncService passes updateTimestamp true when it flags rows synced or soft-deleted.
        /// </summary>
        Task<List<T>> SaveAsync<T>(List<T> data, bool skipGuidLookup = false, bool updateTimestamp = false, bool inTransaction = true) where T : IBaseTable, new();
        Task<(List<T> DataListOne, List<T2> DataListTwo)> SaveAsync<T, T2>(List<T> dataListOne, List<T2> dataListTwo, bool skipGuidLookup = false, bool inTransaction = true) where T : IBaseTable, new() where T2 : IBaseTable, new();
        Task<T> SaveAsync<T>(T data, bool skipGuidLookup = false, bool shouldSyncToServer = false, bool inTransaction = false) where T : IBaseTable, new();
        Task<int> ExecuteScalarAsync(string sql);
    }
}
