using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

using ERP.Entities.DTO.Taxes;

namespace ERP.DAL
{
    /// <summary>Repository of the withholding taxes (tarete).</summary>
    public partial class TAreteRepositoryEF : RepositoryEF<tarete>
    {
        public TAreteRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The CREE withholding the sales take: the CREE rate (claseimpuesto 5) that is not of the
        /// payable type (tiporetencion 1, the self-withholding's counterpart); null when there is none.
        /// </summary>
        public tarete ReteCreeEmpresa()
        {
            return DbSet.Where(t => t.claseimpuesto == 5 && t.tiporetencion != 1).OrderBy(t => t.codigo).FirstOrDefault();
        }

        /// <summary>The withholdings with those codes, for the search boxes of the documents.</summary>
        public List<TaReteSearchDTO> GetTareteSearchDTOs(IEnumerable<string> tareteIDs)
        {
            var ids = tareteIDs?.ToList();
            IQueryable<tarete> query = DbSet.AsNoTracking();
            if (ids != null)
                query = query.Where(t => ids.Contains(t.codigo));
            return query.ProjectByName<tarete, TaReteSearchDTO>().ToList();
        }
    }
}
