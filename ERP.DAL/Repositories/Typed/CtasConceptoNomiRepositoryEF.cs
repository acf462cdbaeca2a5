using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class CtasConceptoNomiRepositoryEF : RepositoryEF<ctasconceptonomi>
    {
        public CtasConceptoNomiRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
