using ERP.Constants;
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
    public partial class HorasLabRepositoryEF : QueryRepositoryEF
    {
        public HorasLabRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The hours worked in the payroll period, per contract in force in it and basic salary of its history that
        /// applies then: the days of the period under both (at most the period's days to pay) times the contract's
        /// shift hours, less (on its last salary) the hours of the contract's novelties of the period that take working
        /// time (the absences that ConceptoNominaRepositoryEF does not count among ClasesConceptosAusentismosNoAfectanTiempoLaboral:
        /// unpaid incapacity and leave, strikes, suspension).
        /// </summary>
        public List<HorasLabDTO> GetHorasLabDTO(int periodonomiID)
        {
            var periodo = DC.periodonomi.AsNoTracking().Single(p => p.id == periodonomiID);
            var filas = (from c in DC.contrato
                         join h in DC.histosalario on c.id equals h.contratoID
                         where c.fechaini <= periodo.fechafin && c.fechafin >= periodo.fechainicio
                               && h.fechadesde <= periodo.fechafin && h.fechahasta >= periodo.fechainicio
                         orderby c.id, h.fechadesde
                         select new { c.id, c.fechaini, c.fechafin, c.horasturnolaboral, h.fechadesde, h.fechahasta, h.salariobasico }).ToList();
            var clases = new[] { ClaseConceptoNomina.IncapacidadNoRemunerada, ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada,
                ClaseConceptoNomina.HuelgasLegales, ClaseConceptoNomina.SuspensionTemporalContratoTrabajo }.Select(c => c.Codigo).ToArray();
            var ausencias = DC.conceptonov.AsNoTracking().Where(n => n.periodonomiID == periodonomiID && clases.Contains(n.conceptonomina.clase))
                .GroupBy(n => n.contratoID).Select(g => new { contratoID = g.Key, horas = g.Sum(n => n.horas) }).ToDictionary(a => a.contratoID, a => a.horas);
            return filas.Select(f =>
            {
                DateTime desde = new[] { periodo.fechainicio, f.fechaini, f.fechadesde }.Max();
                DateTime hasta = new[] { periodo.fechafin, f.fechafin, f.fechahasta }.Min();
                decimal dias = Math.Min((hasta.Date - desde.Date).Days + 1, periodo.diasapagar ?? int.MaxValue);
                decimal ausentes = f == filas.Last(x => x.id == f.id) ? ausencias.GetValueOrDefault(f.id) : 0;
                return new HorasLabDTO { ContratoID = f.id, periodonomiID = periodonomiID, SalarioBasicoAplica = f.salariobasico, canthoraslab = dias * f.horasturnolaboral - ausentes };
            }).ToList();
        }
    }
}
