using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class ActividadRepositoryEF : QueryRepositoryEF
    {
        public ActividadRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
