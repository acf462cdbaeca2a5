using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class PrecioRepositoryEF : RepositoryEF<precio>
    {
        public PrecioRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
