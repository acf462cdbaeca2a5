using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class GspedidoservicioRepositoryEF : RepositoryEF<gspedidoservicio>
    {
        public GspedidoservicioRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
