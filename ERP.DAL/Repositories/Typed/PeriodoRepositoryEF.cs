using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class PeriodoRepositoryEF : RepositoryEF<periodos>
    {
        public PeriodoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
