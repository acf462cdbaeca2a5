using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class ConceptoNovRepositoryEF : QueryRepositoryEF
    {
        public ConceptoNovRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
