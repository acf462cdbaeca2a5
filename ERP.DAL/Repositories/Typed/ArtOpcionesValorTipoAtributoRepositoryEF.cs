/*
 * Reads the options of the attribute types. One method projects every option row in the database;
 * the other loads one type's options with their value and text and wraps each in a result object
 * in memory.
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
    public partial class ArtOpcionesValorTipoAtributoRepositoryEF : RepositoryEF<artopcionesvalortipoatributo>
    {
        public ArtOpcionesValorTipoAtributoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The text value options of every attribute type.</summary>
        public List<ArtOpcionesValorTextoAtributo_Result> GetArtOpcionesValorTextoTipoatributoResults()
        {
            // Sorted by type and then by orden, so each type's options come together and in order,
            // with one result row per option.
            return DbSet.AsNoTracking().OrderBy(o => o.tipoatributoID).ThenBy(o => o.orden)
                .Select(o => new ArtOpcionesValorTextoAtributo_Result { tipoatributoID = o.tipoatributoID }).ToList();
        }

        /// <summary>The options of one attribute type, in their order, each with its value and text loaded.</summary>
        public List<ArtOpcionesValorTipoAtributoResult> GetArtOpcionesValorTextoTipoatributoResults1(int tipoatributoID)
        {
            // The first ToList materializes the entities before the constructor runs, since the
            // constructor cannot be translated to SQL. These entities are tracked, and a type with
            // no options gives an empty list.
            return DbSet.Include(o => o.artvalor).ThenInclude(v => v.artvalortexto)
                .Where(o => o.tipoatributoID == tipoatributoID).OrderBy(o => o.orden).ToList()
                .Select(o => new ArtOpcionesValorTipoAtributoResult(o)).ToList();
        }
    }
}
