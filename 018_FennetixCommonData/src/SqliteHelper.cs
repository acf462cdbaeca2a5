/*
 * Builds a Microsoft.Data.Sqlite connection string for a file or an in-memory database, optionally
 * read-only and with a password.
 */
using Microsoft.Data.Sqlite;
using Microsoft.Data.SqlClient;
using System;
using System.Data.Common;

namespace Fennetix.Common.Data;

public static class SqliteHelper
{
    public static string CreateConnectionString(bool isInMemory, string? filePath = null, bool isReaOnly = false, string? password = null)
    {
        // For a database on disk, an empty path is rejected just like a null one.
        if(!isInMemory && string.IsNullOrEmpty(filePath))
            throw new ArgumentNullException(nameof(filePath), $"'{nameof(filePath)}' parameter can't be null if 'isInMemory' is false");

        SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();

        if (!string.IsNullOrEmpty(filePath))
            builder.DataSource = filePath;

        if (isInMemory)
            builder.Mode = SqliteOpenMode.Memory;

        // Mode holds only one value, so read-only replaces the in-memory mode when both flags are
        // set.
        if (isReaOnly)
            builder.Mode = SqliteOpenMode.ReadOnly;

        if (!string.IsNullOrEmpty(password))
            builder.Password = password;

        return builder.ToString();
    }
}
