using ERP.Constants;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.Results;
using ERP.Entities.Results.Payroll;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    /// <summary>
    /// Repository of the payroll lines (itnomi). The accumulated values the payroll formulas need
    /// (worked days, absences, benefits, bases of the previous month, loan balances ...) come from
    /// the payroll procedures of the ERP database named as the methods; the reads of whole lines
    /// (ItNomiDTO, with the itnomi row and its navigations) are queries over the tables.
    /// </summary>
    public partial class ItNomiRepositoryEF : RepositoryEF<itnomi>
    {
        public ItNomiRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        private IQueryable<ItnomiResult> MesesDados(string procedureName, DateTime fecha, int mesesAtras) =>
            DC.ExecuteProcedure<ItnomiResult>(procedureName, ("fecha", fecha), ("mesesAtras", mesesAtras)).AsQueryable();

        /// <summary>Days of incapacity and paid leave in the months before the date.</summary>
        public IQueryable<ItnomiResult> GetDiasIncapacidadesYLicRemDesdeMesesDadosList(DateTime fecha, int mesesAtras) =>
            MesesDados("GetDiasIncapacidadesYLicRemDesdeMesesDadosList", fecha, mesesAtras);

        /// <summary>Days worked in the months before the date.</summary>
        public IQueryable<ItnomiResult> GetDiasLaboradosDesdeMesesDadosList(DateTime fecha, int mesesAtras) =>
            MesesDados("GetDiasLaboradosDesdeMesesDadosList", fecha, mesesAtras);

        /// <summary>Days of unpaid leave and suspension in the months before the date.</summary>
        public IQueryable<ItnomiResult> GetDiasLicNoRemunYSuspensionDesdeMesesDadosList(DateTime fecha, int mesesAtras) =>
            MesesDados("GetDiasLicNoRemunYSuspensionDesdeMesesDadosList", fecha, mesesAtras);

        /// <summary>Amounts of the days worked in the months before the date.</summary>
        public IQueryable<ItnomiResult> GetValorDiasLaboradosDesdeMesesDadosList(DateTime fecha, int mesesAtras) =>
            MesesDados("GetValorDiasLaboradosDesdeMesesDadosList", fecha, mesesAtras);

        /// <summary>Amounts of incapacity and paid leave in the months before the date.</summary>
        public IQueryable<ItnomiResult> GetValorIncapacidadesYLicRemDesdeMesesDadosList(DateTime fecha, int mesesAtras) =>
            MesesDados("GetValorIncapacidadesYLicRemDesdeMesesDadosList", fecha, mesesAtras);

        /// <summary>The values the formula sums read, up to the cut-off date.</summary>
        public IQueryable<ItnomiResult> GetValoresParaSumatoriasQuery(DateTime fechaCorte, int? documentoActualID = null) =>
            DC.ExecuteProcedure<ItnomiResult>("GetValoresParaSumatoriasQuery", ("fechaCorte", fechaCorte), ("documentoActualID", documentoActualID)).AsQueryable();

        /// <summary>
        /// Every payroll line of the employee (contrato.terceroID == terceroID), of one contract when
        /// contratoID is given, on documents not voided, ordered by date. Each row carries the line
        /// with its document (and the document's period and type), concept and contract loaded.
        /// </summary>
        public List<ItNomiDTO> GetItNomiTodo(string terceroID, int? contratoID = null)
        {
            var query = LineasConNavegaciones().Where(it => it.contrato.terceroID == terceroID);
            if (contratoID != null)
                query = query.Where(it => it.contratoID == contratoID);
            return ADTO(query);
        }

        /// <summary>The earnings since the date.</summary>
        public List<ItnomiResult> GetItnomiDevengosDesdeFecha(DateTime fechaDesde, int? documentoActualID = null, int? documentoRelaID = null) =>
            DC.ExecuteProcedure<ItnomiResult>("GetItnomiDevengosDesdeFecha", ("fechaDesde", fechaDesde), ("documentoActualID", documentoActualID),
                ("documentoRelaID", documentoRelaID));

        /// <summary>
        /// The payroll lines of the month: lines on documents not voided whose payroll period starts
        /// in that month and year (the document's date for a document without a period). The lines
        /// of documentoActualID are left out unless incluirDocumentoActual.
        /// </summary>
        public List<ItNomiDTO> GetItnomiMes(int mes, int ano, bool incluirDocumentoActual, int? documentoActualID)
        {
            DateTime desde = new DateTime(ano, mes, 1);
            DateTime hasta = desde.AddMonths(1);
            var query = LineasConNavegaciones().Where(it =>
                (it.documento.periodonomiID != null ? it.documento.periodonomi.fechainicio : it.documento.fecha) >= desde
                && (it.documento.periodonomiID != null ? it.documento.periodonomi.fechainicio : it.documento.fecha) < hasta);
            if (!incluirDocumentoActual && documentoActualID != null)
                query = query.Where(it => it.documentID != documentoActualID);
            return ADTO(query);
        }

        /// <summary>
        /// The history of unpaid leave: the lines of the unpaid leave, suspension or commission
        /// concepts (class LicenciaSuspensionOComisionNoRemunerada) and the lines generated under such
        /// a line (itnomipadre), whose clasecn is their own concept's class, on documents not voided.
        /// Cut at fechaMaxCorte (the line's date, <see cref="ItNomiDTO.fecha"/>, up to that day) or,
        /// with fechaPeriodoEspecifico, only the lines of documents whose payroll period contains
        /// fechaMaxCorte. The lines of documentoActualID and documentoRelaID are left out.
        /// </summary>
        public List<ItNomiDTO> GetItnomiNovedadesLicenciasNoRemuneradasHistorico(bool fechaPeriodoEspecifico, DateTime? fechaMaxCorte,
            int? documentoActualID = null, int? documentoRelaID = null)
        {
            string licencia = ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada.Codigo;
            var query = LineasConNavegaciones().Where(it => it.conceptonomina.clase == licencia
                || (it.itnomipadreID != null && it.itnomipadre.conceptonomina.clase == licencia));
            query = CortePorFecha(query, fechaPeriodoEspecifico, fechaMaxCorte);
            if (documentoActualID != null)
                query = query.Where(it => it.documentID != documentoActualID);
            if (documentoRelaID != null)
                query = query.Where(it => it.documentID != documentoRelaID);
            return ADTO(query);
        }

        /// <summary>
        /// The vacation lines (concept classes of ConceptoNominaRepositoryEF.ConceptosVacaciones:
        /// liquidated vacations and their benefit factor) on documents not voided, of the contract
        /// idcontratocorte when given, cut at fechaMaxCorte (the line's date up to that day) or, with
        /// fechaPeriodoEspecifico, only those of documents whose payroll period contains fechaMaxCorte;
        /// the lines of documentoActualID are left out. Ordered by date.
        /// </summary>
        public List<ItNomiDTO> GetItnomiNovedadesVacaciones(bool fechaPeriodoEspecifico = false, DateTime? fechaMaxCorte = null,
            int? idcontratocorte = null, int? documentoActualID = null)
        {
            string[] vacaciones = { ClaseConceptoNomina.VacacionesLiquidadas.Codigo, ClaseConceptoNomina.VacacionesLiquidadasFactorPrestacional.Codigo };
            var query = LineasConNavegaciones().Where(it => vacaciones.Contains(it.conceptonomina.clase));
            if (idcontratocorte != null)
                query = query.Where(it => it.contratoID == idcontratocorte);
            query = CortePorFecha(query, fechaPeriodoEspecifico, fechaMaxCorte);
            if (documentoActualID != null)
                query = query.Where(it => it.documentID != documentoActualID);
            return ADTO(query);
        }

        /// <summary>
        /// The payroll lines on documents not voided, read without tracking, with the navigations the
        /// payroll reads on them: document (with its period and type), concept and contract.
        /// </summary>
        private IQueryable<itnomi> LineasConNavegaciones() =>
            DC.itnomi.AsNoTrackingWithIdentityResolution()
                .Include(it => it.documento).ThenInclude(d => d.periodonomi)
                .Include(it => it.documento).ThenInclude(d => d.tipodoc)
                .Include(it => it.conceptonomina)
                .Include(it => it.contrato)
                .Where(it => !it.documento.anulado);

        /// <summary>
        /// Lines up to the end of the day fechaMaxCorte by their date (the novelty's start date, else
        /// the document's date) or, with fechaPeriodoEspecifico, the lines of documents whose payroll
        /// period contains that day. No date: no cut.
        /// </summary>
        private static IQueryable<itnomi> CortePorFecha(IQueryable<itnomi> query, bool fechaPeriodoEspecifico, DateTime? fechaMaxCorte)
        {
            if (fechaMaxCorte == null)
                return query;
            DateTime dia = fechaMaxCorte.Value.Date;
            if (fechaPeriodoEspecifico)
                return query.Where(it => it.documento.periodonomiID != null && it.documento.periodonomi.fechainicio <= dia && it.documento.periodonomi.fechafin >= dia);
            DateTime diaSiguiente = dia.AddDays(1);
            return query.Where(it => (it.fechaininov ?? it.documento.fecha) < diaSiguiente);
        }

        /// <summary>
        /// The rows of the query ordered by date and id, each with the line and the values read from
        /// it: contract, document, novelty, hours/days/value, worked hours, the concept's class and
        /// days-worked flag (conceptonomina.esdiaslab), the document type's payroll subtype, the
        /// concept as ConceptonominaResult and the line's fund third party (tercerofondoID) as terceroDTO.
        /// fecha is the novelty's start date (fechaininov), else the document's date. contratoDTO and
        /// tiponumdocrela are left empty (the callers fill them from their own contracts).
        /// </summary>
        private static List<ItNomiDTO> ADTO(IQueryable<itnomi> query) =>
            query.OrderBy(it => it.fechaininov ?? it.documento.fecha).ThenBy(it => it.id).ToList()
                .Select(it => new ItNomiDTO
                {
                    itnomi = it,
                    contratoID = it.contratoID,
                    documentID = it.documentID,
                    novedadID = it.novedadID,
                    fecha = it.fechaininov ?? it.documento?.fecha,
                    dias = it.dias,
                    horas = it.horas,
                    canthoraslab = it.canthoraslab,
                    valor = it.valor,
                    clasecn = it.conceptonomina?.clase,
                    esdialab = it.conceptonomina?.esdiaslab ?? false,
                    subtipodoc = it.documento?.tipodoc?.subtipodoc,
                    conceptonomiDTO = it.conceptonomina == null ? null : new ConceptonominaResult
                    {
                        conceptonomina = it.conceptonomina,
                        clase = it.conceptonomina.clase,
                        codigo = it.conceptonomina.codigo,
                        nombre = it.conceptonomina.nombre,
                        tipo = it.conceptonomina.tipo,
                        SubClase = it.conceptonomina.subclase,
                        varbase = it.conceptonomina.varbase,
                        varporcen = it.conceptonomina.varporcen
                    },
                    terceroDTO = new Tercero2DTO { id = it.tercerofondoID }
                }).ToList();

        /// <summary>The benefit lines since the date (without the document being settled).</summary>
        public List<ItnomiResult> GetItnomiPrestaciones(DateTime fechaDesde, int? documentoActualID) =>
            DC.ExecuteProcedure<ItnomiResult>("GetItnomiPrestaciones", ("fechaDesde", fechaDesde), ("documentoActualID", documentoActualID));

        /// <summary>The consolidated benefits since the date.</summary>
        public List<ItnomiResult> GetItnomiPrestacionesConsolidadas(DateTime fechaDesde, int? documentoActualID) =>
            DC.ExecuteProcedure<ItnomiResult>("GetItnomiPrestacionesConsolidadas", ("fechaDesde", fechaDesde), ("documentoActualID", documentoActualID));

        /// <summary>The social security bases of the month before.</summary>
        public Task<List<ItnomiResult>> GetSSocialBasesMesAnteriorList(int ano, int mes) =>
            DC.ExecuteProcedureAsync<ItnomiResult>("GetSSocialBasesMesAnteriorList", ("ano", ano), ("mes", mes));

        /// <summary>Balances of the employees' loans at the cut-off date.</summary>
        public List<NomiSaldoPrestamosDCEmpleados_Result> GetSaldosPrestamosDCEmpleados(DateTime fechacorte, int? docnomiFinal = null) =>
            DC.ExecuteProcedure<NomiSaldoPrestamosDCEmpleados_Result>("GetSaldosPrestamosDCEmpleados", ("fechacorte", fechacorte), ("docnomiFinal", docnomiFinal));
    }
}
