using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class FondoEmpleadoRepositoryEF : RepositoryEF<fondoempleado>
    {
        public FondoEmpleadoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
