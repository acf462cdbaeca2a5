/*
 * Runs raw SQL that returns one value over the context's own database connection, in async and
 * blocking forms that follow the same steps, and exposes the change tracker's entries. Each call
 * builds a command on the connection the context holds and enlists it in the context's current
 * transaction when there is one. It then binds positional parameters and opens the connection only
 * if it was closed, closing it again afterward, so the rest of the context finds the connection as
 * it left it.
 */
using System.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage;
using Fennetix.Common.Data.Core.Context;

namespace Fennetix.Common.Data.Context;

/// <summary>Class CommonDbContext.</summary>
/// <seealso cref="DbContext" />
public class CommonDbContext : DbContext, ICommonDbContext
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="CommonDbContext" /> class.
    /// </summary>
    public CommonDbContext()
    {
    }

    /// <summary>
    ///     Initializes a new instance of the
    ///     <see cref="CommonDbContext" /> class.
    /// </summary>
    /// <param name="options">The options.</param>
    public CommonDbContext(DbContextOptions options)
        : base(options)
    {
    }

    public async Task<T> ExecuteScalarAsync<T>(string sqlCommand, params object[] parameters)
    {
        var shouldCloseConnection = false;
        var connection = Database.GetDbConnection();
        T value;
        using (var cmd = connection.CreateCommand())
        {
            cmd.CommandText = sqlCommand;
            // Uses the context's configured command timeout; when none is set, falls back to 30
            // seconds.
            cmd.CommandTimeout = Database.GetCommandTimeout() ?? 30;
            // Joins the transaction begun through the context, so the query runs in the same unit
            // of work and sees its uncommitted changes.
            if (Database.CurrentTransaction != null)
            {
                cmd.Transaction = Database.CurrentTransaction.GetDbTransaction();
            }

            for (var i = 0; i < parameters.Length; i++)
            {
                var parameter = parameters[i];
                var dbParameter = cmd.CreateParameter();
                // Arguments are bound by position as @p0, @p1 and so on, so the SQL must use these
                // names; for example ("SELECT COUNT(*) FROM T WHERE Id > @p0", 5) binds 5 to @p0.
                dbParameter.ParameterName = $"@p{i}";
                dbParameter.Value = parameter;
                cmd.Parameters.Add(dbParameter);
            }

            // Records whether the connection was opened here, so a connection that was already
            // open, such as one held by a transaction, is not closed underneath its owner.
            if (connection.State.Equals(ConnectionState.Closed))
            {
                connection.Open();
                shouldCloseConnection = true;
            }

            var result = await cmd.ExecuteScalarAsync();
            // A null or DBNull result, as from an empty result set, becomes default(T), e.g. 0 for
            // int.
            if (result is DBNull || result is null)
            {
                value = default!;
            }
            else
            {
                // The boxed value is unboxed without conversion, so T must be the exact type the
                // provider returns; a boxed int read as long throws InvalidCastException.
                value = (T)result;
            }
        }

        if (connection.State.Equals(ConnectionState.Open) && shouldCloseConnection)
        {
            connection.Close();
        }

        return value;
    }

    /// <summary>
    /// Blocking twin of ExecuteScalarAsync with identical parameter, transaction and connection
    /// handling.
    /// </summary>
    public T ExecuteScalar<T>(string sqlCommand, params object[] parameters)
    {
        var shouldCloseConnection = false;
        var connection = Database.GetDbConnection();
        T value;
        using (var cmd = connection.CreateCommand())
        {
            cmd.CommandText = sqlCommand;
            cmd.CommandTimeout = Database.GetCommandTimeout() ?? 30;
            if (Database.CurrentTransaction != null)
            {
                cmd.Transaction = Database.CurrentTransaction.GetDbTransaction();
            }

            for (var i = 0; i < parameters.Length; i++)
            {
                var parameter = parameters[i];
                var dbParameter = cmd.CreateParameter();
                dbParameter.ParameterName = $"@p{i}";
                dbParameter.Value = parameter;
                cmd.Parameters.Add(dbParameter);
            }

            if (connection.State.Equals(ConnectionState.Closed))
            {
                connection.Open();
                shouldCloseConnection = true;
            }

            var result = cmd.ExecuteScalar();
            if (result is DBNull || result is null)
            {
                value = default!;
            }
            else
            {
                value = (T)result;
            }
        }

        if (connection.State.Equals(ConnectionState.Open) && shouldCloseConnection)
        {
            connection.Close();
        }

        return value;
    }


    /// <summary>
    ///     Gets change tracker entries with metadata.
    /// </summary>
    public IEnumerable<EntityEntry> Entries()
    {
        return ChangeTracker.Entries();
    }

    /// <summary>
    ///     Gets change tracker entries with metadata.
    /// </summary>
    /// <typeparam name="TEntity">The type of the t entity.</typeparam>
    public IEnumerable<EntityEntry<TEntity>> Entries<TEntity>() where TEntity : class
    {
        return ChangeTracker.Entries<TEntity>();
    }
}
