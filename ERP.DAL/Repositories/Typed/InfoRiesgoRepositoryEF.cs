using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class InfoRiesgoRepositoryEF : RepositoryEF<inforiesgo>
    {
        public InfoRiesgoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
