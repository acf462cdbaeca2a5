using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class PresentacionRepositoryEF : RepositoryEF<presentacion>
    {
        public PresentacionRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
