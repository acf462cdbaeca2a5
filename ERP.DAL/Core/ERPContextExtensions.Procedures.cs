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
        /// <summary>Runs a stored procedure and reads its rows (see ReadRows).</summary>
        public List<TResult> ExecuteProcedure<TResult>(string procedureName, params (string Name, object Value)[] parameters)
        {
            var (sql, dbParameters) = dc.BuildProcedureCall(procedureName, parameters);
            return dc.ReadRows<TResult>(sql, dbParameters);
        }

        public Task<List<TResult>> ExecuteProcedureAsync<TResult>(string procedureName, params (string Name, object Value)[] parameters)
        {
            var (sql, dbParameters) = dc.BuildProcedureCall(procedureName, parameters);
            return dc.ReadRowsAsync<TResult>(sql, dbParameters);
        }

        /// <summary>
        /// Runs the command on the context's connection (and transaction) and reads every row: a
        /// scalar type takes the first column; a class gets each column in the writable property of
        /// the same name (case-insensitive), converted to its type; other properties keep their
        /// value.
        /// </summary>
        public List<TResult> ReadRows<TResult>(string sql, params object[] parameters)
        {
            var connection = dc.Database.GetDbConnection();
            bool shouldClose = false;
            try
            {
                using var cmd = CreateCommand(dc, sql, parameters);
                if (connection.State == System.Data.ConnectionState.Closed)
                {
                    connection.Open();
                    shouldClose = true;
                }
                using var reader = cmd.ExecuteReader();
                var rows = new List<TResult>();
                var map = RowMapper<TResult>.For(reader);
                while (reader.Read())
                    rows.Add(map(reader));
                return rows;
            }
            finally
            {
                if (shouldClose)
                    connection.Close();
            }
        }

        public async Task<List<TResult>> ReadRowsAsync<TResult>(string sql, params object[] parameters)
        {
            var connection = dc.Database.GetDbConnection();
            bool shouldClose = false;
            try
            {
                using var cmd = CreateCommand(dc, sql, parameters);
                if (connection.State == System.Data.ConnectionState.Closed)
                {
                    await connection.OpenAsync();
                    shouldClose = true;
                }
                using var reader = await cmd.ExecuteReaderAsync();
                var rows = new List<TResult>();
                var map = RowMapper<TResult>.For(reader);
                while (await reader.ReadAsync())
                    rows.Add(map(reader));
                return rows;
            }
            finally
            {
                if (shouldClose)
                    await connection.CloseAsync();
            }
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
        public List<TResult> QueryFunction<TResult>(string functionName, params (string Name, object Value)[] parameters)
        {
            var dbParameters = parameters.Select(p => (object)dc.CreateParameter("@" + p.Name, p.Value)).ToArray();
            string args = string.Join(", ", parameters.Select(p => "@" + p.Name));
            return dc.ReadRows<TResult>($"SELECT * FROM dbo.{functionName}({args})", dbParameters);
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

    /// <summary>Builds, per result type and column set, the function that reads one row.</summary>
    private static class RowMapper<TResult>
    {
        public static Func<DbDataReader, TResult> For(DbDataReader reader)
        {
            Type type = typeof(TResult);
            Type scalar = Nullable.GetUnderlyingType(type) ?? type;
            if (scalar.IsPrimitive || scalar.IsEnum || scalar == typeof(string) || scalar == typeof(decimal) || scalar == typeof(DateTime)
                || scalar == typeof(Guid) || scalar == typeof(TimeSpan) || scalar == typeof(DateTimeOffset))
            {
                return r => (TResult)ConvertValue(r.IsDBNull(0) ? null : r.GetValue(0), type);
            }

            var properties = type.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                .Where(p => p.CanWrite && p.GetIndexParameters().Length == 0)
                .GroupBy(p => p.Name, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
            var columns = new List<(int Ordinal, System.Reflection.PropertyInfo Property)>();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (properties.TryGetValue(reader.GetName(i), out var property))
                    columns.Add((i, property));
            }
            return r =>
            {
                var row = Activator.CreateInstance<TResult>();
                foreach (var (ordinal, property) in columns)
                {
                    object value = r.IsDBNull(ordinal) ? null : r.GetValue(ordinal);
                    property.SetValue(row, ConvertValue(value, property.PropertyType));
                }
                return row;
            };
        }

        private static object ConvertValue(object value, Type target)
        {
            Type underlying = Nullable.GetUnderlyingType(target);
            if (value == null)
                return target.IsValueType && underlying == null ? Activator.CreateInstance(target) : null;
            Type t = underlying ?? target;
            if (t.IsInstanceOfType(value))
                return value;
            if (t == typeof(object))
                return value;
            if (t.IsEnum)
                return Enum.ToObject(t, value);
            if (t == typeof(DateTime) && value is string s)
                return DateTime.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
            if (t == typeof(string))
                return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            try
            {
                if (value is IConvertible)
                    return Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException)
            {
                // a column whose value does not fit the property's type leaves the property as it was built
            }
            return target.IsValueType && underlying == null ? Activator.CreateInstance(target) : null;
        }
    }
}
