using System;

namespace ERP.Entities
{
    /// <summary>Columns of table contrato the payroll reads into ContratoDTO (ContratoRepositoryEF.GetContratosNomina):
    /// its payroll, working time, transport aid, vacation rule, risk rate and retirement.</summary>
    public partial class contrato
    {
        public string nominaID { get; set; }
        public decimal horasmeslaboral { get; set; }
        public decimal horasturnolaboral { get; set; }
        public decimal horasturnolaboralapagar { get; set; }
        public decimal diasmeslaboral { get; set; }
        public decimal? auxtrans { get; set; }
        public decimal diasvaca { get; set; }
        public decimal diasparavaca { get; set; }
        public decimal? porceriesgo { get; set; }
        public string estado { get; set; }
        public string motivoretiro { get; set; }
        public DateTime? ffinindemnizacion { get; set; }
        public string tipovinculacion { get; set; }
    }
}
