using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ReglaRepositoryEF : RepositoryEF<regla>
    {
        public ReglaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
