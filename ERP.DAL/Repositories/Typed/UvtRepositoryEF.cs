using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class UvtRepositoryEF : QueryRepositoryEF
    {
        public UvtRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
