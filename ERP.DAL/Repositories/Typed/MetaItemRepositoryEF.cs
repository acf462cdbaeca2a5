using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class MetaItemRepositoryEF : RepositoryEF<metaitem>
    {
        public MetaItemRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
