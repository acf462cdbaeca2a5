using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ConceptoFijoRepositoryEF : RepositoryEF<conceptofijo>
    {
        public ConceptoFijoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
