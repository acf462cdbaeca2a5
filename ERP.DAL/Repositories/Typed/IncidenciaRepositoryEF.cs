/*
 * Reads CRM incidents and their follow-up activities through stored procedures. Each procedure is
 * called by name with its arguments given as name and value pairs, and the rows come back as
 * result objects, not entities.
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
    public partial class IncidenciaRepositoryEF : RepositoryEF<incidencia>
    {
        public IncidenciaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>CRM incidents, one or filtered.</summary>
        public List<IncidenciaSearchResult> GetBusquedaRes(string searchText = null, int? incidenciaID = null, string terceroID = null, string responsableID = null, DateTime? fechaDesde = null, DateTime? fechaHasta = null)
        {
            // Every filter is passed to the procedure, nulls included, and what a null filter
            // means is left to the procedure.
            return DC.ExecuteProcedure<IncidenciaSearchResult>("GetBusquedaRes", ("searchText", searchText), ("incidenciaID", incidenciaID), ("terceroID", terceroID), ("responsableID", responsableID), ("fechaDesde", fechaDesde), ("fechaHasta", fechaHasta));
        }

        /// <summary>The follow-up activities of an incident.</summary>
        public List<ActividadResult> GetSegsIncidencia(int incidenciaID)
        {
            // Follow-up activities come back in the same ActividadResult shape that
            // ActividadRepositoryEF fills from its own query.
            return DC.ExecuteProcedure<ActividadResult>("GetSegsIncidencia", ("incidenciaID", incidenciaID));
        }
    }
}
