using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class ReteDeducMensualRepositoryEF : QueryRepositoryEF
    {
        public ReteDeducMensualRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
