using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class DocnomicontratoRepositoryEF : RepositoryEF<docnomicontrato>
    {
        public DocnomicontratoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
