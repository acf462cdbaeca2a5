using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class LimiteRepositoryEF : QueryRepositoryEF
    {
        public LimiteRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
