/*
 * Builds a SQLite connection string from an optional file path, an in-memory flag, a read-only
 * flag and an optional password, and requires a path unless in-memory mode is requested.
 */
#region Using Directivess
using System;
using Microsoft.Data.Sqlite;
#endregion

namespace Fennetix.Common.Data.EntityFramework.Context
{
    public class SqliteDbContextHelper
    {
        public static string CreateConnectionString(string filePath = null, bool inMemory = false, bool reaOnly = false, string password = null)
        {
            if (!inMemory && String.IsNullOrEmpty(filePath))
                throw new ArgumentNullException("filePath", "'filePath' Parameter can't be null if 'inMemory' is false");

            var csb = new SqliteConnectionStringBuilder();

            if (!String.IsNullOrEmpty(filePath))
                csb.DataSource = filePath;

            if (inMemory)
                csb.Mode = SqliteOpenMode.Memory;

            // This runs after the memory flag is applied, so asking for both ends in ReadOnly
            // mode.
            if (reaOnly)
                csb.Mode = SqliteOpenMode.ReadOnly;

            if (!String.IsNullOrEmpty(password))
                csb.Password = password;

            return csb.ToString();
        }
    }
}
