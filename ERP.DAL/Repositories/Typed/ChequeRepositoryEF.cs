using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ChequeRepositoryEF : RepositoryEF<cheque>
    {
        public ChequeRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
