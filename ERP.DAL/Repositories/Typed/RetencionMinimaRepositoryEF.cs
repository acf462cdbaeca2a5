using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class RetencionMinimaRepositoryEF : QueryRepositoryEF
    {
        public RetencionMinimaRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
