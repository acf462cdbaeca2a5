/*
 * Supplies an Entity Framework Core context base that runs raw SQL returning a single value and
 * exposes the change tracker's entries. Both scalar methods use the context's own connection, join
 * any transaction the context has open and bind positional parameters. They open the connection
 * only if it was closed, and close it again only in that case, so a connection the caller already
 * opened stays open. The Entries methods pass straight through to ChangeTracker.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage;
using System.Data.Common;
#endregion

namespace Fennetix.Common.Data.EntityFramework.Context
{
    public class CommonDbContextBase : DbContext, IDbContext
    {
        public CommonDbContextBase() : base() { }
        public CommonDbContextBase(DbContextOptions options) : base(options) { }

        public async Task<T> ExecuteScalarAsync<T>(string sqlCommand, params object[] parameters)
        {
            var shouldCloseConnection = false;

            var connection = Database.GetDbConnection();

            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText = sqlCommand;
                // Falls back to 30 seconds when no timeout is configured on the context.
                cmd.CommandTimeout = Database.GetCommandTimeout() ?? 30;
                // The command is enlisted in the context's open transaction because many providers
                // reject a command on a connection that has a pending transaction the command does
                // not carry.
                if (Database.CurrentTransaction != null)
                {
                    cmd.Transaction = Database.CurrentTransaction.GetDbTransaction();
                }

                var index = 0;
                foreach (var param in parameters)
                {
                    var dbParam = cmd.CreateParameter();
                    dbParam.ParameterName = string.Format("@p{0}", index);
                    dbParam.Value = param;
                    cmd.Parameters.Add(dbParam);
                    index++;
                }

                if (connection.State.Equals(ConnectionState.Closed))
                {
                    connection.Open();
                    shouldCloseConnection = true;
                }
                var result = await cmd.ExecuteScalarAsync();
                // No row (null) or SQL NULL (DBNull) gives default(T), for example 0 for int.
                // Otherwise the boxed value is unboxed, so T must match the provider's exact type:
                // a long result read as int throws InvalidCastException.
                T returnValue = (result != null && result != DBNull.Value ? (T)result : default(T));

                // Closes only a connection this call opened.
                if (connection.State.Equals(ConnectionState.Open) && shouldCloseConnection)
                {
                    connection.Close();
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Synchronous twin of ExecuteScalarAsync, with the same parameter naming, null handling
        /// and connection rules.
        /// </summary>
        public T ExecuteScalar<T>(string sqlCommand, params object[] parameters)
        {
            var shouldCloseConnection = false;

            var connection = Database.GetDbConnection();

            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText = sqlCommand;
                cmd.CommandTimeout = Database.GetCommandTimeout() ?? 30;
                if (Database.CurrentTransaction != null)
                {
                    cmd.Transaction = Database.CurrentTransaction.GetDbTransaction();
                }

                var index = 0;
                foreach (var param in parameters)
                {
                    var dbParam = cmd.CreateParameter();
                    dbParam.ParameterName = string.Format("@p{0}", index);
                    dbParam.Value = param;
                    cmd.Parameters.Add(dbParam);
                    index++;
                }

                if (connection.State.Equals(ConnectionState.Closed))
                {
                    connection.Open();
                    shouldCloseConnection = true;
                }
                var result = cmd.ExecuteScalar();
                T returnValue = (result != null && result != DBNull.Value ? (T)result : default(T));

                if (connection.State.Equals(ConnectionState.Open) && shouldCloseConnection)
                {
                    connection.Close();
                }

                return returnValue;
            }
        }

        #region ChangeTracker
        public IEnumerable<EntityEntry> Entries()
        {
            return ChangeTracker.Entries();
        }

        public IEnumerable<EntityEntry<TEntity>> Entries<TEntity>() where TEntity : class
        {
            return ChangeTracker.Entries<TEntity>();
        }
        #endregion
    }
}
