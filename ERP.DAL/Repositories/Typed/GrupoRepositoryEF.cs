using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class GrupoRepositoryEF : RepositoryEF<grupo>
    {
        public GrupoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
