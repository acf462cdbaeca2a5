using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ItartRepositoryEF : RepositoryEF<itart>
    {
        public ItartRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
