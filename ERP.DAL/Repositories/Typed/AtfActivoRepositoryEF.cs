using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class AtfActivoRepositoryEF : RepositoryEF<atfactivo>
    {
        public AtfActivoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
