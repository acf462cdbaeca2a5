using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class ConceptoReteCodRepositoryEF : QueryRepositoryEF
    {
        public ConceptoReteCodRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
