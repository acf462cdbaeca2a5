using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ItPedRelaDocCediRepositoryEF : RepositoryEF<itpedreladoccedi>
    {
        public ItPedRelaDocCediRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
