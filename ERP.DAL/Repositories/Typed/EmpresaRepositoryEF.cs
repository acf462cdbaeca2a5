using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class EmpresaRepositoryEF : RepositoryEF<empresa>
    {
        public EmpresaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
