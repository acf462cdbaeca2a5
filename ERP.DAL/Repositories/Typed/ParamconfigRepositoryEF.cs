using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ParamconfigRepositoryEF : RepositoryEF<paramconfig>
    {
        public ParamconfigRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
