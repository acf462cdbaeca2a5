/*
 * Wraps an Entity Framework Core context transaction behind the repository layer's IDbTransaction,
 * forwarding commit, rollback and dispose to it.
 */
using Fennetix.Common.Data.Core.Repositories;
using Microsoft.EntityFrameworkCore.Storage;

namespace Fennetix.Common.Data.EntityFramework
{
    public class DbTransaction : IDbTransaction
    {
        private IDbContextTransaction DbContextTransaction;

        public DbTransaction (IDbContextTransaction dbContextTransaction)
        {
            DbContextTransaction = dbContextTransaction;
        }

        public void Commit()
        {
            // The null-conditional calls make every method a no-op when no transaction was
            // supplied.
            DbContextTransaction?.Commit();

        }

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
