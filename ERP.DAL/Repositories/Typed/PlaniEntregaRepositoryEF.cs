using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class PlaniEntregaRepositoryEF : RepositoryEF<planientrega>
    {
        public PlaniEntregaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
