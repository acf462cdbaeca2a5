// Stand-in for Z.EntityFramework.Extensions (DbContext.BulkSaveChanges/BulkSaveChangesAsync):
// the tracked changes are saved through EF Core's own SaveChanges (same result, without the bulk
// statements of the real library).
using Microsoft.EntityFrameworkCore;

namespace Z.EntityFramework.Extensions
{
    public static class DbContextBulkExtensions
    {
        public static void BulkSaveChanges(this DbContext context)
        {
            context.SaveChanges();
        }

        public static Task BulkSaveChangesAsync(this DbContext context, CancellationToken cancellationToken = default)
        {
            return context.SaveChangesAsync(cancellationToken);
        }
    }
}
