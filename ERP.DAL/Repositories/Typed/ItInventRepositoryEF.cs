using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ItInventRepositoryEF : RepositoryEF<itinvent>
    {
        public ItInventRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
