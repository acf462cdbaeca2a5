using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ArticuloRepositoryEF : RepositoryEF<articulo>
    {
        public ArticuloRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
