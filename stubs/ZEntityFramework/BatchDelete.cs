// Stand-in for Z.EntityFramework.Plus (BatchDelete, QueryableExtensions.DeleteAsync): a query's rows
// are deleted in the database, without loading them, through EF Core's ExecuteDelete.
using Microsoft.EntityFrameworkCore;

namespace Z.EntityFramework.Plus
{
    /// <summary>Options of a batch delete.</summary>
    public class BatchDelete
    {
        /// <summary>Rows deleted per statement; 0 deletes all matching rows in one statement.</summary>
        public int BatchSize { get; set; }
    }

    public static class BatchDeleteExtensions
    {
        /// <summary>
        /// Deletes the rows the query selects straight in the database and returns how many went;
        /// tracked copies stay in the context. With a BatchSize the rows go in chunks of that size.
        /// </summary>
        public static async Task<int> DeleteAsync<T>(this IQueryable<T> query, Action<BatchDelete> batchDeleteBuilder = null, CancellationToken cancellationToken = default)
            where T : class
        {
            var options = new BatchDelete();
            batchDeleteBuilder?.Invoke(options);
            if (options.BatchSize <= 0)
                return await query.ExecuteDeleteAsync(cancellationToken);

            int total = 0, deleted;
            do
            {
                deleted = await query.Take(options.BatchSize).ExecuteDeleteAsync(cancellationToken);
                total += deleted;
            } while (deleted == options.BatchSize);
            return total;
        }
    }
}
