using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class LicVersionAplicacionRepositoryEF : QueryRepositoryEF
    {
        public LicVersionAplicacionRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
