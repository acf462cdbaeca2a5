using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class TarIvaRepositoryEF : RepositoryEF<tariva>
    {
        public TarIvaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
