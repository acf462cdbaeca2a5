using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ContratoRepositoryEF : RepositoryEF<contrato>
    {
        public ContratoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
