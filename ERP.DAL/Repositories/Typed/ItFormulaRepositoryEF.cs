using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ItFormulaRepositoryEF : RepositoryEF<itformula>
    {
        public ItFormulaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
