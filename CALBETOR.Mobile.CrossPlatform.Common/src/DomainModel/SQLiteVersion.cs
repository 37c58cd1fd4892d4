/*
 * Stores a version string in a row whose ID is set to the string form of Guid.Empty on
 * construction, so every new instance uses that one key.
 */
using SQLite;
using System;

namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel
{
    public class SQLiteVersion : BaseTable
    {
        public string VersionString { get; set; }

        /// <summary>
        /// Constructor for the database
        /// </summary>
        public SQLiteVersion()
            :base()
        {
            this.ID = DefaultId;
        }

        [Ignore]
        public static string DefaultId
        {
            get
            {
                return System.Guid.Empty.ToString();
            }
        }
    }
}
