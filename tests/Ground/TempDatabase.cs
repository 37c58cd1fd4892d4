/*
 * Gives each test a DBOperations over a new SQLite file in a unique temp folder, and deletes that
 * folder on dispose.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using SQLite;

namespace CALBETOR.Tests.Ground
{
    /// <summary>
    /// A DBOperations over a fresh SQLite file in its own temp folder, removed on dispose.
    /// </summary>
    public sealed class TempDatabase : IDisposable
    {
        private readonly string _folder;

        public string Path { get; }

        public DBOperations Db { get; }

        public TempDatabase()
        {
            // A new GUID per instance keeps a leftover folder from an earlier run from being
            // reused.
            _folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "fl-ground-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            Path = System.IO.Path.Combine(_folder, "fieldlog.db3");
            // The delete callback removes this test's file, the Task callback completes at once,
            // and the last predicate always returns false.
            Db = new DBOperations(Path, () => File.Delete(Path), () => Task.CompletedTask, null, _ => false);
        }

        public void Dispose()
        {
            // Releasing the pooled connections closes their handles on the file, so the folder can
            // be deleted.
            SQLiteAsyncConnection.ResetPool();
            try
            {
                // An IOException is swallowed, so a folder that cannot be deleted is left behind
                // instead of failing the test.
                Directory.Delete(_folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
