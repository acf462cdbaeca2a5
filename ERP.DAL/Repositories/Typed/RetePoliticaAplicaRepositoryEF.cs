using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class RetePoliticaAplicaRepositoryEF : QueryRepositoryEF
    {
        public RetePoliticaAplicaRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
