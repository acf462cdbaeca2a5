using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class AreaDatosRepositoryEF : RepositoryEF<areadatos>
    {
        public AreaDatosRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
