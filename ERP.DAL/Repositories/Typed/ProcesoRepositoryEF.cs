using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ProcesoRepositoryEF : RepositoryEF<proceso>
    {
        public ProcesoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
