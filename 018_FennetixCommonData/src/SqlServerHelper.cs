/*
 * Builds a SQL Server connection string. With integrated security the username and password are
 * left out; otherwise a missing one becomes an empty value.
 */
using Microsoft.Data.SqlClient;
using System.Data.Common;

namespace Fennetix.Common.Data;

public static class SqlServerHelper
{
    public static string CreateConnectionString(string? server, string? database,string?username, string? password = null, bool integratedSecurity = false)
    {
        var builder = new SqlConnectionStringBuilder
        {
            DataSource = server,
            InitialCatalog = database,
            IntegratedSecurity = integratedSecurity
        };
        
        if (!integratedSecurity)
        {
            builder.UserID = username ?? string.Empty;
            builder.Password = password ?? string.Empty;
        }

        // The builder quotes values where needed, so a password containing a semicolon stays a
        // single value.
        return builder.ConnectionString;
    }
}
