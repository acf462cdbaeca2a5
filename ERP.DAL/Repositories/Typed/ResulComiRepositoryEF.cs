using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class ResulComiRepositoryEF : QueryRepositoryEF
    {
        public ResulComiRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
