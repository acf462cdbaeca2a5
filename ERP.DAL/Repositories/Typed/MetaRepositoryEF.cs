using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class MetaRepositoryEF : QueryRepositoryEF
    {
        public MetaRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
