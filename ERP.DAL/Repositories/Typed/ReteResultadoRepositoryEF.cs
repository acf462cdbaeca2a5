using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ReteResultadoRepositoryEF : RepositoryEF<reteresultado>
    {
        public ReteResultadoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
