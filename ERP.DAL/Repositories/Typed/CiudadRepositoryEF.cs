using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class CiudadRepositoryEF : RepositoryEF<ciudad>
    {
        public CiudadRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
