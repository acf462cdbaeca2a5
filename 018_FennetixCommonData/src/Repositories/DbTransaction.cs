/*
 * Adapts an Entity Framework Core context transaction to IDbTransaction, forwarding Commit,
 * RollBack and Dispose, each of which does nothing when no transaction was given.
 */
using Fennetix.Common.Data.Core.Repositories;
using Microsoft.EntityFrameworkCore.Storage;

namespace Fennetix.Common.Data.Repositories
{
    public class DbTransaction : IDbTransaction
    {
        private IDbContextTransaction DbContextTransaction;

        public DbTransaction(IDbContextTransaction dbContextTransaction)
        {
            DbContextTransaction = dbContextTransaction;
        }

        public void Commit()
        {
            DbContextTransaction?.Commit();
        }

        /// <summary>
        /// Disposing without a prior Commit leaves the work uncommitted.
        /// </summary>
        public virtual void Dispose()
        {
            DbContextTransaction?.Dispose();
        }

        public void RollBack()
        {
            DbContextTransaction?.Rollback();
        }
    }
}
