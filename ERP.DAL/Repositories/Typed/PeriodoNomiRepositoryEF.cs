using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class PeriodoNomiRepositoryEF : RepositoryEF<periodonomi>
    {
        public PeriodoNomiRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
