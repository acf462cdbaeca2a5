using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class TerceroRepositoryEF : RepositoryEF<tercero>
    {
        public TerceroRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
