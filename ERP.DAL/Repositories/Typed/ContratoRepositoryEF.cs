using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Payroll;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    /// <summary>Repository of the employment contracts.</summary>
    public partial class ContratoRepositoryEF : RepositoryEF<contrato>
    {
        public ContratoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The contracts in force in the payroll period with what their settlement needs (procedure
        /// GetContratosNomina); each with the basic salaries that apply in the period (SueldosbasicosAplican:
        /// its salary history rows overlapping fechainicio–fechafin, oldest first).
        /// </summary>
        public List<ContratoDTO> GetContratosNomina(int mesesParaPromediarLiquidacionesPrimas, bool validarHorasMaximasxQuincenaOPeriodo, string subtipodoc,
            DateTime fechainicio, DateTime fechafin, int? periodonomiID = null, int? periocidadnominaID = null, string nominas = null,
            int? contratoID = null, int? documentoID = null, bool cargarInfoAjusteFinal = false, bool noPeriodica = true,
            string terceroID = null, bool activosDuranteUltimoAño = false, bool vigentesPeriodo = false)
        {
            var contratos = DC.ExecuteProcedure<ContratoDTO>("GetContratosNomina", ("mesesParaPromediarLiquidacionesPrimas", mesesParaPromediarLiquidacionesPrimas),
                ("validarHorasMaximasxQuincenaOPeriodo", validarHorasMaximasxQuincenaOPeriodo), ("subtipodoc", subtipodoc), ("fechainicio", fechainicio),
                ("fechafin", fechafin), ("periodonomiID", periodonomiID), ("periocidadnominaID", periocidadnominaID), ("nominas", nominas),
                ("contratoID", contratoID), ("documentoID", documentoID), ("cargarInfoAjusteFinal", cargarInfoAjusteFinal), ("noPeriodica", noPeriodica),
                ("terceroID", terceroID), ("activosDuranteUltimoAnio", activosDuranteUltimoAño), ("vigentesPeriodo", vigentesPeriodo));
            var ids = contratos.Select(c => c.id).ToList();
            var sueldos = DC.histosalario.AsNoTracking()
                .Where(h => ids.Contains(h.contratoID) && h.fechadesde <= fechafin && h.fechahasta >= fechainicio)
                .OrderBy(h => h.fechadesde).ThenBy(h => h.id)
                .Select(h => new HistoSalarioDTO { histosalario = h, fechadesde = h.fechadesde, fechahasta = h.fechahasta, salariobasico = h.salariobasico })
                .ToList();
            foreach (var contrato in contratos)
                contrato.SueldosbasicosAplican = sueldos.Where(h => h.histosalario.contratoID == contrato.id).ToList();
            return contratos;
        }
    }
}
