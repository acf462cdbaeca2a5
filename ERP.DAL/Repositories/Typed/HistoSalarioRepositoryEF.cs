using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class HistoSalarioRepositoryEF : QueryRepositoryEF
    {
        public HistoSalarioRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
