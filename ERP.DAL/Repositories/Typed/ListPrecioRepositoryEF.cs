using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ListPrecioRepositoryEF : RepositoryEF<listprecio>
    {
        public ListPrecioRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
