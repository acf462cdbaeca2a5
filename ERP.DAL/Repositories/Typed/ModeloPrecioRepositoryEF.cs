/*
 * Lists pricing models in id order and adds the display names of each model's calculation method
 * and cost base, looked up in in-memory constant collections.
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
    public partial class ModeloPrecioRepositoryEF : QueryRepositoryEF
    {
        public ModeloPrecioRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>The pricing models (table modeloprecio), with the names of their method and cost base.</summary>
        public List<ModeloPrecioResult> GetModelosResults()
        {
            // AsEnumerable ends the SQL part: the rows are fetched first, and only then do the
            // Coleccion lookups run in memory, since those collections are not database tables and
            // cannot be translated. The ?. yields a null name when a lookup returns null.
            return DC.modeloprecio.AsNoTracking().OrderBy(m => m.id).AsEnumerable()
                .Select(m => new ModeloPrecioResult
                {
                    id = m.id, nombre = m.nombre, metodocalc = m.metodocalc, tipocostobase = m.tipocostobase, formularedondeo = m.formularedondeo,
                    factorredondeo = m.factorredondeo, metodocalcnom = ERP.Constants.metodocalcPrecio.Coleccion[m.metodocalc]?.Nombre,
                    tipocostobasenom = ERP.Constants.TipoCostBaseCalcPrecio.Coleccion[m.tipocostobase]?.Nombre
                }).ToList();
        }
    }
}
