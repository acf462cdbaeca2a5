using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class PdaRepositoryEF : RepositoryEF<pda>
    {
        public PdaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
