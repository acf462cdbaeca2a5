using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class IncidenciaRepositoryEF : RepositoryEF<incidencia>
    {
        public IncidenciaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
