using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ItNomiRepositoryEF : RepositoryEF<itnomi>
    {
        public ItNomiRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
