using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class MarcaRepositoryEF : RepositoryEF<marca>
    {
        public MarcaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
