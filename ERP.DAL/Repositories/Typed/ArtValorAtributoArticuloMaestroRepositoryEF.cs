/*
 * Loads the attribute values of one master base article and wraps each entity in an
 * ArtValorAtributoArticuloMaestroResult.
 */
using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Accounting;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.DTO.Sales.Prices;
using ERP.Entities.Results;
using ERP.Entities.Results.Article;
using ERP.Entities.Results.CEDI;
using ERP.Entities.Results.CRM;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.Integration.Vision;
using ERP.Entities.Results.Inventory;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Payroll.Taxes;
using ERP.Entities.Results.Sales.Route;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    public partial class ArtValorAtributoArticuloMaestroRepositoryEF : RepositoryEF<artvaloratributoarticulomaestro>
    {
        public ArtValorAtributoArticuloMaestroRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The attribute values of a master base article, each holding its row.</summary>
        public List<ArtValorAtributoArticuloMaestroResult> GetvaloratributoArticuloMaestroResults(int? articulobasemaestroID)
        {
            // Where and OrderBy run in SQL, and AsEnumerable moves the wrapping into memory
            // because the constructor cannot be translated. Rows are tracked and come ordered by
            // id, and no match gives an empty list.
            return DbSet.Where(v => v.articulobasemaestroID == articulobasemaestroID).OrderBy(v => v.id).AsEnumerable()
                .Select(v => new ArtValorAtributoArticuloMaestroResult(v)).ToList();
        }
    }
}
