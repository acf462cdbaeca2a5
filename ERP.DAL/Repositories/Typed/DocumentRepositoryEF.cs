using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class DocumentRepositoryEF : RepositoryEF<documento>
    {
        public DocumentRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
