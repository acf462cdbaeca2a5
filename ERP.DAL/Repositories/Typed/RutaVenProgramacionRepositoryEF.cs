using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class RutaVenProgramacionRepositoryEF : QueryRepositoryEF
    {
        public RutaVenProgramacionRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
