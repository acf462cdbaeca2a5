using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class PromocionRepositoryEF : RepositoryEF<promocion>
    {
        public PromocionRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
