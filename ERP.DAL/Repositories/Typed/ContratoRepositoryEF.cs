using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Payroll;
using Fennetix.Common.Data.Core.Context;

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
        /// GetContratosNomina).
        /// </summary>
        public List<ContratoDTO> GetContratosNomina(int mesesParaPromediarLiquidacionesPrimas, bool validarHorasMaximasxQuincenaOPeriodo, string subtipodoc,
            DateTime fechainicio, DateTime fechafin, int? periodonomiID = null, int? periocidadnominaID = null, string nominas = null,
            int? contratoID = null, int? documentoID = null, bool cargarInfoAjusteFinal = false, bool noPeriodica = true,
            string terceroID = null, bool activosDuranteUltimoAño = false, bool vigentesPeriodo = false)
        {
            return DC.ExecuteProcedure<ContratoDTO>("GetContratosNomina", ("mesesParaPromediarLiquidacionesPrimas", mesesParaPromediarLiquidacionesPrimas),
                ("validarHorasMaximasxQuincenaOPeriodo", validarHorasMaximasxQuincenaOPeriodo), ("subtipodoc", subtipodoc), ("fechainicio", fechainicio),
                ("fechafin", fechafin), ("periodonomiID", periodonomiID), ("periocidadnominaID", periocidadnominaID), ("nominas", nominas),
                ("contratoID", contratoID), ("documentoID", documentoID), ("cargarInfoAjusteFinal", cargarInfoAjusteFinal), ("noPeriodica", noPeriodica),
                ("terceroID", terceroID), ("activosDuranteUltimoAnio", activosDuranteUltimoAño), ("vigentesPeriodo", vigentesPeriodo));
        }
    }
}
