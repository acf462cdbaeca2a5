using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class RutaVenRepositoryEF : RepositoryEF<rutaven>
    {
        public RutaVenRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
