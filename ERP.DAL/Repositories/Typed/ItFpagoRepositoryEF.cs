using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ItFpagoRepositoryEF : RepositoryEF<itfpago>
    {
        public ItFpagoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
