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
        /// The contracts in force in the payroll period (fechainicio–fechafin; with activosDuranteUltimoAño, in force
        /// some day of the year before fechainicio too), of the payroll frequency, payrolls (codes separated by commas
        /// or semicolons), contract and employee when given, with the columns their settlement reads (the contract's
        /// working time, transport aid, vacation rule, its employee's and payroll's names); each with the basic
        /// salaries that apply in the period (SueldosbasicosAplican: its salary history rows overlapping
        /// fechainicio–fechafin, oldest first), the last of them as sueldobasicoperiodo.
        /// </summary>
        public List<ContratoDTO> GetContratosNomina(int mesesParaPromediarLiquidacionesPrimas, bool validarHorasMaximasxQuincenaOPeriodo, string subtipodoc,
            DateTime fechainicio, DateTime fechafin, int? periodonomiID = null, int? periocidadnominaID = null, string nominas = null,
            int? contratoID = null, int? documentoID = null, bool cargarInfoAjusteFinal = false, bool noPeriodica = true,
            string terceroID = null, bool activosDuranteUltimoAño = false, bool vigentesPeriodo = false)
        {
            DateTime desde = activosDuranteUltimoAño ? fechainicio.AddYears(-1) : fechainicio;
            var query = DC.contrato.AsNoTracking().Where(c => c.fechaini <= fechafin && c.fechafin >= desde);
            if (periocidadnominaID != null)
                query = query.Where(c => c.nomina.periocidadnominaID == periocidadnominaID);
            if (!string.IsNullOrWhiteSpace(nominas))
            {
                var codigos = nominas.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                query = query.Where(c => codigos.Contains(c.nominaID));
            }
            if (contratoID != null)
                query = query.Where(c => c.id == contratoID);
            if (terceroID != null)
                query = query.Where(c => c.terceroID == terceroID);
            var contratos = query.OrderBy(c => c.id).Select(c => new ContratoDTO
            {
                id = c.id, TerceroID = c.terceroID, nomempleado = c.tercero1.nombre, NominaID = c.nominaID, nomnomina = c.nomina.nombre,
                areacostoID = c.nomina.areacostoID, NumContrato = c.numcontrato, fechaini = c.fechaini, fechafin = c.fechafin, estado = c.estado,
                Tipocontrato = c.tipocontrato, tipocotizante = c.tipocotizante, Tipoliquidacion = c.tipoliquidacion, Tipovinculacion = c.tipovinculacion,
                HorasMesLaboral = c.horasmeslaboral, HorasTurnoLaboral = c.horasturnolaboral, HorasTurnoLaboralAPagar = c.horasturnolaboralapagar,
                DiasMesLaboral = c.diasmeslaboral, auxtransAplica = c.auxtrans, Diasvaca = c.diasvaca, Diasparavaca = c.diasparavaca,
                porceriesgo = c.porceriesgo, Motivoretiro = c.motivoretiro, Ffinindemnizacion = c.ffinindemnizacion,
            }).ToList();
            var ids = contratos.Select(c => c.id).ToList();
            var sueldos = DC.histosalario.AsNoTracking()
                .Where(h => ids.Contains(h.contratoID) && h.fechadesde <= fechafin && h.fechahasta >= fechainicio)
                .OrderBy(h => h.fechadesde).ThenBy(h => h.id)
                .Select(h => new HistoSalarioDTO { histosalario = h, fechadesde = h.fechadesde, fechahasta = h.fechahasta, salariobasico = h.salariobasico })
                .ToList();
            foreach (var contrato in contratos)
            {
                contrato.SueldosbasicosAplican = sueldos.Where(h => h.histosalario.contratoID == contrato.id).ToList();
                contrato.sueldobasicoperiodo = contrato.SueldosbasicosAplican.LastOrDefault()?.salariobasico;
            }
            return contratos;
        }
    }
}
