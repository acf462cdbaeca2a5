using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class TAreteRepositoryEF : RepositoryEF<tarete>
    {
        public TAreteRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
