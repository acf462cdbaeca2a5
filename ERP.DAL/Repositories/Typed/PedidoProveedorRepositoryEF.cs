using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class PedidoProveedorRepositoryEF : RepositoryEF<pediprovdet>
    {
        public PedidoProveedorRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
