/*
 * Reads recent CRM activities in one database query. Optional filters narrow the actividad rows,
 * the rows are sorted newest first, and each one is projected into an ActividadResult with names
 * and addresses looked up in tercero. Rows are read without change tracking.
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
    public partial class ActividadRepositoryEF : QueryRepositoryEF
    {
        /// <summary>
        /// Takes the ERPContext itself, not the ICommonDbContext wrapper that the entity
        /// repositories use.
        /// </summary>
        public ActividadRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Recent CRM activities (table actividad), latest first, of one activity or filtered by start
        /// dates, third party and person in charge, with the names and e-mail addresses of both.
        /// </summary>
        public List<ActividadResult> GetActividadesRecientesResults(DateTime? fechaDesde = null, DateTime? fechaHasta = null, int? actividadID = null, string terceroID = null, string responsableID = null)
        {
            return DC.actividad.AsNoTracking()
                .Where(a => (actividadID == null || a.id == actividadID) && (terceroID == null || a.terceroID == terceroID) && (responsableID == null || a.responsableID == responsableID))
                .Where(a => (fechaDesde == null || a.fechainicio >= fechaDesde) && (fechaHasta == null || a.fechainicio <= fechaHasta))
                .OrderByDescending(a => a.fechainicio)
                .Select(a => new ActividadResult
                {
                    id = a.id, asunto = a.asunto, descripcion = a.descripcion, estado = a.estado, tipo = a.tipo, fechainicio = a.fechainicio,
                    logfecreo = a.logfecreo, notificarporemail = a.notificarporemail,
                    relacionadocon = DC.tercero.Where(t => t.id == a.terceroID).Select(t => t.nombrecompleto ?? t.nombre).FirstOrDefault(),
                    emailcliente = DC.tercero.Where(t => t.id == a.terceroID).Select(t => t.email).FirstOrDefault(),
                    nomresponsable = DC.tercero.Where(t => t.id == a.responsableID).Select(t => t.nombrecompleto ?? t.nombre).FirstOrDefault(),
                    emailresponsa = DC.tercero.Where(t => t.id == a.responsableID).Select(t => t.email).FirstOrDefault(),
                })
                .ToList();
        }
    }
}
