using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class HorasLabRepositoryEF : QueryRepositoryEF
    {
        public HorasLabRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
