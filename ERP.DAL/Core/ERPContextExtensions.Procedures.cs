using System.Data.Common;
using ERP.DAL.Core;
using Microsoft.EntityFrameworkCore;

/// <summary>
/// Calls of the stored procedures and table functions of the ERP database. Each call sends
/// "EXEC dbo.name @a, @b ..." (or SELECT * FROM dbo.name(...) for a function) with its values as
/// parameters; the rows are read into the result type by column name. These are SQL Server
/// objects: on the SQLite stand-in such a call fails where it is reached.
/// </summary>
public static partial class ERPContextExtensions
{
    extension(ERPContext dc)
    {
        /// <summary>Runs a stored procedure and reads its rows.</summary>
        public List<TResult> ExecuteProcedure<TResult>(string procedureName, params (string Name, object Value)[] parameters)
        {
            var (sql, dbParameters) = dc.BuildProcedureCall(procedureName, parameters);
            return dc.Database.SqlQueryRaw<TResult>(sql, dbParameters).AsEnumerable().ToList();
        }

        public async Task<List<TResult>> ExecuteProcedureAsync<TResult>(string procedureName, params (string Name, object Value)[] parameters)
        {
            var (sql, dbParameters) = dc.BuildProcedureCall(procedureName, parameters);
            var rows = new List<TResult>();
            await foreach (var row in dc.Database.SqlQueryRaw<TResult>(sql, dbParameters).AsAsyncEnumerable())
                rows.Add(row);
            return rows;
        }

        /// <summary>Runs a stored procedure that returns no rows; gives the rows affected.</summary>
        public int ExecuteProcedureNonQuery(string procedureName, params (string Name, object Value)[] parameters)
        {
            var (sql, dbParameters) = dc.BuildProcedureCall(procedureName, parameters);
            return dc.Database.ExecuteSqlRaw(sql, dbParameters);
        }

        public Task<int> ExecuteProcedureNonQueryAsync(string procedureName, params (string Name, object Value)[] parameters)
        {
            var (sql, dbParameters) = dc.BuildProcedureCall(procedureName, parameters);
            return dc.Database.ExecuteSqlRawAsync(sql, dbParameters);
        }

        /// <summary>Reads the rows of a table-valued function.</summary>
        public IQueryable<TResult> QueryFunction<TResult>(string functionName, params (string Name, object Value)[] parameters)
        {
            var dbParameters = parameters.Select(p => (object)dc.CreateParameter("@" + p.Name, p.Value)).ToArray();
            string args = string.Join(", ", parameters.Select(p => "@" + p.Name));
            return dc.Database.SqlQueryRaw<TResult>($"SELECT * FROM dbo.{functionName}({args})", dbParameters);
        }

        /// <summary>Value of a scalar function.</summary>
        public T ExecuteScalarFunction<T>(string functionName, params (string Name, object Value)[] parameters)
        {
            var dbParameters = parameters.Select(p => (object)dc.CreateParameter("@" + p.Name, p.Value)).ToArray();
            string args = string.Join(", ", parameters.Select(p => "@" + p.Name));
            return dc.ExecuteDbCommandScalar<T>($"SELECT dbo.{functionName}({args})", dbParameters);
        }

        internal (string Sql, object[] Parameters) BuildProcedureCall(string procedureName, (string Name, object Value)[] parameters)
        {
            parameters ??= Array.Empty<(string, object)>();
            var dbParameters = parameters.Select(p => (object)dc.CreateParameter("@" + p.Name, p.Value)).ToArray();
            string args = string.Join(", ", parameters.Select(p => $"@{p.Name} = @{p.Name}"));
            return ($"EXEC dbo.{procedureName} {args}".TrimEnd(), dbParameters);
        }
    }
}
