using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.Results;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    /// <summary>
    /// Repository of the payroll lines (itnomi). The accumulated values the payroll formulas need
    /// (worked days, absences, benefits, bases of the previous month, loan balances ...) come from
    /// the payroll procedures of the ERP database named as the methods.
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

        /// <summary>Every payroll line of the employee (of one contract when given).</summary>
        public List<ItNomiDTO> GetItNomiTodo(string terceroID, int? contratoID = null) =>
            DC.ExecuteProcedure<ItNomiDTO>("GetItNomiTodo", ("terceroID", terceroID), ("contratoID", contratoID));

        /// <summary>The earnings since the date.</summary>
        public List<ItnomiResult> GetItnomiDevengosDesdeFecha(DateTime fechaDesde, int? documentoActualID = null, int? documentoRelaID = null) =>
            DC.ExecuteProcedure<ItnomiResult>("GetItnomiDevengosDesdeFecha", ("fechaDesde", fechaDesde), ("documentoActualID", documentoActualID),
                ("documentoRelaID", documentoRelaID));

        /// <summary>The payroll lines of the month (without the document being settled).</summary>
        public List<ItNomiDTO> GetItnomiMes(int mes, int ano, bool incluirDocumentoActual, int? documentoActualID) =>
            DC.ExecuteProcedure<ItNomiDTO>("GetItnomiMes", ("mes", mes), ("ano", ano), ("incluirDocumentoActual", incluirDocumentoActual),
                ("documentoActualID", documentoActualID));

        /// <summary>The history of unpaid leave novelties up to the date.</summary>
        public List<ItNomiDTO> GetItnomiNovedadesLicenciasNoRemuneradasHistorico(bool fechaPeriodoEspecifico, DateTime? fechaMaxCorte,
            int? documentoActualID = null, int? documentoRelaID = null) =>
            DC.ExecuteProcedure<ItNomiDTO>("GetItnomiNovedadesLicenciasNoRemuneradasHistorico", ("fechaPeriodoEspecifico", fechaPeriodoEspecifico),
                ("fechaMaxCorte", fechaMaxCorte), ("documentoActualID", documentoActualID), ("documentoRelaID", documentoRelaID));

        /// <summary>The vacation novelties (of a period, up to a cut-off date, of a contract, without a document).</summary>
        public List<ItNomiDTO> GetItnomiNovedadesVacaciones(bool fechaPeriodoEspecifico = false, DateTime? fechaMaxCorte = null,
            int? idcontratocorte = null, int? documentoActualID = null) =>
            DC.ExecuteProcedure<ItNomiDTO>("GetItnomiNovedadesVacaciones", ("fechaPeriodoEspecifico", fechaPeriodoEspecifico),
                ("fechaMaxCorte", fechaMaxCorte), ("idcontratocorte", idcontratocorte), ("documentoActualID", documentoActualID));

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
