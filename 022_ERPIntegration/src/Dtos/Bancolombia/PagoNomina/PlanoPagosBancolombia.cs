using System.Collections.Generic;
using ERP.Entities.Results.Payroll;

namespace ERP.Integration.Dtos.Bancolombia.PagoNomina
{
    /// <summary>
    /// One Bancolombia payroll-payment file as GenFlatFileBancolombia assembles it (CargarDatosPlanoPagosBancolombia):
    /// the header fields, copied from PlanoBancolombiaEncabezadoResult, and the payment rows. It stood nowhere; the
    /// members are those the generator sets, typed as the header's.
    /// </summary>
    public class PlanoPagosBancolombia
    {
        public int TipoRegistro { get; set; }
        public string IdPagador { get; set; }
        public string Aplicacion { get; set; }
        public string Filler { get; set; }
        public string ClaseTransaccion { get; set; }
        public string Descripcion { get; set; }
        public string FechaTransmision { get; set; }
        public string SecuenciaDia { get; set; }
        public string FechaAplicacionTransacciones { get; set; }
        public int NumeroRegistros { get; set; }
        public string SumDebitos { get; set; }
        public string SumCreditos { get; set; }
        public string NumeroCuentaClientePagador { get; set; }
        public string TipoCuentaClientePagador { get; set; }
        public string Filler2 { get; set; }
        public List<AuxPlanoBancolombiaDetalleResult> AuxPlanoBancolombiaDetalleResults { get; set; } = new List<AuxPlanoBancolombiaDetalleResult>();
    }
}
