using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class TipoDocRepositoryEF : RepositoryEF<tipodoc>
    {
        public TipoDocRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
