using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class ReteCodigoRepositoryEF : QueryRepositoryEF
    {
        public ReteCodigoRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
