using System.Linq.Expressions;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL.Repositories
{
    /// <summary>Repository of the interface item-requirement headers (csrfwinterfacesitemrequirementheader).</summary>
    public class CSRFWInterfacesItemRequirementHeaderRepositoryEF : RepositoryEF<csrfwinterfacesitemrequirementheader>
    {
        public CSRFWInterfacesItemRequirementHeaderRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The headers matching the filter, as a query the caller can extend (Include, ToList).</summary>
        public new IQueryable<csrfwinterfacesitemrequirementheader> Get(Expression<Func<csrfwinterfacesitemrequirementheader, bool>> whereExpr)
        {
            return DBSet.Where(whereExpr);
        }
    }
}
