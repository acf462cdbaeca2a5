using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class RetePorceFijoRepositoryEF : QueryRepositoryEF
    {
        public RetePorceFijoRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
