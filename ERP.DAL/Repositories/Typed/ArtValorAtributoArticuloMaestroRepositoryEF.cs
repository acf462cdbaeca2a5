using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ArtValorAtributoArticuloMaestroRepositoryEF : RepositoryEF<artvaloratributoarticulomaestro>
    {
        public ArtValorAtributoArticuloMaestroRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
