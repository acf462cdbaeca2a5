using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class FPagoRepositoryEF : RepositoryEF<fpago>
    {
        public FPagoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
