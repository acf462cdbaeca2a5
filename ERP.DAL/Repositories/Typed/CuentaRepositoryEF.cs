using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class CuentaRepositoryEF : RepositoryEF<cuenta>
    {
        public CuentaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
