/*
 * Typed repository over itcontab rows that adds nothing to the generic base beyond binding its
 * entity type.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ItContabRepositoryEF : RepositoryEF<itcontab>
    {
        public ItContabRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
