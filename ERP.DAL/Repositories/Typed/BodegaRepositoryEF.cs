using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class BodegaRepositoryEF : RepositoryEF<bodega>
    {
        public BodegaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
