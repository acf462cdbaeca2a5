using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ConceptoNominaRepositoryEF : RepositoryEF<conceptonomina>
    {
        public ConceptoNominaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
