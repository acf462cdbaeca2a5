using ERP.DAL.Core;

namespace ERP.DAL.Repositories
{
    /// <summary>
    /// Base of the repositories that only run queries over several tables or stored procedures
    /// and have no table of their own.
    /// </summary>
    public abstract class QueryRepositoryEF
    {
        protected QueryRepositoryEF(ERPContext context)
        {
            DC = context ?? throw new ArgumentNullException(nameof(context));
        }

        /// <summary>The ERP context the queries run on.</summary>
        public ERPContext DC { get; }
    }
}
