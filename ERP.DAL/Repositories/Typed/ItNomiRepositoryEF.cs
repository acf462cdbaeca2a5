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
    /// (worked days, absences, benefits, bases of a month, loan balances ...) are the lines of
    /// documents not voided as ItnomiResult rows; the reads of whole lines (ItNomiDTO, with the
    /// itnomi row and its navigations) carry the line itself.
    /// </summary>
    public partial class ItNomiRepositoryEF : RepositoryEF<itnomi>
    {
        public ItNomiRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The lines on documents not voided as ItnomiResult rows: fecha is the novelty's start date, else the
        /// document's date; FechaInicioPeriodonomi the start of the document's period (its date without one); Tipo and
        /// Numero the document's; clasecn, subclasecn and NombreConcepto the concept's.
        /// </summary>
        private IQueryable<ItnomiResult> Resultados(IQueryable<itnomi> lineas) =>
            lineas.Where(it => !it.documento.anulado).Select(it => new ItnomiResult
            {
                @base = it.@base, cantdiaslab = it.cantdiaslab, clasecn = it.conceptonomina.clase, subclasecn = it.conceptonomina.subclase,
                conceptoID = it.conceptoID, NombreConcepto = it.conceptonomina.nombre, contratoID = it.contratoID, dias = it.dias,
                documentID = it.documentID, fecha = it.fechaininov ?? it.documento.fecha, porcen = it.porcen, valor = it.valor,
                FechaInicioPeriodonomi = it.documento.periodonomiID != null ? it.documento.periodonomi.fechainicio : it.documento.fecha,
                Numero = it.documento.numero, Tipo = it.documento.tipo,
            });

        /// <summary>The lines of the concept classes dated from the first day of the month mesesAtras months before fecha's to the end of the month before it.</summary>
        private IQueryable<ItnomiResult> MesesDados(DateTime fecha, int mesesAtras, params ERP.Constants.CodNom[] clases)
        {
            DateTime hasta = new DateTime(fecha.Year, fecha.Month, 1);
            DateTime desde = hasta.AddMonths(-mesesAtras);
            var codigos = clases.Select(c => c.Codigo).ToArray();
            return Resultados(DbSet.AsNoTracking()).Where(r => r.fecha >= desde && r.fecha < hasta && codigos.Contains(r.clasecn));
        }

        private IQueryable<ItnomiResult> MesesDadosLaborados(DateTime fecha, int mesesAtras)
        {
            DateTime hasta = new DateTime(fecha.Year, fecha.Month, 1);
            DateTime desde = hasta.AddMonths(-mesesAtras);
            return Resultados(DbSet.AsNoTracking().Where(it => it.conceptonomina.esdiaslab)).Where(r => r.fecha >= desde && r.fecha < hasta);
        }

        private static readonly ERP.Constants.CodNom[] IncapacidadesYLicRem =
        {
            ClaseConceptoNomina.IncapacidadLaboral, ClaseConceptoNomina.IncapacidadEnfermedadGeneral, ClaseConceptoNomina.IncapacidadEnfermedadGeneralEmpresa,
            ClaseConceptoNomina.IncapacidadEnfermedadGeneralEPS, ClaseConceptoNomina.ProrrogaIncapacidadEnfermedadGeneralEmpresa,
            ClaseConceptoNomina.ProrrogaIncapacidadEnfermedadGeneralEPS, ClaseConceptoNomina.IncapacidadEnfermedadProfesionalARP,
            ClaseConceptoNomina.IncapacidadEnfermedadProfesionalEmpresa, ClaseConceptoNomina.LicenciaMaternidadPaternidad, ClaseConceptoNomina.LicenciaOComisionRemunerada,
        };

        private static readonly ERP.Constants.CodNom[] LicNoRemunYSuspension =
            { ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada, ClaseConceptoNomina.SuspensionTemporalContratoTrabajo };

        /// <summary>Days of incapacity and paid leave in the months before the date.</summary>
        public IQueryable<ItnomiResult> GetDiasIncapacidadesYLicRemDesdeMesesDadosList(DateTime fecha, int mesesAtras) =>
            MesesDados(fecha, mesesAtras, IncapacidadesYLicRem);

        /// <summary>Days worked (concepts of worked days) in the months before the date.</summary>
        public IQueryable<ItnomiResult> GetDiasLaboradosDesdeMesesDadosList(DateTime fecha, int mesesAtras) =>
            MesesDadosLaborados(fecha, mesesAtras);

        /// <summary>Days of unpaid leave and suspension in the months before the date.</summary>
        public IQueryable<ItnomiResult> GetDiasLicNoRemunYSuspensionDesdeMesesDadosList(DateTime fecha, int mesesAtras) =>
            MesesDados(fecha, mesesAtras, LicNoRemunYSuspension);

        /// <summary>Amounts of the days worked (concepts of worked days) in the months before the date.</summary>
        public IQueryable<ItnomiResult> GetValorDiasLaboradosDesdeMesesDadosList(DateTime fecha, int mesesAtras) =>
            MesesDadosLaborados(fecha, mesesAtras);

        /// <summary>Amounts of incapacity and paid leave in the months before the date.</summary>
        public IQueryable<ItnomiResult> GetValorIncapacidadesYLicRemDesdeMesesDadosList(DateTime fecha, int mesesAtras) =>
            MesesDados(fecha, mesesAtras, IncapacidadesYLicRem);

        /// <summary>The values the formula sums read: the lines dated up to the cut-off day, but those of documentoActualID.</summary>
        public IQueryable<ItnomiResult> GetValoresParaSumatoriasQuery(DateTime fechaCorte, int? documentoActualID = null)
        {
            DateTime hasta = fechaCorte.Date.AddDays(1);
            return Resultados(DbSet.AsNoTracking().Where(it => it.documentID != documentoActualID)).Where(r => r.fecha < hasta);
        }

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

        /// <summary>The earnings (lines of earned concepts) dated since the date, but those of documentoActualID and documentoRelaID.</summary>
        public List<ItnomiResult> GetItnomiDevengosDesdeFecha(DateTime fechaDesde, int? documentoActualID = null, int? documentoRelaID = null)
        {
            string devengado = TiposConceptoNomina.Devengado.Codigo;
            return Resultados(DbSet.AsNoTracking().Where(it => it.conceptonomina.tipo == devengado && it.documentID != documentoActualID && it.documentID != documentoRelaID))
                .Where(r => r.fecha >= fechaDesde).OrderBy(r => r.fecha).ToList();
        }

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

        /// <summary>The lines of the benefit and vacation classes dated since the date, but those of documentoActualID.</summary>
        public List<ItnomiResult> GetItnomiPrestaciones(DateTime fechaDesde, int? documentoActualID) =>
            DesdeFecha(fechaDesde, documentoActualID, new ConceptoNominaRepositoryEF(Context).ClasesConceptoPrestacionesYVacaciones);

        /// <summary>The settled and consolidated severance and its interest dated since the date, but those of documentoActualID.</summary>
        public List<ItnomiResult> GetItnomiPrestacionesConsolidadas(DateTime fechaDesde, int? documentoActualID) =>
            DesdeFecha(fechaDesde, documentoActualID, new[] { ClaseConceptoNomina.CesantiasLiquidadas.Codigo, ClaseConceptoNomina.CesantiasConsolidadasAnosAnteriores.Codigo,
                ClaseConceptoNomina.InteresesCesantiasLiquidados.Codigo, ClaseConceptoNomina.InteresesCesantiasConsolidadosAnosAnteriores.Codigo });

        private List<ItnomiResult> DesdeFecha(DateTime fechaDesde, int? documentoActualID, string[] clases) =>
            Resultados(DbSet.AsNoTracking().Where(it => clases.Contains(it.conceptonomina.clase) && it.documentID != documentoActualID))
                .Where(r => r.fecha >= fechaDesde).OrderBy(r => r.fecha).ToList();

        /// <summary>The social security lines (with their base) of the month: lines whose period starts in it (the document's date without one).</summary>
        public Task<List<ItnomiResult>> GetSSocialBasesMesAnteriorList(int ano, int mes)
        {
            DateTime desde = new DateTime(ano, mes, 1);
            DateTime hasta = desde.AddMonths(1);
            return Resultados(DbSet.AsNoTracking()).Where(r => r.@base != null && r.FechaInicioPeriodonomi >= desde && r.FechaInicioPeriodonomi < hasta).ToListAsync();
        }

        /// <summary>
        /// The loans by installments of the contracts (fixed concepts of class PrestamosPorCuotas): the amount lent
        /// (valorcredito), the installment (valorfijo) and what the payroll lines of the loan dated before the cut-off
        /// took of it (valor), leaving out docnomiFinal.
        /// </summary>
        public List<NomiSaldoPrestamosDCEmpleados_Result> GetSaldosPrestamosDCEmpleados(DateTime fechacorte, int? docnomiFinal = null)
        {
            string prestamo = ClaseConceptoNomina.PrestamosPorCuotas.Codigo;
            return DC.conceptofijo.AsNoTracking().Where(c => c.contratoID != null && c.conceptonomina.clase == prestamo)
                .Select(c => new NomiSaldoPrestamosDCEmpleados_Result
                {
                    id = c.id, contratoID = c.contratoID.Value, valorcredito = c.valorcredito, valorfijo = c.valorfijo,
                    valor = DbSet.Where(it => it.conceptofijoID == c.id && it.documentID != docnomiFinal && !it.documento.anulado
                        && (it.fechaininov ?? it.documento.fecha) < fechacorte).Sum(it => (decimal?)it.valor) ?? 0,
                }).ToList();
        }
    }
}
