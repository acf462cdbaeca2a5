using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ArtAtributoRepositoryEF : RepositoryEF<artatributo>
    {
        public ArtAtributoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
