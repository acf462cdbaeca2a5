using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    public partial class ArtOpcionesValorTipoAtributoRepositoryEF : RepositoryEF<artopcionesvalortipoatributo>
    {
        public ArtOpcionesValorTipoAtributoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
