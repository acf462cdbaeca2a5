using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ItprestacionsocialRepositoryEF : RepositoryEF<itprestacionsocial>
    {
        public ItprestacionsocialRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
