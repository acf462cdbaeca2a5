using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class ArtsModeloPreRepositoryEF : QueryRepositoryEF
    {
        public ArtsModeloPreRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
